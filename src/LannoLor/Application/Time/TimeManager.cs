namespace LannoLor.Application.Time {

    /// <summary>
    /// The application's access to its clock controllers, which live on the kept timekeeper
    /// object.
    /// </summary>
    public class TimeManager {

        #region Public Methods

        /// <summary>
        /// The active clock controller of type T, or null when there is none.
        /// </summary>
        public T GetClockController<T> () where T : ClockController {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Tells every active clock controller that the game paused or resumed.
        /// </summary>
        internal void SetGamePaused ( bool paused ) {
            var controllers = UnityEngine.Object.FindObjectsOfType<ClockController>();
            for ( var i = 0 ; i < controllers.Length ; i++ ) {
                controllers[i].GamePaused = paused;
            }
        }

        #endregion
    }
}
