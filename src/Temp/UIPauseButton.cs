/*
 * Animates a gaze button. Pointer enter fires onPointerEnterAction and starts a coroutine that
 * eases the object's local position and scale toward their highlighted values over customDwellTime
 * seconds. Pointer exit fires onPointerExitAction and runs the reverse. Both coroutines share
 * dwellTimer, so a reversal resumes from the current progress, and starting one stops the other.
 * Start records the resting pose and subscribes OnDwell to the game reticle's DwellComplete;
 * clicks fire onClickAction.
 */
using System.Collections;
using LannoLor.Application.Game;
using LannoLor.Application.Input.ReticleSystem;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Temp
{
  public class UIPauseButton : MonoBehaviour, ISelectHandler, IPointerEnterHandler, IPointerClickHandler, ICustomDwellTime, IPointerExitHandler
  {
    public float customDwellTime;

    public SpriteRenderer imageComp;

    private SpriteRenderer imageCompRenderer;

    public bool useImage;

    public GameManager gameManager;

    public Vector3 highlightOffset;
    public float highlightSpeedMult = 1.0f;
    public Vector3 highlightScaleMult = Vector3.one;
    public Vector2 highlightTexTiling = new Vector2(0.8f, 0.8f);
    public Vector2 highlightTexOffset = new Vector2(0.1f, 0.1f);
    public Color highlightColor = new Color(1f, 1f, 1f, 1f);

    private Vector3 originalPosition;
    private Vector3 originalScale;
    private Quaternion originalRotation;

    private Coroutine currentDwellProcess;
    private Coroutine currentDecayProcess;
    private float dwellTimer;

    private Material buttonMaterial;
    private Vector2 originalTexTiling;
    private Vector2 originalTexOffset;
    private Color originalColor;

    public UIBodySpaceMenuController bodySpaceMenuController;

    [SerializeField]
    [UsedImplicitly]
    private UnityEvent onClickAction = new UnityEvent();

    [SerializeField]
    [UsedImplicitly]
    private UnityEvent onPointerEnterAction = new UnityEvent();

    [SerializeField]
    [UsedImplicitly]
    private UnityEvent onPointerExitAction = new UnityEvent();

    private void Start()
    {
      gameManager.Reticle.DwellComplete.AddListener(OnDwell);
      // Recorded here, so the resting pose is the one at Start; the highlight offset and scale
      // factors apply relative to it.
      originalPosition = transform.localPosition;
      originalScale = transform.localScale;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      if (useImage && imageComp != null)
      {

      }

      onClickAction.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
      if (useImage && imageComp != null)
      {

      }

      onPointerEnterAction.Invoke();
      StartDwell();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
      if (useImage && imageComp != null)
      {

      }

      onPointerExitAction.Invoke();
      StartDecay();
    }

    public void OnSelect(BaseEventData eventData)
    {
      if (useImage && imageComp != null)
      {

      }
    }

    public void OnDwell()
    {
      if (useImage && imageComp != null)
      {
      }
    }

    /// <summary>
    /// The reticle reads this value, and the same number sets the highlight's duration below.
    /// </summary>
    float ICustomDwellTime.CustomDwellTime
    {
      get { return this.customDwellTime; }
    }

    void StartDwell()
    {
      // Only one coroutine may move the transform and dwellTimer at a time, so the decay is
      // stopped first.
      if (currentDecayProcess != null)
      {
        StopCoroutine(currentDecayProcess);
        currentDecayProcess = null;
      }

      currentDwellProcess = StartCoroutine(ProcessDwell(customDwellTime));
    }

    IEnumerator ProcessDwell(float dwellTime)
    {
      while (dwellTimer < 1)
      {
        // Progress grows by deltaTime / dwellTime: with dwellTime 2 at 60 frames per second that
        // is 1/120 per frame, full after 2 seconds. A dwellTime of 0 yields float infinity, which
        // the clamp turns into full progress at once.
        dwellTimer += 1 / dwellTime * Time.deltaTime;
        dwellTimer = Mathf.Clamp01(dwellTimer);

        // A highlightSpeedMult of 2 finishes the highlight at progress 0.5, i.e. after half the
        // dwell time; SmoothStep eases both ends.
        float highlightTimer = Mathf.SmoothStep(0.0f, 1.0f, Mathf.Clamp01(dwellTimer * highlightSpeedMult));
        transform.localPosition = Vector3.Lerp(originalPosition, originalPosition + highlightOffset, highlightTimer);
        transform.localScale = Vector3.Lerp(originalScale, Vector3.Scale(originalScale, highlightScaleMult), highlightTimer);

        yield return null;
      }

      currentDwellProcess = null;
    }

    void StartDecay()
    {
      if (currentDwellProcess != null)
      {
        StopCoroutine(currentDwellProcess);
        currentDwellProcess = null;
      }

      currentDecayProcess = StartCoroutine(ProcessDecay(customDwellTime));
    }

    IEnumerator ProcessDecay(float dwellTime)
    {
      while (dwellTimer > 0)
      {
        // Same rate as the dwell, in reverse, from wherever progress stands.
        dwellTimer -= 1 / dwellTime * Time.deltaTime;
        dwellTimer = Mathf.Clamp01(dwellTimer);

        float highlightTimer = Mathf.SmoothStep(0.0f, 1.0f, Mathf.Clamp01(dwellTimer * highlightSpeedMult));
        transform.localPosition = Vector3.Lerp(originalPosition, originalPosition + highlightOffset, highlightTimer);
        transform.localScale = Vector3.Lerp(originalScale, Vector3.Scale(originalScale, highlightScaleMult), highlightTimer);

        yield return null;
      }

      currentDecayProcess = null;
    }

    /// <summary>
    /// Snaps back to the pose recorded in Start and zeroes the progress.
    /// </summary>
    public void reset()
    {
      transform.localPosition = originalPosition;
      transform.localScale = originalScale;

      dwellTimer = 0;
    }
  }
}
