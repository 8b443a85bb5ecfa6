using UnityEngine;

namespace LannoLor.Application.UI.Scoring {

    /// <summary>
    /// The menu shown when a level ends. Once it covers the view it may leave at once; its
    /// buttons then replay the level, go home or go on to the next game, each through the
    /// loading menu.
    /// </summary>
    public class ScoringMenu : TransitionMenu {

        #region Editor Fields

        /// <summary>
        /// The index of the last game; Next from it goes to the hub.
        /// </summary>
        [SerializeField] private int lastGameIndex = 0;

        #endregion

        #region Public Methods

        public void Replay () {
            Leave( ApplicationManager.GameIndex, ApplicationManager.LevelIndex );
        }

        public void Home () {
            Leave( 0, 0 );
        }

        /// <summary>
        /// Loads the next game's first level.
        /// </summary>
        public void Next () {
            var next = ApplicationManager.GameIndex + 1;
            Leave( next > lastGameIndex ? 0 : next, 0 );
        }

        #endregion

        #region Internal Methods

        internal override void FinishedTransitionIn () {
            CanTransitionOut = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Ignored unless the buttons are allowed. The menu hides, leaving its transition object
        /// covering the view, and the loading menu takes over from there.
        /// </summary>
        private void Leave ( int gameIndex, int levelIndex ) {
            if ( !ButtonsAllowed ) return;
            ButtonsAllowed = false;
            CanTransitionOut = false;
            Showing = false;
            ApplicationManager.LoadGame( gameIndex, levelIndex );
        }

        #endregion
    }
}
