namespace LannoLor.Application.Game.Scoring {

    /// <summary>
    /// Keeps the score of the level that ended last, so the scoring menu and the score screen of
    /// the next frames can read it.
    /// </summary>
    public class ScoringManager {

        #region Private Fields

        private Score lastScore;

        #endregion

        #region Public Methods

        /// <summary>
        /// The score the last GameQuit handed over, or null when no level has ended yet or the
        /// score is of another type.
        /// </summary>
        public T GetLastScore<T> () where T : Score {
            return lastScore as T;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Called by GameManager.GameQuit; a later quit replaces the score.
        /// </summary>
        internal void SetLastScore ( Score score ) {
            lastScore = score;
        }

        #endregion
    }
}
