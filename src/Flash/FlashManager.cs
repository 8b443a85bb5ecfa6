/*
 * Game manager for the Flash mode. It holds the player and Surge controllers, relays the player's
 * invert settings, and counts the possible and actual collisions that obstacles report. Base-class
 * hooks drive it: CountDownStarted loads the invert preferences and raises preGameStart, BeginGame
 * raises startGame, and GameQuit fills the score before the base quit runs and gameQuit fires.
 * Awake applies the stored mute setting to MasterAudio.
 */
using Common.Scripts.Game;
using DarkTonic.MasterAudio;
using LannoLor.Application.Game;
using UnityEngine;
using UnityEngine.Events;

namespace Flash
{
    public class FlashManager : GameManager
    {
        #region Variables

        [SerializeField]
        private FlashController flashController;
        [SerializeField]
        private SurgeController surgeController;
        [SerializeField]
        private bool audioPreference = false;

        [SerializeField]
        private int totalPossibleCollisions = 0;
        [SerializeField]
        private int collisionOccurrences = 0;

        [SerializeField]
        private UnityEvent preGameStart = new UnityEvent();
        [SerializeField]
        private UnityEvent startGame = new UnityEvent();
        [SerializeField]
        private UnityEvent gameQuit = new UnityEvent();

        #endregion

        #region Public Properties

        public FlashController FlashController
        {
            get { return flashController; }
        }
        public SurgeController SureController
        {
            get { return surgeController; }
        }

        public UnityEvent OnPreGameStart
        {
            get { return preGameStart; }
            set { preGameStart = value; }
        }
        public UnityEvent OnStartGame
        {
            get { return startGame; }
            set { startGame = value; }
        }
        public UnityEvent OnGameQuit
        {
            get { return gameQuit; }
            set { gameQuit = value; }
        }

        /// <summary>
        /// Each obstacle adds one in its own Awake, so the total is built up before play.
        /// </summary>
        public int TotalPossibleCollisions
        {
            get { return totalPossibleCollisions; }
            set { totalPossibleCollisions = value; }
        }
        public int CollisionOccurrences
        {
            get { return collisionOccurrences; }
            set { collisionOccurrences = value; }
        }

        public bool InvertRoll
        {
            get { return flashController.InvertRoll; }
            set { flashController.InvertRoll = value; }
        }
        public bool InvertYaw
        {
            get { return flashController.InvertYaw; }
            set { flashController.InvertYaw = value; }
        }

        public bool AudioPreference
        {
            get { return audioPreference; }
            set { audioPreference = value; }
        }

        #endregion

        public override void GameQuit()
        {
            // The score fields are set before base.GameQuit, so whatever the base class does with
            // the score already sees them.
            GetScore<SelravexScore>().EfficiencyValue = CalculateEfficiency();
            GetScore<SelravexScore>().Win = true;
            base.GameQuit();
            gameQuit.Invoke();
        }

        protected override void CountDownStarted()
        {
            // Stored preferences default to false and reach the controller before preGameStart
            // listeners run.
            flashController.InvertYaw = this.ApplicationManager.PlayerPrefsManager.GetPreference<bool>("Flash.InvertedYaw", false).Value;
            flashController.InvertRoll = this.ApplicationManager.PlayerPrefsManager.GetPreference<bool>("Flash.InvertedRoll", false).Value;
            preGameStart.Invoke();
        }

        protected override void BeginGame()
        {
            startGame.Invoke();
        }

        private int CalculateEfficiency()
        {
            // Efficiency is the share of obstacles not hit, as a whole percentage with the hit
            // share truncated: 3 of 12 hit gives 25 and so 75, while 1 of 3 gives 33 and so 67.
            return 100 - (int)(((float)collisionOccurrences / (float)totalPossibleCollisions) * 100.0f);
        }

        /// <summary>
        /// Set audio preference.
        /// </summary>
        private void Awake()
        {
            // A stored true means muted; AudioPreference keeps that meaning for the pause handler.
            audioPreference = this.ApplicationManager.PlayerPrefsManager.GetPreference<bool>("Belrarex.Mute", false).Value;
            if (audioPreference)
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
