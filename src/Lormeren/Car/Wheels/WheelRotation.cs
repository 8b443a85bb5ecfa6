/*
 * Scrolls one material's main texture in step with the car's speed so the wheel appears to turn.
 * The offset grows each frame by timeline delta time times scrollSpeed times speed. ResetMaterials
 * refetches the renderer's materials and, if the object is active, fetches them again half a
 * timeline second later.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace Lormeren.Car.Wheels
{
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public class WheelRotation : MonoBehaviour
    {
        [SerializeField, UsedImplicitly]
        private CarController carController;

        [SerializeField, UsedImplicitly]
        private int materialIndex = 1;

        [SerializeField, UsedImplicitly]
        private Vector2 scrollSpeed;

        private Chronos.Timeline timeline;
        private Material[] materials;
        private Vector2 offSet;

        private void Awake()
        {
            // Renderer.materials returns this renderer's own material instances, so scrolling
            // changes only this wheel.
            materials = GetComponent<MeshRenderer>().materials;
            timeline = gameObject.transform.root.GetComponent<Chronos.Timeline>();
        }

        private IEnumerator delayEnumerator()
        {
            yield return timeline.WaitForSeconds(0.5f);
            ResetMaterials();
        }

        public void ResetMaterials()
        {
            materials = GetComponent<MeshRenderer>().materials;

            // A coroutine cannot start on an inactive object, so the delayed refetch is skipped
            // then.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            StartCoroutine(delayEnumerator());
        }

        private void Update()
        {
            // Each frame the offset moves on by the frame's time multiplied by the current speed,
            // so the texture scrolls smoothly as the speed changes.
            offSet += timeline.deltaTime*scrollSpeed*carController.CurrentSpeed;
            materials[materialIndex].SetTextureOffset("_MainTex", offSet);
            // Refetched from the root every frame, so a change of root is picked up on the next
            // frame.
            timeline = gameObject.transform.root.gameObject.GetComponent<Chronos.Timeline>();
        }

    }
}
