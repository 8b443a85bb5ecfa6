/*
 * Keeps this object on the main camera's position and rotation and stretches its local depth with
 * the speed a FlashController reports. Start caches the camera and the starting scale. Only when a
 * controller is assigned does it start a coroutine that updates every frame for the object's life.
 */
using System.Collections;
using UnityEngine;

namespace Flash
{
    public class NarrowView : MonoBehaviour
    {
        public FlashController flashController; 
        private Transform cameraTransform;
        private Vector3 scale;
        public float scaleBySpeedRatio = 0.5f;
        public float maxScale = 3f;

        // Use this for initialization
        private void Start()
        {
            cameraTransform = Camera.main.transform;
            scale = gameObject.transform.localScale;
            if (flashController != null)
            {
                StartCoroutine(ShowNarrowView());
            }
        }

        private IEnumerator ShowNarrowView()
        {
            while (true)
            {
                transform.position = cameraTransform.position;
                transform.rotation = cameraTransform.rotation;
                // Only z is driven, and x and y keep their starting values. With a ratio of 0.5,
                // speed 10 gives 5, which is then capped to a maxScale of 3.
                scale.z = flashController.CurrentSpeed * scaleBySpeedRatio;
                if (scale.z > maxScale)
                {
                    scale.z = maxScale;
                }
                transform.localScale = scale;
                yield return null;
            }
        }
    }
}
