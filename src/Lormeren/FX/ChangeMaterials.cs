/*
 * Swaps a renderer's material array for a target set, either until told to reset or for a set
 * time. Awake caches the renderer, its starting materials and the Timeline on the root object;
 * ChangeForDuration adds up that timeline's delta time and restores the starting materials once
 * the sum exceeds duration.
 */
using System.Collections;
using Chronos;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Assertions;

namespace Lormeren.FX {

    public class ChangeMaterials : MonoBehaviour {

        [SerializeField, UsedImplicitly] private float duration;
        [SerializeField, UsedImplicitly] private GameObject gameObjectWithMeshRenderer;
        [SerializeField, UsedImplicitly] private Material[] targetMaterials;

        private Timeline timeline;
        private Renderer targetObjectRenderer;
        private Material[] origMaterials;

        private readonly WaitForEndOfFrame wait = new WaitForEndOfFrame();

        private IEnumerator ApplyMaterialsEnumerator() {
            targetObjectRenderer.materials = targetMaterials;
            bool something = true;
            float startTime = 0;
            while ( something ) {
                startTime += timeline.deltaTime;
                // Example: duration 0.5 with a steady delta of 0.02 restores on about the 26th
                // pass, when the sum reaches 0.52.
                if ( startTime > duration ) {
                    targetObjectRenderer.materials = origMaterials;
                    something = false;
                }
                yield return wait;
            }
        }

        public void Change() {
            targetObjectRenderer.materials = targetMaterials;
        }

        public void ResetMaterials() {
            targetObjectRenderer.materials = origMaterials;
        }

        public void ChangeForDuration () {
            // Coroutines cannot start on an inactive object, so the call is skipped.
            if ( !gameObject.activeInHierarchy ) return;
            StartCoroutine( ApplyMaterialsEnumerator() );
        }

        private void Awake() {
            targetObjectRenderer = gameObjectWithMeshRenderer.GetComponent<Renderer>();
            origMaterials = targetObjectRenderer.materials;
            timeline = gameObject.transform.root.GetComponent<Timeline>();
        }
    }
}
