/*
 * Draws a jittering lightning bolt with a LineRenderer from this object to a target for
 * lightningTime seconds of timeline time. Both StrikeTarget overloads call ActivateLightning, and
 * the second one replaces the target first. ActivateLightning restarts a single coroutine that
 * rebuilds the line every frame and empties it when the timer runs out.
 */
using System.Collections;
using UnityEngine;

namespace Flash.VFX
{
    public class LightningStrike : MonoBehaviour
    {
        [SerializeField] Transform target = null;
        [SerializeField] LineRenderer lineRenderer = null;

        [SerializeField] float arcVariation = 0.5f;
        [SerializeField] float lightningTime = 1.0f;
        [SerializeField] float pointDistance = 1.0f;

        Chronos.Timeline timelineComponent;

        float currentLightningTimer;
        Coroutine currentLightningProcess;

        readonly WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();

        public void StrikeTarget()
        {
            ActivateLightning();
        }

        public void StrikeTarget(Transform inboundTarget)
        {
            target = inboundTarget;
            ActivateLightning();
        }

        private void Start()
        {
            if (lineRenderer == null)
            {
                lineRenderer = gameObject.GetComponent<LineRenderer>();
            }
        }

        private void ActivateLightning()
        {
            // Restarting instead of stacking keeps one coroutine writing the line, and each new
            // strike resets the timer to the full lightningTime.
            if (!(currentLightningProcess is null))
            {
                StopCoroutine(currentLightningProcess);
                currentLightningProcess = null;
            }
            currentLightningProcess = StartCoroutine(LightningProcess());
        }

        private IEnumerator LightningProcess()
        {
            if (timelineComponent == null)
            {
                // The timeline is taken from this same object, not a parent, on the first strike,
                // and later strikes reuse it.
                timelineComponent = GetComponent<Chronos.Timeline>();
            }
            currentLightningTimer = lightningTime;
            while (currentLightningTimer > 0)
            {
                float totalDistance = Vector3.Distance(target.position, transform.position);
                // There is about one point per pointDistance, with never fewer than the two
                // endpoints. A distance of 7.4 with pointDistance 1 gives 7 points, 5 of them
                // jittered.
                int pointCount = Mathf.Max(2, Mathf.RoundToInt(totalDistance / pointDistance));
                lineRenderer.positionCount = pointCount;
                lineRenderer.SetPosition(0, transform.position);
                lineRenderer.SetPosition(pointCount - 1, target.position);

                for (int i = 1; i < pointCount - 1; i++)
                {
                    // Each inner point sits at an even step along the straight line and is pushed
                    // up to arcVariation in a random direction. The push is rolled again every
                    // frame, so the bolt flickers.
                    Vector3 pointPosition =
                        Vector3.Lerp(transform.position, target.position, (float)i / (float)(pointCount - 1)) +
                        Random.onUnitSphere * arcVariation;
                    lineRenderer.SetPosition(i, pointPosition);
                }

                currentLightningTimer -= timelineComponent.deltaTime;
                yield return endOfFrame;
            }

            currentLightningTimer = 0;
            lineRenderer.positionCount = 0;
        }
    }
}
