using System;
using LannoLor.Application.Game.Scoring;
using LannoLor.Application.Input.ReticleSystem;
using UnityEngine;

namespace LannoLor.Application.Game {

    /// <summary>
    /// Base of each scene's game manager. The ApplicationManager calls the level hooks in order:
    /// InitializeLevelElements once the scene has loaded, CountDownStarted when the loading menu
    /// starts to leave, BeginGame when it has gone. GameQuit ends the level.
    /// Subclasses keep their own Awake, so nothing here relies on one: the references are found
    /// on first use.
    /// </summary>
    public class GameManager : MonoBehaviour {

        #region Private Fields

        private ApplicationManager applicationManager;
        private Reticle reticle;
        private Score score;

        #endregion

        #region Properties

        /// <summary>
        /// The kept application manager; usable from a subclass's Awake.
        /// </summary>
        public ApplicationManager ApplicationManager {
            get {
                if ( applicationManager == null ) {
                    applicationManager = FindObjectOfType<ApplicationManager>();
                }
                return applicationManager;
            }
        }

        /// <summary>
        /// The gaze reticle.
        /// </summary>
        public Reticle Reticle {
            get {
                if ( reticle == null ) {
                    reticle = FindObjectOfType<Reticle>();
                }
                return reticle;
            }
        }

        public bool IsPaused { get; private set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised with true when the game pauses and with false when it resumes.
        /// </summary>
        public event Action<bool> GamePaused;

        #endregion

        #region Public Methods

        /// <summary>
        /// The level's score: made on first use, then the same instance for the rest of the level.
        /// </summary>
        public T GetScore<T> () where T : Score, new() {
            var typed = score as T;
            if ( typed == null ) {
                typed = new T();
                score = typed;
            }
            return typed;
        }

        /// <summary>
        /// Ends the level: hands the score to the ScoringManager and brings up the scoring menu.
        /// A subclass writes its final score before calling this.
        /// </summary>
        public virtual void GameQuit () {
            ApplicationManager.ScoringManager.SetLastScore( score );
            ApplicationManager.ShowScoringMenu();
        }

        #endregion

        #region Level Hooks

        /// <summary>
        /// Called once the level's scene has loaded and its objects have started, while the
        /// loading menu still covers the view.
        /// </summary>
        protected virtual void InitializeLevelElements () {
        }

        /// <summary>
        /// Called when the loading menu starts to leave and its countdown begins.
        /// </summary>
        protected virtual void CountDownStarted () {
        }

        /// <summary>
        /// Called when the loading menu has gone and play starts.
        /// </summary>
        protected virtual void BeginGame () {
        }

        /// <summary>
        /// Called when the manager is destroyed, e.g. with its scene. The base drops the pause
        /// listeners, so an override calls it.
        /// </summary>
        protected virtual void DoOnDestroy () {
            GamePaused = null;
        }

        #endregion

        #region Internal Methods

        internal void InitializeLevel () {
            InitializeLevelElements();
        }

        internal void StartCountDown () {
            CountDownStarted();
        }

        internal void StartLevel () {
            BeginGame();
        }

        /// <summary>
        /// Pauses or resumes the game: the flag, the clock controllers, then the GamePaused event.
        /// Setting the current state again does nothing.
        /// </summary>
        internal void SetPaused ( bool paused ) {
            if ( IsPaused == paused ) return;
            IsPaused = paused;
            ApplicationManager.TimeManager.SetGamePaused( paused );
            if ( GamePaused != null ) {
                GamePaused( paused );
            }
        }

        #endregion

        #region Unity Messages

        private void OnDestroy () {
            DoOnDestroy();
        }

        #endregion
    }
}
