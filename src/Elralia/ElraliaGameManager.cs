/*
 * Game manager for this level. On Awake it applies the stored mute preference to MasterAudio.
 * BeginGame clears the static demo-complete flag and raises GameBeginEvent, which starts BossAI's
 * player tracking. After the base setup, InitializeLevelElements sets the level clock's local time
 * scale to 1.
 */
using Elralia.EventsSystem;
using UnityEngine;


using DarkTonic.MasterAudio;

using Common.Scripts.Game;

using LannoLor.Application.Game;
using LannoLor.Application.Pools;
using Common.Time;
using Chronos;

namespace Elralia
{
    public class ElraliaGameManager : GameManager
    {
        /// <summary>
        /// Layer names that other classes turn into layer indices with LayerMask.NameToLayer. They
        /// must match the project's layer names.
        /// </summary>
        public static string TargetLayerName = "Gaze";
        public static string ObstacleLayerName = "Obstacle";
        public static string WallLayerName = "Environment";
        public static string PlayerLayerName = "Player";
        public static string BossLayerName = "Boss";
        public static string DamageLayerName = "Damage";
        public static string EventTriggerName = "EventTrigger";

        /// <summary>
        /// Reference time for the efficiency value, e.g. finishing in exactly 30 s scores 100.
        /// </summary>
        public static float worstCompletionTime = 30f;

        public static bool isDemoComplete = false;

        //PlayerPrefs settings parameters:
        private bool mutePref;

        void Awake()
        {
            mutePref = ApplicationManager.PlayerPrefsManager.GetPreference<bool>("Belrarex.Mute", false).Value;
            // Muting or unmuting explicitly on every Awake, so no mute state carries over from
            // before.
            if (mutePref == true)
            {
                MasterAudio.MuteEverything();
            }
            else
            {
                MasterAudio.UnmuteEverything();
            }
        }

        protected override void BeginGame()
        {
            isDemoComplete = false;

            StartGame();
        }

        void StartGame()
        {
            EventsJunction.instance.Raise<GameBeginEvent>(new GameBeginEvent());
        }

       

        protected override void InitializeLevelElements()
        {
            base.InitializeLevelElements();

            // The explicit cast throws if LevelClock is not a Chronos Clock.
            Chronos.Clock clock = (Chronos.Clock)ApplicationManager.TimeManager.GetClockController<SelravexClockController>().LevelClock;
            // A local time scale of 1 runs level time at normal speed.
            clock.localTimeScale = 1f;
        }
    }
}
