/*
 * Fires a named MasterAudio custom event at the transform of an object assigned in the inspector,
 * so UI triggers can play audio by passing only the event name.
 */
using JetBrains.Annotations;
using UnityEngine;

//Is used on UI triggers to play audio

namespace Common.Scripts.Audio
{
    [AddComponentMenu("Audio/Master Audio Event")]
    [UsedImplicitly]
    public class MasterAudioEvent : MonoBehaviour
    {
        #region Inspector

        [UsedImplicitly]
        [SerializeField] private GameObject position;

        #endregion

        #region Public Methods

        [UsedImplicitly]
        public void Play(string masterAudioEventName)
        {
            // With no position object assigned, the call returns without firing anything.
            if (position == null) return;
            DarkTonic.MasterAudio.MasterAudio.FireCustomEvent(masterAudioEventName, position.transform, false);
        }

        #endregion
    }
}
