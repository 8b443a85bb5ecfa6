using System;
using UnityEngine;
using UnityEngine.Events;

namespace LannoLor.Application.Game {

    /// <summary>
    /// Passes this object's trigger messages on as an event, so other components (or the scene)
    /// can listen without having the collider themselves.
    /// </summary>
    public class InteractionEvents : MonoBehaviour {

        /// <summary>
        /// An event that carries the other collider.
        /// </summary>
        [Serializable]
        public class ColliderEvent : UnityEvent<Collider> {
        }

        #region Editor Fields

        [SerializeField] private ColliderEvent onTriggerEnter = new ColliderEvent();

        #endregion

        #region Properties

        /// <summary>
        /// Raised with the entering collider each time a collider enters this object's trigger.
        /// </summary>
        public ColliderEvent OnTriggerEnterEvent {
            get { return onTriggerEnter; }
        }

        #endregion

        #region Unity Messages

        private void OnTriggerEnter ( Collider other ) {
            onTriggerEnter.Invoke( other );
        }

        #endregion
    }
}
