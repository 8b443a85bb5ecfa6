/*
 * Slows the level clock and a set of per-object clocks together: Awake caches the LocalClock of
 * each listed object, then Execute eases the level clock toward one time scale and every cached
 * local clock toward another over the same duration, so Execute relies on Awake having run.
 */
using Chronos;
using LannoLor.Application.Game;
using JetBrains.Annotations;
using UnityEngine;

namespace Common.Game {

    public class SelravexSlowMotion : MonoBehaviour {

        [SerializeField, UsedImplicitly] private GameManager gameManager;

        [SerializeField, UsedImplicitly] private GameObject[] localGameObjects;
        [SerializeField, UsedImplicitly] private float targetGlobalTimeScale;
        [SerializeField, UsedImplicitly] private float durationToTargetTimeScale;
        [SerializeField, UsedImplicitly] private float targetLocalTimeScale;

        private LocalClock[] localClocks;

        public void Execute() {
            gameManager.ApplicationManager.TimeManager.GetClockController<Time.SelravexClockController>().LevelClock.LerpTimeScale(targetGlobalTimeScale, durationToTargetTimeScale, true);

            for (int i = 0; i < localClocks.Length; i++) {
                localClocks[i].LerpTimeScale(targetLocalTimeScale, durationToTargetTimeScale, true);
            }
        }

        private void Awake() {
            // Each listed object is expected to carry a LocalClock, since Execute calls into every
            // slot filled here.
            localClocks = new LocalClock[localGameObjects.Length];
            for (int i = 0; i < localGameObjects.Length; i++) {
                localClocks[i] = localGameObjects[i].GetComponent<LocalClock>();
            }
        }
    }
}
