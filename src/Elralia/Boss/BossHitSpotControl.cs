/*
 * Holds one array of weak spots per phase and switches every spot of a phase on or off in one call
 * by passing the flag to ToggleEnableHits. Empty arrays change nothing.
 */
using UnityEngine;


namespace Elralia.Boss
{
    public class BossHitSpotControl : MonoBehaviour
    {

        public BossHitWeak[] phaseOneWeakSpots;
        public BossHitWeak[] phaseTwoWeakSpots;
        public BossHitWeak[] phaseThreeWeakSpots;


        /// <summary>
        /// Start runs after every Awake, so all spots begin non-hittable even if something enabled
        /// them during Awake.
        /// </summary>
        void Start()
        {
            for (int i = 0; i < phaseOneWeakSpots.Length; i++)
            {
                phaseOneWeakSpots[i].ToggleEnableHits(false);
            }

            for (int i = 0; i < phaseTwoWeakSpots.Length; i++)
            {
                phaseTwoWeakSpots[i].ToggleEnableHits(false);
            }

            for (int i = 0; i < phaseThreeWeakSpots.Length; i++)
            {
                phaseThreeWeakSpots[i].ToggleEnableHits(false);
            }
        }

        public void PhaseOneWeakSpots(bool hittable)
        {
            for (int i = 0; i < phaseOneWeakSpots.Length; i++)
            {
                phaseOneWeakSpots[i].ToggleEnableHits(hittable);
            }
        }

        public void PhaseTwoWeakSpots(bool hittable)
        {
            for (int i = 0; i < phaseTwoWeakSpots.Length; i++)
            {
                phaseTwoWeakSpots[i].ToggleEnableHits(hittable);
            }
        }

        public void PhaseThreeWeakSpots(bool hittable)
        {
            for (int i = 0; i < phaseThreeWeakSpots.Length; i++)
            {
                phaseThreeWeakSpots[i].ToggleEnableHits(hittable);
            }
        }
    }
}
