using DarkTonic.MasterAudio;
using LannoLor.Application;
using LannoLor.Application.Game;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

//A script which can be attached to a button 
//to allow a button to mute all sound from master audio

namespace Common.Scripts.Audio
{
    /// <summary>
    /// Applies the saved mute preference on load and lets buttons change it.
    /// </summary>
    [UsedImplicitly]
    public class MasterAudioControls : MonoBehaviour
    {
        #region Inspector

        [SerializeField] private GameManager gm;
        [SerializeField] private UnityEvent settingsShowMuted;
        [SerializeField] private UnityEvent settingsShowUnmuted;

        #endregion

        #region Fields

        private bool initialBoot;
        private bool audioPreference;
        private ApplicationManager applicationManager;

        #endregion

        #region Public Methods

        [UsedImplicitly]
        public void MuteAllSet()
        {
            if (gm != null)
            {
                // Saves the choice only when gm is assigned; MasterAudio is muted either way.
                gm.ApplicationManager.PlayerPrefsManager.GetPreference("Belrarex.Mute", false).Value = true;
            }
            audioPreference = true;
            MasterAudio.MuteEverything();
        }

        [UsedImplicitly]
        public void UnmuteAllSet()
        {
            if (gm != null)
            {
                gm.ApplicationManager.PlayerPrefsManager.GetPreference("Belrarex.Mute", false).Value = false;
            }
            audioPreference = false;

            MasterAudio.UnmuteEverything();
        }
        
         
        
        /// <summary>
        /// Reflects the last mute state applied.
        /// </summary>
        public void CheckMuteSettings()
        {
            if (audioPreference)
            {
                settingsShowMuted.Invoke();
            }
            else
            {
                settingsShowUnmuted.Invoke();
            }
                
        }

        // a method to call from a scene-persistent MasterAudio Sound Group Event that mutes all sound
        [UsedImplicitly]
        public void MuteAll()
        {
            MasterAudio.MuteEverything();
        }

        // a method to call from a scene-persistent MasterAudio Sound Group Event that unmutes all sound
        [UsedImplicitly]
        public void UnmuteAll()
        {
            MasterAudio.UnmuteEverything();
        }
        
        #endregion
        
        private void Awake()
        {
            // Needs an ApplicationManager in the scene; without one the next line throws.
            applicationManager = FindObjectOfType<ApplicationManager>();
            initialBoot = applicationManager.PlayerPrefsManager.GetPreference("Belrarex.BootUp",false).Value;
            // When Belrarex.BootUp is set, sound is unmuted and the saved mute choice is not read.
            if (initialBoot)
            {
                UnmuteAllSet();
            }
            else
            {
                // Otherwise the saved choice is reapplied, and written back through gm when it is
                // assigned.
                audioPreference = applicationManager.PlayerPrefsManager.GetPreference("Belrarex.Mute",false).Value;
                if (audioPreference)
                {
                    MuteAllSet();
                }
                else
                {
                    UnmuteAllSet();
                }
            }
        }
    }
}
