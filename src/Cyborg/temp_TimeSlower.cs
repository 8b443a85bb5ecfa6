using UnityEngine;
using Common.Time;

//This is a test Script for the Timeline Duration control

namespace Cyborg
{
    public class temp_TimeSlower : MonoBehaviour
    {
        public LannoLor.Application.Game.GameManager gameManager;
        Chronos.GlobalClock clock;
        // Use this for initialization
        void OnEnable()
        {
            // The clock is fetched again on each enable.
            clock = gameManager.ApplicationManager.TimeManager.GetClockController<SelravexClockController>().LevelClock;
        }

        [Range(0f, 1f)]
        public float levelTime = 1f;
        // Update is called once per frame
        void Update()
        {
            // This is written every frame, so other changes to the level clock's time scale are
            // overwritten while this is active. A value of 0 stops the clock, and 0.5 halves its
            // speed.
            clock.localTimeScale = levelTime;
        }
    }

}
