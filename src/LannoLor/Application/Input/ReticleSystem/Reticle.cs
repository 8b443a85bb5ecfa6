using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LannoLor.Application.Input.ReticleSystem {

    /// <summary>
    /// The gaze pointer. Each frame it casts along the main camera's view through the camera's
    /// PhysicsRaycaster, sends pointer enter and exit to the object it lands on, and after a dwell
    /// sends that object a click and raises DwellComplete.
    /// </summary>
    public class Reticle : MonoBehaviour {

        #region Public Types

        /// <summary>
        /// None: nothing under the gaze. Over: on a target, the dwell running when the target
        /// takes clicks. Triggered: the click was sent; waits for the gaze to leave, or for an
        /// auto-trigger target's ResetDelay.
        /// </summary>
        public enum State {
            None,
            Over,
            Triggered
        }

        [Serializable]
        public class StateEvent : UnityEvent<State> {
        }

        #endregion

        #region Editor Fields

        [SerializeField] private float defaultDwellTime = 1.5f;
        [SerializeField] private UnityEvent dwellComplete = new UnityEvent();
        [SerializeField] private StateEvent stateChanged = new StateEvent();

        #endregion

        #region Private Fields

        private State state = State.None;
        private float dwellTimer;
        private float resetTimer;

        #endregion

        #region Properties

        /// <summary>
        /// The object under the gaze, or null.
        /// </summary>
        public GameObject Target { get; private set; }

        public State CurrentState {
            get { return state; }
        }

        /// <summary>
        /// Raised after each dwell click.
        /// </summary>
        public UnityEvent DwellComplete {
            get { return dwellComplete; }
        }

        /// <summary>
        /// Raised with the new state on each change.
        /// </summary>
        public StateEvent StateChanged {
            get { return stateChanged; }
        }

        #endregion

        #region Unity Messages

        private void Update () {
            var hit = Cast();
            // Compared as references, so a target destroyed under the gaze still counts as a
            // change and the state drops back to None.
            if ( (object)hit != (object)Target ) {
                ChangeTarget( hit );
            } else if ( Target != null ) {
                // The gaze is real time, so the dwell runs at the same pace when the game slows.
                if ( state == State.Over ) {
                    dwellTimer += UnityEngine.Time.unscaledDeltaTime;
                } else if ( state == State.Triggered ) {
                    resetTimer -= UnityEngine.Time.unscaledDeltaTime;
                }
            }
            if ( Target != null ) {
                RunDwell();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The nearest collider along the main camera's forward ray, as far as the camera sees (its
        /// far clip plane, as the PhysicsRaycaster reaches), or null while the camera has no
        /// PhysicsRaycaster. While the raycaster is off, only the menus' UI (a Selectable) is
        /// still gazed, as the engine's UI raycasting goes on without it: the cast goes on past
        /// the game's colliders to the nearest Selectable.
        /// </summary>
        private GameObject Cast () {
            var view = Camera.main;
            var raycaster = view.GetComponent<PhysicsRaycaster>();
            if ( raycaster == null ) return null;
            RaycastHit hit;
            var ray = new Ray( view.transform.position, view.transform.forward );
            var reach = view.farClipPlane;
            while ( Physics.Raycast( ray, out hit, reach ) ) {
                var target = hit.collider.gameObject;
                if ( raycaster.isActiveAndEnabled || target.GetComponentInParent<Selectable>() != null ) return target;
                ray.origin = hit.point + ray.direction * 0.01f;
                reach -= hit.distance + 0.01f;
            }
            return null;
        }

        /// <summary>
        /// The old target gets the exit, the new one the enter; the dwell starts from zero.
        /// </summary>
        private void ChangeTarget ( GameObject target ) {
            var old = Target;
            Target = target;
            dwellTimer = 0f;
            if ( old != null ) {
                Send<IPointerExitHandler>( old, ( handler, data ) => handler.OnPointerExit( data ) );
            }
            if ( target != null ) {
                Send<IPointerEnterHandler>( target, ( handler, data ) => handler.OnPointerEnter( data ) );
            }
            SetState( target != null ? State.Over : State.None );
        }

        private void RunDwell () {
            var clicked = Handler<IPointerClickHandler>( Target );
            if ( clicked == null ) return;
            var autoTrigger = clicked.GetComponent<ICustomAutoTrigger>();
            if ( state == State.Triggered ) {
                if ( autoTrigger == null || resetTimer > 0f ) return;
                dwellTimer = 0f;
                SetState( State.Over );
            }
            var customDwellTime = clicked.GetComponent<ICustomDwellTime>();
            var dwellTime = customDwellTime != null ? customDwellTime.CustomDwellTime : defaultDwellTime;
            if ( dwellTimer < dwellTime ) return;

            SetState( State.Triggered );
            resetTimer = autoTrigger != null ? autoTrigger.ResetDelay : 0f;
            Send<IPointerClickHandler>( Target, ( handler, data ) => handler.OnPointerClick( data ) );
            dwellComplete.Invoke();
        }

        private void SetState ( State value ) {
            if ( state == value ) return;
            state = value;
            stateChanged.Invoke( value );
        }

        /// <summary>
        /// The gazed object, or its nearest parent, that has a component handling the event.
        /// </summary>
        private static GameObject Handler<T> ( GameObject target ) where T : class {
            for ( var t = target.transform ; t != null ; t = t.parent ) {
                if ( t.GetComponent<T>() != null ) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Sends the event to each enabled component that handles it on the gazed object, or on
        /// its nearest parent that has one, with the gazed object as the current raycast's object.
        /// </summary>
        private static void Send<T> ( GameObject target, Action<T, PointerEventData> call ) where T : class {
            var handler = Handler<T>( target );
            if ( handler == null ) return;
            var data = new PointerEventData( EventSystem.current );
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
            var components = handler.GetComponents<Component>();
            for ( var i = 0 ; i < components.Length ; i++ ) {
                var component = components[i] as T;
                if ( component == null ) continue;
                var behaviour = components[i] as Behaviour;
                if ( behaviour != null && !behaviour.isActiveAndEnabled ) continue;
                call( component, data );
            }
        }

        #endregion
    }
}
