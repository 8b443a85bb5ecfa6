using System;
using System.Collections;
using UnityEngine;

namespace LannoLor.Common {

    /// <summary>
    /// A class that provides an easy way to fade in and out of a coloured texture.
    /// Respects VR rendering, and can be placed on an object with a CenterEyeAnchor as a child for easy fading.
    /// </summary>
    public class FullScreenFader : MonoBehaviour {

        #region Editor Fields

        public Material fadeMaterial = null;
        public Color fadeColor = Color.black;
        public float fadeDuration = 1f;
        [SerializeField] private bool fadeInOnAwake = false;
        [SerializeField] private bool startFaded = false;

        #endregion

        #region Private Fields

        private bool fading = false;
        private Action onFadeComplete;
        #endregion

        #region Properties

        public bool Fading {
            get { return fading; }
        }

        #endregion

        #region Unity Messages
        private void Awake () {
            if ( fadeInOnAwake ) {
                FadeIn();
            } else if ( startFaded ) {
                // Starting faded only raises alpha and sets the flag, so the screen stays covered
                // until FadeIn runs; no coroutine is started here.
                fadeColor.a = 1; 
                fading = true;
            }
        }

        /// <summary>
        /// Runs after this camera renders, so the quad is drawn over the finished frame; it needs a
        /// Camera on this object to be called.
        /// </summary>
        private void OnPostRender () {
            if ( !fading ) return;

            GL.PushMatrix();
            fadeMaterial.SetPass( 0 );
            GL.LoadOrtho();

            // LoadOrtho maps the screen to 0..1, so corners at 10 overshoot it and the quad covers
            // the whole view at any aspect.
            GL.Begin( GL.QUADS );
            GL.Color( fadeColor );
            GL.Vertex3( 0, 0, -1 );
            GL.Vertex3( 0, 10, -1 );
            GL.Vertex3( 10, 10, -1 );
            GL.Vertex3( 10, 0, -1 );

            GL.End();
            GL.PopMatrix();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// A second fade started while one runs replaces the pending callback and both coroutines
        /// write alpha until each ends.
        /// </summary>
        public void FadeIn ( Action onComplete = null ) {
            onFadeComplete = onComplete;
            StartCoroutine( FadeRoutine( false ) );
        }

        public void FadeOut ( Action onComplete = null ) {
            onFadeComplete = onComplete;
            StartCoroutine( FadeRoutine( true ) );
        }

        #endregion

        #region Private Methods

        private IEnumerator FadeRoutine ( bool fadeOut ) {
            fading = true;
            var t = 0f;
            var finalVal = fadeOut ? 1f : 0f;
            while ( t < fadeDuration ) {
                // Alpha runs from 1-final to final; e.g. fading out over 1s, at t=0.25 alpha is
                // 0.25.
                fadeColor.a = Mathf.Lerp( 1f - finalVal, finalVal, t / fadeDuration );
                t += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // The loop can stop short of the end value, so it is set exactly here.
            fadeColor.a = finalVal;
            // After a fade out the flag stays set so the full-colour quad keeps drawing until a
            // fade in clears it.
            if ( !fadeOut ) {
                fading = false;
            }
            // The callback is cleared before running so it never fires twice, and a fade it
            // starts keeps its own callback.
            if ( onFadeComplete != null ) {
                var onComplete = onFadeComplete;
                onFadeComplete = null;
                onComplete.Invoke();
            }
        }

        #endregion
    }
}
