using UnityEngine;

namespace LannoLor.Application.UI {

    /// <summary>
    /// Shared protocol of the loading and scoring menus. The framework shows a menu; the menu
    /// reports, from its animations, that it covers the view (SendFinishedTransitionIn), that it
    /// starts to leave (SendStartedTransitionOut) and that it has gone
    /// (SendFinishedTransitionOut). A report out of that order is ignored, so a repeated
    /// animation event acts once.
    /// </summary>
    public abstract class TransitionMenu : MonoBehaviour {

        #region Private Types

        private enum Phase {
            Hidden,
            TransitioningIn,
            Covering,
            TransitioningOut
        }

        #endregion

        #region Private Fields

        private Phase phase = Phase.Hidden;
        private bool showing;
        private bool canTransitionOut;
        private bool buttonsAllowed;
        private ApplicationManager applicationManager;

        #endregion

        #region Properties

        /// <summary>
        /// The transition object handed from one menu to the next across a scene load, e.g. the
        /// level's scoring menu hands its cube to the loading menu, which takes it over while it
        /// still covers the view. Null when the next menu uses its own.
        /// </summary>
        protected static GameObject TransitionGameObject { get; set; }

        protected ApplicationManager ApplicationManager {
            get {
                if ( applicationManager == null ) {
                    applicationManager = FindObjectOfType<ApplicationManager>();
                }
                return applicationManager;
            }
        }

        /// <summary>
        /// Set true by the framework to bring the menu in; the menu sets it false when it has
        /// gone.
        /// </summary>
        protected virtual bool Showing {
            get { return showing; }
            set { showing = value; }
        }

        /// <summary>
        /// Set true by the framework once the menu may leave: the level behind it is ready.
        /// </summary>
        protected virtual bool CanTransitionOut {
            get { return canTransitionOut; }
            set { canTransitionOut = value; }
        }

        /// <summary>
        /// Whether the menu's buttons take presses.
        /// </summary>
        protected virtual bool ButtonsAllowed {
            get { return buttonsAllowed; }
            set { buttonsAllowed = value; }
        }

        #endregion

        #region Unity Messages

        /// <summary>
        /// The base needs no setup; a subclass calls it first and then caches its own parts.
        /// Showing must not be set from here, since those parts are not cached yet.
        /// </summary>
        protected virtual void Awake () {
        }

        #endregion

        #region Transition Reports

        protected void SendFinishedTransitionIn () {
            if ( phase != Phase.TransitioningIn ) return;
            phase = Phase.Covering;
            FinishedTransitionIn();
        }

        protected void SendStartedTransitionOut () {
            if ( phase != Phase.Covering ) return;
            phase = Phase.TransitioningOut;
            StartedTransitionOut();
        }

        protected void SendFinishedTransitionOut () {
            if ( phase != Phase.TransitioningOut ) return;
            phase = Phase.Hidden;
            FinishedTransitionOut();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Brings the menu in; ignored while it shows.
        /// </summary>
        internal void Show () {
            if ( Showing ) return;
            CanTransitionOut = false;
            phase = Phase.TransitioningIn;
            Showing = true;
        }

        internal virtual void FinishedTransitionIn () {
        }

        internal virtual void StartedTransitionOut () {
        }

        internal virtual void FinishedTransitionOut () {
        }

        #endregion
    }
}
