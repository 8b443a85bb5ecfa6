using Common.Time;
using UnityEngine;
using UnityEngine.Events;

namespace Cyborg
{
    public class CyborgGameManager : LannoLor.Application.Game.GameManager
    {
        [SerializeField]
        private GameObject gameStarter;

        [SerializeField]
        private UnityEvent gameRunning;

        /**
         * This activates the game starter object.
         * runs the game running trigger after activating the starting area
         */
        protected override void BeginGame()
        {
            if (gameStarter != null)
            {
                gameStarter.SetActive(true);
            }

            gameRunning.Invoke();
        }

        /**
         * Runs the inherited method first to avoid losing the original, needed function.
         */
        protected override void DoOnDestroy()
        {
            base.DoOnDestroy();
        }

        protected override void InitializeLevelElements()
        {
            base.InitializeLevelElements();
            // Resets the level clock to normal speed so a round never starts slowed or frozen by a
            // time scale left over from before.
            ApplicationManager.TimeManager.GetClockController<SelravexClockController>().LevelClock.localTimeScale = 1;
        }

        private void Awake()
        {
            // The mute preference defaults to false, so with no saved value the game starts with
            // sound on.
            var pm = ApplicationManager.PlayerPrefsManager.GetPreference<bool>("Belrarex.Mute", false);

            // Both branches set the audio state explicitly, so a mute left over from an earlier
            // scene is always replaced by the saved setting.
            if(pm.Value == true)
            {
               DarkTonic.MasterAudio.MasterAudio.MuteEverything();
            }
            else
            {
               DarkTonic.MasterAudio.MasterAudio.UnmuteEverything();
            }

        }
    }
}
