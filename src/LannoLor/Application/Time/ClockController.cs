using UnityEngine;

namespace LannoLor.Application.Time {

    /// <summary>
    /// Base of the component that runs the application's clocks. The framework tells it when the
    /// game pauses and resumes; a subclass decides what the clocks do about it.
    /// </summary>
    public class ClockController : MonoBehaviour {

        #region Private Fields

        private bool gamePaused;

        #endregion

        #region Properties

        /// <summary>
        /// The last value set; the base only stores it.
        /// </summary>
        public virtual bool GamePaused {
            get { return gamePaused; }
            set { gamePaused = value; }
        }

        #endregion
    }
}
