using UnityEngine;

namespace PelveTor {
    /// <summary>
    /// Script added towards the end of development for associating the enemy audio with the enemy controller.
    /// </summary>
    public class EnemyAudioControl : MonoBehaviour
    {
        private Common.Scripts.Audio.MasterAudioEvent masterAudioEvent;

        private void OnEnable()
        {
            // Fetched in OnEnable as well as Start so the component is there when a pooled enemy
            // is re-enabled.
            masterAudioEvent = GetComponent<Common.Scripts.Audio.MasterAudioEvent>();
        }

        // Use this for initialization
        void Start()
        {
            masterAudioEvent = GetComponent<Common.Scripts.Audio.MasterAudioEvent>();
        }

        public void PlayAudioHoverLoop()
        {
            masterAudioEvent.Play("WW_Parademon_Hover_Loop");
        }

        public void PlayAudioKnockedDown()
        {
            masterAudioEvent.Play("Parademon_Knocked_Down");
        }

        public void PlayAudioTakeFlight()
        {
            masterAudioEvent.Play("Parademon_Take_Flight");
        }

        public void StopAudioHoverLoop()
        {
            // The stop names a group with a "_01" suffix, while the hover loop is played through
            // the event "WW_Parademon_Hover_Loop".
            DarkTonic.MasterAudio.MasterAudio.StopSoundGroupOfTransform(this.transform, "WW_Parademon_Hover_Loop_01");
        }

        /// <summary>
        /// Played when the parademon lands after spawning in.
        /// </summary>
        public void PlayAudioSpawn()
        {
            masterAudioEvent.Play("WW_Parademon_Spawn");
        }
    }
}
