/*
 * Runs a level's flow on top of GameManager. BeginGame lets the player drive and subscribes to
 * pause events. CountDownStarted waits 2 seconds of the root Chronos timeline's time, then lets
 * every AI car drive. Pausing pauses or mutes MasterAudio, unless the mute preference has already
 * silenced it, and eases the boss vehicle's local clock toward stopped or normal speed. Win and
 * Lose record the outcome and an efficiency score on SelravexScore, and Lose also unsubscribes and
 * quits.
 */
using Lormeren.Car;
using Common.Scripts.Game;
using Common.Time;
using DarkTonic.MasterAudio;
using LannoLor.Application.Game;
using JetBrains.Annotations;
using UnityEngine;

namespace Lormeren
{
    public class LormerenGameManager : GameManager
    {
        [SerializeField] [UsedImplicitly] private CarUserControl carUserControl;
        /// <summary>
        /// Every slot must be filled, because SetAiDriving indexes all entries without a null
        /// check.
        /// </summary>
        [SerializeField] [UsedImplicitly] private Car.Ai.CarAiControl[] carAiControls = new Car.Ai.CarAiControl[6];

        [SerializeField] [UsedImplicitly] private GameObject bossVehicle;
        private Chronos.Timeline timeline;
        private Chronos.LocalClock localClock;
        private bool audioPreference;

        private ObjectHealth playerHealth;

        //This is used in 'WaitForSeconds' coroutine
        private readonly WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

        public void Win()
        {
            GetScore<SelravexScore>().Win = true;
            if (playerHealth != null)
            {
                // Health is taken as a whole-number percentage of TotalHealth, truncated; for
                // example, 37 of 50 gives 74.
                var efficiencyPercentage = (int)((float)playerHealth.Health / (float)playerHealth.TotalHealth * 100f);
                GetScore<SelravexScore>().EfficiencyValue = efficiencyPercentage;
            }
        }

        public void Lose()
        {
            GetScore<SelravexScore>().Win = false;
            if (playerHealth != null)
            {
                GetScore<SelravexScore>().EfficiencyValue = 0;
            }
            // Unsubscribing before GameQuit stops the pause handler from touching audio or the
            // boss clock during teardown.
            GamePaused -= OnGamePaused;
            GameQuit();
        }

        protected override void BeginGame()
        {
            base.BeginGame();
            SetPlayerDriving(true);
            // The pause handler is subscribed only once play begins, so pauses before that skip
            // the audio and clock changes.
            GamePaused += OnGamePaused;
        }

        protected override void InitializeLevelElements()
        {
            base.InitializeLevelElements();
            // Resets the level clock to normal speed, in case an earlier run left it scaled.
            ApplicationManager.TimeManager.GetClockController<SelravexClockController>().LevelClock.localTimeScale = 1f;
        }

        protected virtual void OnGamePaused(bool pauseStatus)
        {
            PauseUnPauseAudio(pauseStatus);
        }

        // Setting up the delay for ai movement when countdown is complete
        protected override void CountDownStarted()
        {
            base.CountDownStarted();
            // The coroutine is started by name, so it can be stopped by the same string.
            StartCoroutine("WaitForSeconds", 2f);
        }

        // This Coroutine is utilized to setup movement for the ai only after waiting for 2 seconds
        private System.Collections.IEnumerator WaitForSeconds(float seconds)
        {
            var flag = true;
            var startTime = 0f;
            while (flag)
            {
                // It accumulates the timeline's deltaTime rather than Time.deltaTime, so slowing
                // or pausing that timeline delays the AI start.
                startTime += timeline.deltaTime;
                if (startTime > seconds)
                {
                    SetAiDriving(true);
                    flag = false;
                }

                // One WaitForEndOfFrame instance is reused on every step to avoid allocating a new
                // one each frame.
                yield return waitForEndOfFrame;
            }
        }
        
        private void SetPlayerDriving(bool driving)
        {
            carUserControl.Driving = driving;
        }

        private void SetAiDriving(bool driving)
        {
            for (var i = 0; i < carAiControls.Length; i++)
            {
                carAiControls[i].Driving = driving;
            }
        }

        private void PauseUnPauseAudio(bool pauseStatus)
        {
            if (pauseStatus)
            {
                // When the mute preference is on, audio was already muted in Awake, so pause and
                // unpause leave MasterAudio alone.
                if (!audioPreference)
                {
                    MasterAudio.PauseEverything();
                    MasterAudio.PauseAllPlaylists();
                    MasterAudio.MuteEverything();
                }

                // The boss clock eases toward 0 with a duration of 3, not instantly; unpausing
                // eases it back toward 1 the same way.
                localClock.LerpTimeScale(0f, 3f);
            }
            else
            {
                if (!audioPreference)
                {
                    MasterAudio.UnpauseEverything();
                    MasterAudio.UnpauseAllPlaylists();
                    MasterAudio.UnmuteEverything();
                }

                localClock.LerpTimeScale(1f, 3f);
            }
        }

        private void Awake()
        {
            // The timeline is read from the root object of this hierarchy, and the local clock
            // from the boss vehicle; both must exist there.
            timeline = gameObject.transform.root.gameObject.GetComponent<Chronos.Timeline>();
            localClock = bossVehicle.GetComponent<Chronos.LocalClock>();

            if (carUserControl != null)
            {
                playerHealth = carUserControl.gameObject.GetComponent<ObjectHealth>();
            }

            // The "Belrarex.Mute" preference, false by default, is read once at Awake.
            audioPreference = ApplicationManager.PlayerPrefsManager
            .GetPreference<bool>("Belrarex.Mute", false).Value;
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
