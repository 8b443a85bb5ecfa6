/*
 * Ties the pause menu's mode to opening: opening sets Menu mode and closing sets Normal, each
 * before the base open state changes. Freeze sets Frozen for hover, and Awake starts in Normal.
 */
using LannoLor.Application.UI.Pausing;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Common.UI
{
  public sealed class UIPauseMenu : AnimatedPauseMenu
  {
    public override bool Open
    {
      set
      {
        if (value)
          this.MenuMode();
        else
          this.NormalMode();
        base.Open = value;
      }
    }

    public void NormalMode()
    {
      this.Mode = PauseMode.Normal;
    }

    public void Freeze() {
      this.Mode = PauseMode.Frozen;
    }

    public void MenuMode()
    {
      this.Mode = PauseMode.Menu;
    }

    protected override void Awake()
    {
      base.Awake();
      this.NormalMode();
    }
  }
}
