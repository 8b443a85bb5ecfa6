/*
 * Binds a UI Toggle to a boolean player preference under preferenceKey. Assigning an
 * ApplicationManager loads the stored value into the toggle, and every later change then writes
 * back to the preference. Until that assignment, toggling changes nothing.
 */
using LannoLor.Application;
using LannoLor.Application.PlayerPrefs;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Common.UI.Loading
{
  [RequireComponent(typeof (Toggle))]
  public class PlayerPrefToggle : MonoBehaviour
  {
    private ApplicationManager applicationManager;
    [SerializeField]
    private string preferenceKey;

    private Toggle toggle;
    private PlayerPrefsManager.Preference<bool> preference;

    public ApplicationManager ApplicationManager
    {
      get { return this.applicationManager; }
      set
      {
        // Assigning null stores it but keeps any earlier preference and listener.
        if ((this.applicationManager = value) == null)
          return;
        this.preference = this.applicationManager.PlayerPrefsManager.GetPreference<bool>(this.preferenceKey);
        this.Toggle.isOn = this.preference.Value;
        // The listener of an earlier assignment is removed first, so each change is saved once.
        this.Toggle.onValueChanged.RemoveListener(this.ToggleChanged);
        this.Toggle.onValueChanged.AddListener(this.ToggleChanged);
      }
    }

    private void ToggleChanged(bool value)
    {
      this.preference.Value = value;
    }

    private Toggle Toggle
    {
      get
      {
        Toggle toggle;
        // Unity's Object comparison also treats a destroyed component as null, so in that case it
        // is fetched again.
        if ((Object) this.toggle != (Object) null)
          toggle = this.toggle;
        else
          toggle = this.toggle = this.GetComponent<Toggle>();
        return toggle;
      }
    }
  }
}
