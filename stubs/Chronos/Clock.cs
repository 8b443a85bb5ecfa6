// Stand-in for Chronos (time control asset): the base of the global and local clocks.
using UnityEngine;

namespace Chronos {

    /// <summary>
    /// A clock with its own time scale, multiplied by its parent's. Eases its own scale on unscaled time.
    /// </summary>
    public abstract class Clock : MonoBehaviour {

        #region Fields

        private float scale = 1f;
        private float clockTime;

        private bool lerping;
        private float lerpFrom;
        private float lerpTo;
        private float lerpDuration;
        private float lerpElapsed;
        private bool lerpSteady;

        #endregion

        #region Properties

        /// <summary>
        /// This clock's own factor. A set takes effect at once and ends a running LerpTimeScale.
        /// </summary>
        public float localTimeScale {
            get { return scale; }
            set {
                lerping = false;
                scale = value;
            }
        }

        /// <summary>
        /// The effective scale: the local scale times the parent's effective scale.
        /// </summary>
        public float timeScale {
            get {
                var p = parent;
                return p == null ? scale : scale * p.timeScale;
            }
        }

        /// <summary>
        /// The clock's accumulated time: the sum of the engine's delta times times this clock's scale.
        /// </summary>
        public float time {
            get { return clockTime; }
        }

        /// <summary>
        /// The clock this one's scale is multiplied by, or null.
        /// </summary>
        public abstract Clock parent { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Eases localTimeScale from its current value to timeScale over duration unscaled seconds and
        /// ends exactly on it; a new call replaces a running one. Steady eases linearly, otherwise smoothly.
        /// </summary>
        public void LerpTimeScale ( float timeScale, float duration, bool steady = false ) {
            if ( duration <= 0f ) {
                localTimeScale = timeScale;
                return;
            }
            lerping = true;
            lerpFrom = scale;
            lerpTo = timeScale;
            lerpDuration = duration;
            lerpElapsed = 0f;
            lerpSteady = steady;
        }

        #endregion

        #region Unity Messages

        protected void Update () {
            clockTime += UnityEngine.Time.deltaTime * timeScale;

            if ( !lerping ) return;
            lerpElapsed += UnityEngine.Time.unscaledDeltaTime;
            if ( lerpElapsed >= lerpDuration ) {
                scale = lerpTo;
                lerping = false;
                return;
            }
            var t = lerpElapsed / lerpDuration;
            scale = Mathf.Lerp( lerpFrom, lerpTo, lerpSteady ? t : Mathf.SmoothStep( 0f, 1f, t ) );
        }

        #endregion
    }
}
