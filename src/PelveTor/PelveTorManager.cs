/*
 * Runs this game's session on top of GameManager. Awake applies the stored mute preference to all
 * MasterAudio output, and level setup resets the level clock to normal speed. BeginGame starts
 * spawning and the WWManager timer and caches the player's health, which GameQuit reads, so
 * BeginGame must run before GameQuit. GameQuit records a win and an efficiency score, runs the
 * base quit, then raises OnGameQuit.
 */
using Common.Scripts.Game;
using Common.Time;
using DarkTonic.MasterAudio;
using LannoLor.Application.Game;
using UnityEngine;
using PelveTor.WW;

#pragma warning disable 649
namespace PelveTor
{
    public class PelveTorManager : GameManager
    {
        [HideInInspector]
        public bool MutePref = false; //Mute pref set in the main menu

        private PlayerHealth playerHealth;

        [SerializeField] private UnityEngine.Events.UnityEvent gameQuit = new UnityEngine.Events.UnityEvent();
        public UnityEngine.Events.UnityEvent OnGameQuit { get { return gameQuit; } set { gameQuit = value; } }

        protected override void InitializeLevelElements()
        {
            base.InitializeLevelElements();
            var wonder = ApplicationManager.TimeManager.GetClockController<SelravexClockController>();
            wonder.LevelClock.localTimeScale = 1f;
        }

        protected override void BeginGame()
        {
            Common.Singleton<SpawnManager>.Instance.beginSpawning();
            Common.Singleton<WWManager>.Instance.beginTimer();
            playerHealth = Common.Singleton<PlayerHealth>.Instance;
        }

        public override void GameQuit()
        {
            GetScore<SelravexScore>().Win = true;

            // Efficiency is a tenth of the remaining health, rounded. For example, 85 health gives
            // 8.5, which RoundToInt rounds to the even 8.
            GetScore<SelravexScore>().EfficiencyValue = Mathf.RoundToInt(playerHealth.currentHealth * .1f);

            base.GameQuit();
            gameQuit.Invoke();
        }

        private void Awake()
        {
            MutePref = ApplicationManager.PlayerPrefsManager.GetPreference<bool>("Belrarex.Mute", false).Value;

            if (MutePref)
            {
                MasterAudio.MuteEverything();
            }
            else
            {
                MasterAudio.UnmuteEverything();
            }
        }
    }
}
