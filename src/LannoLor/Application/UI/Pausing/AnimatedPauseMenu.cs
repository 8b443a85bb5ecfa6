using LannoLor.Application.Game;
using UnityEngine;

namespace LannoLor.Application.UI.Pausing {

    /// <summary>
    /// The gaze pause menu of a level. In Normal mode it turns with the head's yaw, so
    /// its button stays below the view; opening it pauses the level's game and closing resumes.
    /// </summary>
    public class AnimatedPauseMenu : MonoBehaviour {

        #region Editor Fields

        /// <summary>
        /// The panel with the menu's buttons, shown only while open.
        /// </summary>
        [SerializeField] private GameObject menu = null;

        #endregion

        #region Private Fields

        private static readonly int OpenHash = Animator.StringToHash( "open" );

        private bool open;
        private Animator animator;

        #endregion

        #region Properties

        /// <summary>
        /// Opening shows the panel, sets the animator's "open" flag and pauses the game (its
        /// IsPaused and GamePaused, and the clock controllers); closing undoes it.
        /// </summary>
        public virtual bool Open {
            get { return open; }
            set {
                open = value;
                menu.SetActive( value );
                if ( animator != null ) {
                    animator.SetBool( OpenHash, value );
                }
                var gameManager = FindObjectOfType<GameManager>();
                if ( gameManager != null ) {
                    gameManager.SetPaused( value );
                }
            }
        }

        public PauseMode Mode { get; protected set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Closes the menu, resuming the game, and goes to the hub through the loading menu.
        /// </summary>
        public void Home () {
            Open = false;
            FindObjectOfType<ApplicationManager>().LoadGame( 0, 0 );
        }

        #endregion

        #region Unity Messages

        protected virtual void Awake () {
            animator = GetComponent<Animator>();
            menu.SetActive( false );
        }

        /// <summary>
        /// Runs after the head has moved this frame.
        /// </summary>
        private void LateUpdate () {
            if ( Mode != PauseMode.Normal ) return;
            var head = Camera.main.transform;
            transform.position = head.position;
            transform.rotation = Quaternion.Euler( 0f, head.eulerAngles.y, 0f );
        }

        #endregion
    }
}
