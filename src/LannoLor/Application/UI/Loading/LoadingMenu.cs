namespace LannoLor.Application.UI.Loading {

    /// <summary>
    /// The menu shown while a level loads. Once it covers the view the level's scene is loaded;
    /// once the level is set up it may leave (CanTransitionOut), and the player starts the level
    /// or goes home. Its leaving starts the level's countdown, its end begins the game.
    /// </summary>
    public class LoadingMenu : TransitionMenu {

        #region Private Fields

        private bool goingHome;
        private bool waitingToStartTransitionOut;

        #endregion

        #region Properties

        /// <summary>
        /// True from Home until the menu has gone from the hub.
        /// </summary>
        protected bool GoingHome {
            get { return goingHome; }
        }

        /// <summary>
        /// True while the menu may leave and waits for the player, until it starts to leave or
        /// goes home.
        /// </summary>
        protected bool WaitingToStartTransitionOut {
            get { return waitingToStartTransitionOut; }
        }

        #endregion

        #region Unity Messages

        /// <summary>
        /// The loading menu spans scene loads, so it keeps its root.
        /// </summary>
        protected override void Awake () {
            base.Awake();
            DontDestroyOnLoad( gameObject );
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Goes to the hub instead of starting the level: the hub is loaded behind the menu, then
        /// OnFinishedGoingHome runs and the menu leaves.
        /// </summary>
        public virtual void Home () {
            goingHome = true;
            waitingToStartTransitionOut = false;
            ButtonsAllowed = false;
            CanTransitionOut = false;
            ApplicationManager.LoadHome();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Called once the hub has loaded after Home, before the menu may leave.
        /// </summary>
        protected virtual void OnFinishedGoingHome () {
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Called by the ApplicationManager once the level behind the menu is set up.
        /// </summary>
        internal void LevelLoaded () {
            if ( goingHome ) {
                OnFinishedGoingHome();
            }
            CanTransitionOut = true;
            // A menu may let the level go on without waiting for the player.
            waitingToStartTransitionOut = CanTransitionOut;
        }

        /// <summary>
        /// The view is covered: the level's scene is loaded. A transition object handed over by
        /// the old scene is made a kept root first, so it survives the load.
        /// </summary>
        internal override void FinishedTransitionIn () {
            if ( TransitionGameObject != null ) {
                TransitionGameObject.transform.SetParent( null, true );
                DontDestroyOnLoad( TransitionGameObject );
            }
            ApplicationManager.LoadActiveScene();
        }

        internal override void StartedTransitionOut () {
            waitingToStartTransitionOut = false;
            ApplicationManager.StartCountDown();
        }

        internal override void FinishedTransitionOut () {
            goingHome = false;
            ApplicationManager.StartLevel();
        }

        #endregion
    }
}
