/*
 * Shows the normal instruction object while the toggle is off and the inverted one while it is on.
 * Start applies this once; with any reference unset, nothing changes.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Common.UI.Loading
{
  public class ToggleFlashInstructions : MonoBehaviour
  {
    [SerializeField]
    private GameObject instruction;

    [SerializeField]
    private GameObject instructionInverted;

    [SerializeField]
    private Toggle toggle;

    public void ToggleAnimation()
    {
      if (instruction == null || instructionInverted == null || toggle == null)
      {
        return;
      }
    
      instruction.SetActive(!toggle.isOn);
      instructionInverted.SetActive(toggle.isOn);
    }

    private void Start()
    {
      ToggleAnimation();
    }
  }
}
