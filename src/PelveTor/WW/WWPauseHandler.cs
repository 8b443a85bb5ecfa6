using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Chronos;
using DarkTonic.MasterAudio;

using Common.Scripts.Audio;

namespace PelveTor.WW
{
    /// <summary>
    /// Disables chosen colliders and silences Master Audio while the game is paused, unless the
    /// player muted audio in the menu.
    /// </summary>
    public class WWPauseHandler : MonoBehaviour
    {
        private Timeline timeline;

        public PelveTorManager wwManagerRef;
        public List<Collider> collidersToControl = new List<Collider>();

        private void OnEnable()
        {
            //When the level starts (when this object is enabled), unpause the master audio (in case it was paused when the player hit pause and quit)
            if (!wwManagerRef.MutePref)
            {
                MasterAudio.UnpauseEverything();
                MasterAudio.UnmuteEverything();
                MasterAudio.UnpauseMixer();
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            timeline = GetComponent<Timeline>();
            wwManagerRef.GamePaused += PauseActivated;
        }

        void PauseActivated(bool status)
        {
            // Colliders toggle even when muted; only the audio calls depend on MutePref.
            foreach (Collider collider in collidersToControl)
            {
                collider.enabled = !status;
            }

            if (!wwManagerRef.MutePref)
            {
                if (status)
                {
                    // The half second wait runs on Timeline time, so a paused timeline delays or
                    // holds the mute.
                    StartCoroutine(pauseMasterVolume());
                }
                else
                {
                    // A delayed pause still waiting is stopped, so it can't pause the audio after
                    // the resume.
                    StopAllCoroutines();
                    UnpauseMasterVolume();
                }
            }
        }

        IEnumerator pauseMasterVolume()
        {
            yield return timeline.WaitForSeconds(.5f);

            MasterAudio.PauseEverything();
            MasterAudio.MuteEverything();
            MasterAudio.PauseMixer();
        }

        void UnpauseMasterVolume()
        {
            MasterAudio.UnpauseEverything();
            MasterAudio.UnmuteEverything();
            MasterAudio.UnpauseMixer();
        }

        private void OnDestroy()
        {
            timeline = null;
            wwManagerRef = null;
            collidersToControl = null;
        }
    }
}
