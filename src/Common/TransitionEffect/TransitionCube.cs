/*
 * Wraps an Animator bool that switches a transition on or off and reports when the matching
 * animation event arrives: setting On writes the bool, the animation calls TransitionPoint with a
 * point number, and accepted points are stored and passed to FinishedTransition subscribers.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Common.TransitionEffect {

    [RequireComponent( typeof( Animator ) )]
    public class TransitionCube : MonoBehaviour {
        #region Event Functions

        private Animator animator;
        private int point;

        private static class AnimatorHash {
            internal static readonly int TransitionOn = Animator.StringToHash("TransitionOn");
        }
        #endregion
        #region Public Properties

        public bool On {
            get { return point == 1 && TransitionOn; }
            set { TransitionOn = value; }
        }

        private bool TransitionOn {
            get { return animator.GetBool( AnimatorHash.TransitionOn ); }
            set { animator.SetBool( AnimatorHash.TransitionOn, value ); }
        }

        #endregion

        #region Event Handlers

        public event Action<int> FinishedTransition {
            add { finishedTransition += value; }
            remove { finishedTransition -= value; }
        }

        private Action<int> finishedTransition = transitionPoint => { };
        #endregion

        #region Animation Event Handlers
        /// <summary>
        /// Called by the on and off animation mixer.
        /// </summary>
        // ReSharper disable once UnusedMember.Local
        [UsedImplicitly]
        private void TransitionPoint(int eventPoint) {
            // Since == binds before ^, this ignores the event unless it agrees with the bool: on
            // with point 1, or off with any other point; for example, bool on and point 0 gives
            // true ^ false, which returns.
            if ( TransitionOn ^ eventPoint == 1 )
                return;

            point = eventPoint;
            finishedTransition( point );
        }
        #endregion

        #region Event Functions

        private void Awake() {
            animator = GetComponent<Animator>();
        }

        #endregion
    }
}
