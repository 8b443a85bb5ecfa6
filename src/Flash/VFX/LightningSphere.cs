using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Flash.VFX
{
    /// <summary>
    /// VFX Script to randomize Line Renderers origin point based of a certain radius
    /// </summary>
    public class LightningSphere : MonoBehaviour
    {
        [SerializeField]
        private bool useWorldSpace = false;
        [SerializeField]
        private List<LineRenderer> lineRenderers = new List<LineRenderer>();

        [SerializeField]
        private float lightningVoidTolerance = 0.5f;
        [SerializeField]
        private float refreshRate = 1f;
        [SerializeField]
        private int linePoints = 3;

        [SerializeField]
        private bool startOnDelay = false;
        [SerializeField]
        private float startDelay = 2f;

        [SerializeField]
        private bool clearFOV = false;
        [SerializeField]
        private float lightningStartZOffset = 1.0f;
        [SerializeField]
        private float segmentSize = 1.0f;
        [SerializeField]
        private float lightningBoltY = -1.0f;
        [SerializeField]
        private float lightningBoltZMin = 5.0f;
        [SerializeField]
        private float lightningBoltZMax = 20.0f;

        private Chronos.Timeline timelineComponent;
        private Coroutine currentLightningProcess;
        private Vector3[] points;


        /// <summary>
        /// Set active delay time and start.
        /// </summary>
        /// <param name="delay">Running amount</param>
        public void StartLightning(float delay)
        {
            // The delay passed here overrides the serialized startDelay for this and later
            // activations.
            startDelay = delay;
            ActivateLightning();
        }

        /// <summary>
        /// Stop process and optionally reset points.
        /// </summary>
        /// <param name="resetPoints">Reset line renderer to zero position</param>
        public void StopLightning(bool resetPoints)
        {
            DeactivateLightning(resetPoints);
        }

        /// <summary>
        /// Start lightning if using delay on start.
        /// </summary>
        private void Start()
        {
            if (startOnDelay)
            {
                ActivateLightning();
            }
        }

        /// <summary>
        /// Create Lightning coroutine.
        /// </summary>
        private void ActivateLightning()
        {
            // Without renderers nothing starts. Otherwise any running process is restarted, which
            // applies the delay again.
            if (lineRenderers.Count == 0)
            {
                Debug.LogError("Missing Line Renderer's");
                return;
            }

            if (currentLightningProcess != null)
            {
                StopCoroutine(currentLightningProcess);
                currentLightningProcess = null;
            }

            currentLightningProcess = StartCoroutine(LightningSphereProcess());
        }

        /// <summary>
        /// Stop Lightning coroutine and optionally reset points.
        /// </summary>
        private void DeactivateLightning(bool reset)
        {
            if (currentLightningProcess == null)
            {
                return;
            }

            StopCoroutine(currentLightningProcess);
            currentLightningProcess = null;

            if (!reset)
            {
                return;
            }

            // A positionCount of zero hides each line. SetLineRenderers restores the count on the
            // next start.
            for (int i = 0; i < lineRenderers.Count; i++)
            {
                lineRenderers[i].positionCount = 0;
            }
        }

        /// <summary>
        /// Update process that will update line renderers on set intervals.
        /// </summary>
        private System.Collections.IEnumerator LightningSphereProcess()
        {
            if (timelineComponent == null)
            {
                timelineComponent = GetComponent<Chronos.Timeline>();
            }

            // This delay uses Unity time, while the refresh wait below uses the Timeline, so only
            // the refresh follows this object's time scale.
            if (startDelay > 0.0f)
            {
                yield return new WaitForSeconds(startDelay);
            }

            // Point counts and the shared buffer are set once, after the delay. The buffer is
            // reused for every line.
            SetLineRenderers();

            while (true)
            {
                for (int i = 0; i < lineRenderers.Count; i++)
                {
                    if (useWorldSpace)
                    {
                        RandomizeLine(lineRenderers[i]);
                    }
                    else
                    {
                        RandomizeLineLocalSpace(lineRenderers[i]);
                    }
                }

                yield return timelineComponent.WaitForSeconds(refreshRate);
            }
        }

        #region Line Renderer Settings

        /// <summary>
        /// Sets the line renderers points, space and collection.
        /// </summary>
        private void SetLineRenderers()
        {
            for (int i = 0; i < lineRenderers.Count; i++)
            {
                lineRenderers[i].positionCount = linePoints;
                lineRenderers[i].useWorldSpace = useWorldSpace;
            }

            // All renderers share one array of linePoints size. Each line's positions are copied
            // out by SetPositions before the next line overwrites the buffer.
            points = new Vector3[linePoints];
        }

        /// <summary>
        /// Rotates vector 3 points based of forwarded property. If not valid random within the zMin/zMax.
        /// </summary>
        /// <param name="lineRenderer">Renderer getting updated.</param>
        private void RandomizeLine(LineRenderer lineRenderer)
        {
            Vector3 intersectionPoint;

            if (clearFOV)
            {
                intersectionPoint = GetValidPointOnCircle();

                // Subtracting a negative z offset places the glow point lightningStartZOffset
                // further along +z than the start point.
                Vector3 glowPoint = intersectionPoint - new Vector3(0.0f, 0.0f, -lightningStartZOffset);
                for (int i = 0; i < lineRenderer.positionCount; i++)
                {
                    // i/linePoints stops short of 1, so the last point never reaches the end
                    // point. With 3 points the steps are 0, 1/3 and 2/3. Each point is then
                    // jittered by segmentSize.
                    points[i] = Vector3.Lerp(intersectionPoint, glowPoint, i / (float)linePoints) + Random.onUnitSphere * segmentSize;
                }
            }
            else
            {
                intersectionPoint = GetValidPointOnSphere();

                for (int i = 0; i < lineRenderer.positionCount; i++)
                {
                    points[i] = Vector3.Lerp(transform.position, intersectionPoint, i / (float)linePoints) + Random.onUnitSphere * segmentSize;
                }
            }

            lineRenderer.SetPositions(points);
        }

        /// <summary>
        /// Rotates vector 3 points based of forwarded property. If not valid random within the zMin/zMax.
        /// </summary>
        /// <param name="lineRenderer">Renderer getting updated.</param>
        private void RandomizeLineLocalSpace(LineRenderer lineRenderer)
        {
            Vector3 intersectionPoint;

            if (clearFOV)
            {
                // World points are converted into this transform's local space because the
                // renderers then use local coordinates.
                intersectionPoint = transform.InverseTransformPoint(GetValidPointOnCircle());

                Vector3 glowPoint = intersectionPoint - new Vector3(0.0f, 0.0f, -lightningStartZOffset);
                for (int i = 0; i < lineRenderer.positionCount; i++)
                {
                    points[i] = Vector3.Lerp(intersectionPoint, glowPoint, i / (float)linePoints) + Random.onUnitSphere * segmentSize;
                }
            }
            else
            {
                intersectionPoint = transform.InverseTransformPoint(GetValidPointOnSphere());

                for (int i = 0; i < lineRenderer.positionCount; i++)
                {
                    // This starts from this object's own origin, in the same space as the end point.
                    points[i] = Vector3.Lerp(Vector3.zero, intersectionPoint, i / (float)linePoints) + Random.onUnitSphere * segmentSize;
                }
            }

            lineRenderer.SetPositions(points);
        }

        /// <summary>
        /// Gets a valid local point based of forwarded property. If not valid random within the zMin/zMax.
        /// </summary>
        private Vector3 GetValidPointOnSphere()
        {
            Vector3 targetPoint = Random.onUnitSphere;

            // Directions within the forward cone, where the dot product exceeds the tolerance, are
            // pushed down by lightningBoltY and ahead by zMin..zMax. Other directions stay close
            // to the unit sphere, shifted by the start offset.
            if (Vector3.Dot(transform.forward, targetPoint) > lightningVoidTolerance)
            {
                // The push is along world z rather than transform.forward.
                targetPoint += new Vector3(0.0f, lightningBoltY, Random.Range(lightningBoltZMin, lightningBoltZMax));

                return transform.position + targetPoint;
            }

            return transform.position + targetPoint + new Vector3(0.0f, 0.0f, lightningStartZOffset);
        }

        /// <summary>
        /// Gets vector3 from #.inside circle.
        /// </summary>
        private Vector3 GetValidPointOnCircle()
        {
            // This is a unit circle in the xy plane, ahead by lightningStartZOffset, which keeps
            // bolts out of the centre of view. A zero vector from the random sample would
            // normalize to zero.
            Vector3 targetPoint = (Vector2)Random.insideUnitCircle.normalized;

            return transform.position + targetPoint + new Vector3(0.0f, 0.0f, lightningStartZOffset);
        }

        #endregion

        private void OnDestroy()
        {
            StopLightning(true);
        }
    }
}
