// Stand-in for Chronos (time control asset): an object's view of time through its clock.
using System.Collections;
using UnityEngine;

namespace Chronos {

    /// <summary>
    /// Follows the LocalClock on its object if there is one, else the global clock named by
    /// globalClockKey; with neither it runs at scale 1.
    /// </summary>
    public class Timeline : MonoBehaviour {

        #region Editor Fields

        public string globalClockKey;

        #endregion

        #region Fields

        private GlobalClock globalClock;
        private float timelineTime;
        private float bodyScale = 1f;

        #endregion

        #region Properties

        /// <summary>
        /// The effective scale of the followed clock (the engine's Time.timeScale not included).
        /// </summary>
        public float timeScale {
            get {
                var clock = Followed();
                return clock == null ? 1f : clock.timeScale;
            }
        }

        /// <summary>
        /// The engine's delta time (Time.timeScale included) times timeScale.
        /// </summary>
        public float deltaTime {
            get { return UnityEngine.Time.deltaTime * timeScale; }
        }

        public float fixedDeltaTime {
            get { return UnityEngine.Time.fixedDeltaTime * timeScale; }
        }

        /// <summary>
        /// The sum of this timeline's delta times since it started.
        /// </summary>
        public float time {
            get { return timelineTime; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A coroutine on this timeline that ends once seconds of timeline time have passed, adding
        /// deltaTime each frame, so it follows scale changes, holds while the scale is 0 and lasts at
        /// least one frame.
        /// </summary>
        public Coroutine WaitForSeconds ( float seconds ) {
            return StartCoroutine( Wait( seconds ) );
        }

        #endregion

        #region Unity Messages

        /// <summary>
        /// Before the physics step, the rigidbody and the nav-mesh agent on this object follow the scale: the body's
        /// velocity is rescaled when the scale changes and it holds still at 0, moving on as before on resume; the
        /// agent steps at the scale's pace.
        /// </summary>
        private void FixedUpdate () {
            var scale = timeScale;
            var agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
            if ( agent != null ) agent.timeScale = scale;
            var body = GetComponent<Rigidbody>();
            if ( body == null ) return;
            body.timeScale = scale;
            if ( scale == 0f || scale == bodyScale ) return;
            body.velocity *= scale / bodyScale;
            bodyScale = scale;
        }

        private void Update () {
            timelineTime += deltaTime;
        }

        #endregion

        #region Helpers

        private IEnumerator Wait ( float seconds ) {
            var waited = 0f;
            do {
                yield return null;
                waited += deltaTime;
            } while ( waited < seconds - 1e-5f );
        }

        private Clock Followed () {
            var local = GetComponent<LocalClock>();
            if ( local != null ) return local;
            return GlobalClock.Resolve( ref globalClock, globalClockKey );
        }

        #endregion
    }
}
