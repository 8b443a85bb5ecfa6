/*
 * Freezes the parent UIPauseMenu while the pointer is over this object. On exit it returns to
 * normal mode only if still frozen, so a menu opened in the meantime stays in menu mode.
 */
using LannoLor.Application.UI.Pausing;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Common.UI.Pausing
{
  public class OpenPauseButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
  {
    private UIPauseMenu uiPauseMenu;

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
      uiPauseMenu.Freeze(); 
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
      if (uiPauseMenu.Mode == PauseMode.Frozen)
          uiPauseMenu.NormalMode();
    }

    private void Awake()
    {
      uiPauseMenu = GetComponentInParent<UIPauseMenu>();
    }
  }
}
