/*
 * A boss weak spot that shows its state through emission colour. ToggleEnableHits fades the
 * emission between dark and bright red over one timeline second. A hit plays the bleed effect,
 * hides the renderer and turns off DashTarget and the collider, so the spot cannot be hit again.
 * It also shrinks the node through a blend shape when one is set and schedules Killed for two
 * seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Chronos;

namespace Elralia.Boss
{
    public class BossHitWeak : HittableBase
    {
        [SerializeField]
        private Timeline timeline;

        public ParticleSystem bleedFX;
        /// <summary>
        /// A negative value skips the blend-shape shrink on hit.
        /// </summary>
        public int blendshapeIdx = -1;
        public SkinnedMeshRenderer nodeMesh;

        /// <summary>
        /// Inactive glow is a tenth of the active red.
        /// </summary>
        Color deactiveColor = new Color(0.1f, 0, 0);
        Color activeColor = new Color(1f, 0, 0);



        Material thisMaterial;

        public override void Awake()
        {
            base.Awake();

            // Renderer.material returns this renderer's own material instance, so colour changes
            // affect only this spot.
            thisMaterial = gameObject.GetComponent<Renderer>().material;

            overrideKilled = true;

            thisMaterial.SetColor("_EmissionColor", deactiveColor);
        }

        public override void Hit()
        {
            base.Hit();

            // Spawn in particle effect
            if (bleedFX != null)
            {
                bleedFX.Play();
            }

            // Invoke runs on Unity's scaled time, not the Chronos timeline, so the two-second
            // delay ignores timeline pauses.
            Invoke("Killed", 2f);

            if (blendshapeIdx >= 0)
            {
                StartCoroutine(ShrinkNode());
            }
            GetComponent<Renderer>().enabled = false;
            // Requires a DashTarget on the same object.
            GetComponent<DashTarget>().enabled = false;
            GetComponent<Collider>().enabled = false;
        }

        public override void ToggleEnableHits(bool enabled)
        {
            base.ToggleEnableHits(enabled);

            // StartCoroutine cannot run on an inactive object, so an inactive spot changes
            // hittability but keeps its current colour.
            if (enabled && isActiveAndEnabled)
            {
                StartCoroutine(ColorLerp(deactiveColor, activeColor, 1f));
            }
            else if (isActiveAndEnabled)
            {
                StartCoroutine(ColorLerp(activeColor, deactiveColor, 1f));
            }
        }

        IEnumerator ColorLerp(Color fromClr, Color toClr, float timer)
        {
            thisMaterial.EnableKeyword("_EMISSION");
            thisMaterial.globalIlluminationFlags = MaterialGlobalIlluminationFlags.RealtimeEmissive;
            float elapsed = 0;
            // Color.Lerp clamps its factor, so the final step lands on toClr. The loop stalls
            // while the timeline is paused.
            while (elapsed <= timer)
            {
                Color c = Color.Lerp(fromClr, toClr, elapsed / timer);
                thisMaterial.SetColor("_EmissionColor", c);
                elapsed += timeline.deltaTime;

                yield return null;
            }
        }

        IEnumerator ShrinkNode()
        {
            float t = 0;
            float dur = .5f;
            while (t < dur)
            {
                // Weight rises linearly, e.g. 50 at t = 0.25. The loop stops before t reaches 0.5,
                // so the weight is set to exactly 100 afterwards.
                nodeMesh.SetBlendShapeWeight(blendshapeIdx, Mathf.Lerp(0, 100, t / dur));
                yield return new WaitForEndOfFrame();
                t += timeline.deltaTime;
            }

            nodeMesh.SetBlendShapeWeight(blendshapeIdx, 100);
        }
    }
}
