/*
 * Scrolls one texture on one of the renderer's materials by animationRate per unit of Chronos
 * timeline time. A single coroutine does the work, created by StartScrolling either in Start when
 * autoRun is set or when called directly. StopScrolling ends it and can zero the accumulated
 * offset, so the next start scrolls from the origin.
 */
using UnityEngine;

namespace Flash.VFX
{
    public class AnimateMaterial : MonoBehaviour
    {
        [SerializeField]
        private Vector2 animationRate = Vector2.zero;
        [SerializeField]
        private int materialIndex = 0;
        [SerializeField]
        private string textureName = "_MainTex";
        [SerializeField]
        private bool autoRun = false;

        private Vector2 offset = Vector2.zero;

        private Chronos.Timeline timelineComponent;
        private Renderer rendererComponent;
        private Material activeMaterial;
        private Coroutine currentScrollingProcess;
        private readonly WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();

        private void Start()
        {
            if (autoRun)
            {
                StartScrolling();
            }
        }

        /// <summary>
        /// Start animation
        /// </summary>
        public void StartScrolling()
        {
            // Returns while a scroll is running, so repeated calls never stack coroutines.
            if (currentScrollingProcess != null)
            {
                return;
            }

            rendererComponent = gameObject.GetComponent<Renderer>();
            if (rendererComponent == null)
            {
                Debug.LogError("AnimateMaterial : Missing Renderer Component");
                return;
            }

            currentScrollingProcess = StartCoroutine(ScrollingProcess());
        }

        /// <summary>
        /// Stop animation
        /// </summary>
        /// <param name="reset">Does the animation reset.</param>
        public void StopScrolling(bool reset)
        {
            if (currentScrollingProcess == null)
            {
                return;
            }

            StopCoroutine(currentScrollingProcess);
            currentScrollingProcess = null;

            if (reset)
            {
                // Only the stored offset is cleared; the material keeps its last offset until
                // scrolling restarts and writes a new one.
                offset = Vector2.zero;
            }
        }

        /// <summary>
        /// Animation Process
        /// </summary>
        private System.Collections.IEnumerator ScrollingProcess()
        {
            if (timelineComponent == null)
            {
                timelineComponent = GetComponent<Chronos.Timeline>();
            }

            // Renderer.materials returns this renderer's own material instances, so the scroll
            // does not change other objects that share the material; materialIndex must lie within
            // that array.
            activeMaterial = rendererComponent.materials[materialIndex];
            while (true)
            {
                // Example: a rate of (0.5, 0) at 0.02 per frame adds 0.01 to U on each frame.
                offset += animationRate * timelineComponent.deltaTime;

                activeMaterial.SetTextureOffset(textureName, offset);

                yield return endOfFrame;
            }
        }

        private void OnDestroy()
        {
            StopScrolling(true);
        }
    }
}
