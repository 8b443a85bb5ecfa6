using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

//REQUIRED: Add prefabs with master audio event script attached to the scene

//A script which is added to a prefab to play a random Audio Event from the scene
//Has the masterAudioEvent script field, Audio Event and Delay with starting and stopping methods

namespace Common.Scripts.Audio
{
    /// <summary>
    /// Pairs a MasterAudioEvent component with the event name it should fire.
    /// </summary>
    [Serializable, UsedImplicitly]
    public class AudioEvent
    {
        [SerializeField] public MasterAudioEvent audioevent;
        [SerializeField] public string eventName;
    }

    [AddComponentMenu("Audio/Random Master Audio Event"), UsedImplicitly]
    public class MasterAudioEventRandom : MonoBehaviour
    {
        #region Inspector

        [UsedImplicitly]
        [SerializeField]
        private AudioEvent[] masterAudioEvent;

        [UsedImplicitly]
        [SerializeField]
        private float delay;

        #endregion

        #region Fields

        private AudioEvent currentEvent;
        private Coroutine activeProcess;
        private WaitForSeconds waitTime;

        #endregion

        #region Public Methods

        [UsedImplicitly]
        public void StartRandom()
        {
            // Rebuilt on each call; the running loop yields this field, so a changed delay applies
            // from its next wait.
            waitTime = new WaitForSeconds(delay);

            // Only one loop runs; later calls only refresh the wait.
            if (activeProcess == null)
            {
                activeProcess = StartCoroutine(PlayRandom());
            }
        }

        #endregion

        #region Private Methods

        private void OnDestroy()
        {
            StopRandom();
        }

        private void OnDisable()
        {
            // Deactivating the object ends the loop, so its handle is cleared and StartRandom can
            // start it again.
            if (!gameObject.activeInHierarchy)
            {
                activeProcess = null;
            }
        }

        private void StopRandom()
        {
            if (activeProcess != null)
            {
                StopCoroutine(activeProcess);
            }
        }

        private IEnumerator PlayRandom()
        {
            while (true)
            {
                // The int overload excludes the upper bound; the array needs at least one entry
                // whose audioevent is set.
                currentEvent = masterAudioEvent[UnityEngine.Random.Range(0, masterAudioEvent.Length)];
                currentEvent.audioevent.Play(currentEvent.eventName);
                // The first sound plays at once, then one every delay seconds of scaled game time.
                yield return waitTime;
            }
        }

        #endregion
    }
}
