/*
 * Animates a pointer-driven world-space button. Pointer enter starts a dwell coroutine and pointer
 * exit starts a decay coroutine. Both move one shared dwellTimer between 0 and 1, and from it set
 * the button's position, scale, rotation, content scale, background fill and border highlight.
 * Only one of the two runs at a time, and each continues from wherever the other left dwellTimer.
 * LateUpdate repaints the border every frame, blending a time-based pulse toward the highlight
 * color. While a flash coroutine blinks the background fill, pointer events are ignored; show and
 * hide reset all state and toggle the three images.
 */
using System.Collections;
using LannoLor.Application.Input.ReticleSystem;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelraRex.UI
{
    public class UIBatComputerButton : MonoBehaviour, ICustomDwellTime,
                                       IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler
    {
        /// <summary>
        /// Awake uses this to choose show or hide, so the images start visible or hidden.
        /// </summary>
        public bool showButtonOnSceneStart;

        /// <summary>
        /// The offset, scale multiplier and camera-facing rotation form the pose reached at full
        /// highlight.
        /// </summary>
        public Vector3 highlightOffset;
        public Vector3 highlightScaleMult = Vector3.one;
        /// <summary>
        /// Scales dwellTimer before the highlight curve; for example, 2 makes the pose complete
        /// when dwellTimer is only 0.5.
        /// </summary>
        public float highlightSpeedMult = 1f;

        public bool orientTowardsCameraHalfwayPoint = true;

        /// <summary>
        /// Seconds for dwellTimer to go from 0 to 1, or from 1 to 0. With zero, the per-frame step
        /// becomes infinite and the clamp finishes in one frame.
        /// </summary>
        public float customDwellTime;

        public Image border;
        public Image background;
        public Image content;

        [SerializeField] [UsedImplicitly] private UnityEvent onClickAction = new UnityEvent();
        [SerializeField] [UsedImplicitly] private UnityEvent onPointerEnterAction = new UnityEvent();
        [SerializeField] [UsedImplicitly] private UnityEvent onPointerExitAction = new UnityEvent();

        private Vector3 originalPosition;
        private Vector3 originalScale;
        private Quaternion originalRotation;

        /// <summary>
        /// StartDwell and StartDecay each stop the other first, so at most one of these two handles
        /// is non-null; each is cleared when its coroutine ends on its own.
        /// </summary>
        private Coroutine currentDwellProcess;
        private Coroutine currentDecayProcess;
        private Coroutine currentFlashProcess;

        /// <summary>
        /// Shared progress in 0..1, read and written by both dwell and decay.
        /// </summary>
        private float dwellTimer;
        /// <summary>
        /// Content scale factor reached at full dwell; it follows the squared curve, not the
        /// highlight curve.
        /// </summary>
        public float highlightContentScaleMult;

        private Vector3 originalContentScale;

        /// <summary>
        /// Blend factor from the pulsing border color toward highlightColor, copied from the
        /// highlight curve each frame.
        /// </summary>
        private float highlightLerp;

        private Color originalColor;
        public Color highlightColor = new Color(1f, 1f, 1f, 1f);

        public Color pulseColor = new Color(1f, 1f, 1f, 1f);
        public float pulseSpeed;
        public float pulseOffset;
        /// <summary>
        /// Length of one pulse cycle, in the same units as Time.time * pulseSpeed.
        /// </summary>
        public float pulseInterval;


        private void Awake()
        {
            // These are captured before show or hide runs below, because resetValues restores
            // them.
            originalPosition = transform.localPosition;
            originalScale = transform.localScale;
            originalRotation = transform.rotation;

            if (border != null)
            {
                originalColor = border.color;
            }

            if (background != null)
            {
                background.fillAmount = 0f;
            }

            if (content != null)
            {
                // Content gets the scale animation while border and background only change color
                // and fill, so only its scale is remembered.
                originalContentScale = content.transform.localScale;
            }

            if (showButtonOnSceneStart)
                show();
            else
                hide();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks are dropped while a flash runs.
            if (currentFlashProcess == null)
                onClickAction.Invoke();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (currentFlashProcess == null)
            {
                StartDwell();
                onPointerEnterAction.Invoke();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (currentFlashProcess == null)
            {
                StartDecay();
                onPointerExitAction.Invoke();
            }
        }

        private void LateUpdate()
        {
            if (border == null)
                return;

            // Repeat ramps from 0 to pulseInterval, and 1 minus it clamps to a brief fade. For
            // example, with speed 1, offset 0 and interval 3: t=0 gives full pulseColor, t=0.5
            // gives half, and from t=1 to t=3 the color stays original.
            var wholeColorOverTime = Color.Lerp(originalColor, pulseColor, Mathf.Clamp01(1f -
            Mathf.Repeat(Time.time * pulseSpeed + pulseOffset, pulseInterval)));
            // Because this runs every frame, it overwrites any border color set elsewhere,
            // including the one written by resetValues.
            border.color = Color.Lerp(wholeColorOverTime, highlightColor, highlightLerp);

        }

        /// <summary>
        /// The same customDwellTime that sets the dwell and decay duration is exposed through
        /// ICustomDwellTime.
        /// </summary>
        float ICustomDwellTime.CustomDwellTime => customDwellTime;

        private void StartDwell()
        {
            // Stopping the decay leaves dwellTimer where it was, so the dwell resumes from the
            // current progress, not from zero.
            if (currentDecayProcess != null)
            {
                StopCoroutine(currentDecayProcess);
                currentDecayProcess = null;
            }

            // An earlier dwell still running (its exit was ignored) is replaced, not doubled.
            if (currentDwellProcess != null)
                StopCoroutine(currentDwellProcess);

            currentDwellProcess = StartCoroutine(ProcessDwell(customDwellTime));
        }

        private IEnumerator ProcessDwell(float dwellTime)
        {
            while (dwellTimer < 1f)
            {
                // The rate is 1/dwellTime per second; with dwellTime 2, dwellTimer climbs 0.5 per
                // second and reaches 1 after 2 seconds from rest.
                dwellTimer += 1f / dwellTime * Time.deltaTime;
                dwellTimer = Mathf.Clamp01(dwellTimer);

                // Squared smoothstep, used for fill and content scale, lags the highlight: at
                // dwellTimer 0.5 it gives 0.25.
                var smoothDwellTimer = Mathf.SmoothStep(0, 1f, dwellTimer);
                var smoothDwellTimerPowerTwo = smoothDwellTimer * smoothDwellTimer;

                var highlightTimer = Mathf.SmoothStep(0, 1f, Mathf.Clamp01(dwellTimer * highlightSpeedMult));

                // set the location of the button
                transform.localPosition = Vector3.Lerp(originalPosition,
                    originalPosition + highlightOffset, highlightTimer);

                // set the scale of the button
                transform.localScale = Vector3.Lerp(originalScale,
                    Vector3.Scale(originalScale, highlightScaleMult), highlightTimer);

                // set the orientation of the button; halfway point between the button and the camera
                if (orientTowardsCameraHalfwayPoint)
                {
                    // The target point lies along the camera's forward axis at half the
                    // button-to-camera distance, and the button turns toward it. This needs a
                    // camera tagged as main.
                    transform.rotation = Quaternion.Lerp(originalRotation,
                        Quaternion.LookRotation((Camera.main.transform.position +
                         Camera.main.transform.forward
                         * (Vector3.Magnitude(transform.position - Camera.main.transform.position)
                         * 0.5f)) - transform.position, Vector3.up),
                    highlightTimer);
                }

                // set the scale of the button content
                content.transform.localScale =
                    Vector3.Lerp(originalContentScale, originalContentScale * highlightContentScaleMult,
                        smoothDwellTimerPowerTwo);

                // updated the lerp value for the highlight color
                highlightLerp = highlightTimer;

                if (background != null)
                    background.fillAmount = smoothDwellTimerPowerTwo;
                yield return null;
            }

            // Only a natural finish clears the handle here; StartDecay clears it itself when it
            // stops the dwell.
            currentDwellProcess = null;
        }

        private void StartDecay()
        {
            if (currentDwellProcess != null)
            {
                StopCoroutine(currentDwellProcess);
                currentDwellProcess = null;
            }

            // Likewise an earlier decay still running (its enter was ignored) is replaced.
            if (currentDecayProcess != null)
                StopCoroutine(currentDecayProcess);

            currentDecayProcess = StartCoroutine(ProcessDecay(customDwellTime));
        }

        private IEnumerator ProcessDecay(float dwellTime)
        {
            while (dwellTimer > 0f)
            {
                // Decay runs at the same rate as dwell, so unwinding a full dwell also takes
                // customDwellTime seconds.
                dwellTimer -= 1f / dwellTime * Time.deltaTime;
                dwellTimer = Mathf.Clamp01(dwellTimer);

                var smoothDwellTimer = Mathf.SmoothStep(0, 1f, dwellTimer);
                var smoothDwellTimerPowerTwo = smoothDwellTimer * smoothDwellTimer;

                var highlightTimer = Mathf.SmoothStep(0, 1f, Mathf.Clamp01(dwellTimer * highlightSpeedMult));

                // set the location of the button
                transform.localPosition = Vector3.Lerp(originalPosition,
                    originalPosition + highlightOffset, highlightTimer);

                // set the scale of the button
                transform.localScale = Vector3.Lerp(originalScale,
                    Vector3.Scale(originalScale, highlightScaleMult), highlightTimer);

                // set the orientation of the button; halfway point between the button and the camera
                if (orientTowardsCameraHalfwayPoint)
                {
                    transform.rotation = Quaternion.Lerp(originalRotation,
                        Quaternion.LookRotation((Camera.main.transform.position +
                         Camera.main.transform.forward
                         * (Vector3.Magnitude(transform.position - Camera.main.transform.position)
                         * 0.5f)) - transform.position, Vector3.up),
                    highlightTimer);
                }

                // set the scale of the button content
                content.transform.localScale =
                    Vector3.Lerp(originalContentScale, originalContentScale * highlightContentScaleMult,
                        smoothDwellTimerPowerTwo);

                // updated the lerp value for the highlight color
                highlightLerp = highlightTimer;

                if (background != null)
                    background.fillAmount = smoothDwellTimerPowerTwo;
                yield return null;
            }

            currentDecayProcess = null;
        }

        /// <summary>
        /// Puts every animated value back to its Awake state and zeroes dwellTimer. Running dwell
        /// or decay coroutines are not stopped here and keep writing the same fields.
        /// </summary>
        public void resetValues()
        {
            dwellTimer = 0f;

            if (background != null)
                background.fillAmount = 0f;

            highlightLerp = 0f;
            if (border != null)
                border.color = originalColor;

            if (content != null)
                content.transform.localScale = originalContentScale;

            transform.localPosition = originalPosition;
            transform.localScale = originalScale;

            if (orientTowardsCameraHalfwayPoint)
                transform.rotation = originalRotation;
        }

        /// <summary>
        /// The button's own GameObject stays active, so its coroutines and LateUpdate keep running;
        /// only the three images are turned on.
        /// </summary>
        public void show()
        {
            resetValues();

            if (border != null)
                border.gameObject.SetActive(true);

            if (content != null)
                content.gameObject.SetActive(true);

            if (background != null)
                background.gameObject.SetActive(true);
        }

        public void StartFlash(float flashTime, float frequency, bool showOrHide)
        {
            // A flash request is ignored while another flash runs.
            if (currentFlashProcess == null)
            {
                currentFlashProcess = StartCoroutine(ProcessFlash(flashTime, frequency, showOrHide));
            }
        }

        private IEnumerator ProcessFlash(float duration, float frequency,
                                         bool                  showOrHide)
        {
            // The background's raycast target is switched off for the flash so it stops receiving
            // pointer events, then restored at the end only if it was on before.
            var wasActive = background.raycastTarget;
            var flashOnOffTimer = 0f;
            background.fillAmount = 0f;
            if (wasActive)
                background.raycastTarget = false;

            // When showOrHide is true the images appear first and stay visible; when false they
            // blink and are hidden at the end.
            if (showOrHide)
                show();

            while (duration > 0f)
            {
                duration -= 1f * Time.deltaTime;
                // The fill flips roughly frequency times per second; for example, frequency 4
                // flips it about every 0.25 s, a full on-off blink about every 0.5 s.
                flashOnOffTimer += 1f * Time.deltaTime * frequency;

                if (flashOnOffTimer > 1f)
                {
                    // The timer resets to 0 instead of subtracting 1, so each flip's overshoot is
                    // dropped.
                    flashOnOffTimer = 0f;
                    if (background != null)
                        background.fillAmount = background.fillAmount < 1f ? 1 : 0;
                }


                yield return null;
            }

            if (background != null)
                background.fillAmount = 0f;

            if (!showOrHide)
                hide();

            if (wasActive)
                background.raycastTarget = true;
            currentFlashProcess = null;
        }

        public void hide()
        {
            resetValues();

            if (border != null)
                border.gameObject.SetActive(false);

            if (content != null)
                content.gameObject.SetActive(false);

            if (background != null)
                background.gameObject.SetActive(false);
        }
    }
}
