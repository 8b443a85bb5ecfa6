/*
 * Pauses and mutes all MasterAudio output half a second after the game pauses, and restores it on
 * resume. When the player's stored preference is muted, it leaves audio alone throughout. It
 * subscribes to the manager's GamePaused event in Start and reads the manager's AudioPreference on
 * every call.
 */
using System.Collections;
using UnityEngine;
using DarkTonic.MasterAudio;
using Chronos;

namespace Flash
{
    public class FlashPauseHandler : MonoBehaviour
    {
        private Timeline timeline;

        public FlashManager FlashManagerRef;

        private void OnEnable()
        {
            // Enabling restores audio, again only when the player has not chosen to mute.
            if (!FlashManagerRef.AudioPreference)
            {
                MasterAudio.UnpauseEverything();
                MasterAudio.UnmuteEverything();
                MasterAudio.UnpauseMixer();
            }
        }

        private void Start()
        {
            timeline = GetComponent<Timeline>();
            // The timeline must be fetched before the handler can receive a pause, because the
            // delayed mute waits on it.
            FlashManagerRef.GamePaused += new System.Action<bool>(PauseActivated);
        }

        private void PauseActivated(bool status)
        {
            if (!FlashManagerRef.AudioPreference)
            {
                if (status)
                {
                    StartCoroutine(pauseMasterVolume());
                }
                else
                {
                    // A resume within the half second cancels the pending mute.
                    StopAllCoroutines();
                    UnpauseMasterVolume();
                }
            }
        }

        private IEnumerator pauseMasterVolume()
        {
            // The half second is measured on this object's Chronos Timeline.
            yield return timeline.WaitForSeconds(0.5f);
            MasterAudio.PauseEverything();
            MasterAudio.MuteEverything();
            MasterAudio.PauseMixer();
        }

        private void UnpauseMasterVolume()
        {
            MasterAudio.UnpauseEverything();
            MasterAudio.UnmuteEverything();
            MasterAudio.UnpauseMixer();
        }
    }
}
