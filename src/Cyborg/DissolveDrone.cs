using UnityEngine;

namespace Cyborg
{
    public class DissolveDrone : MonoBehaviour
    {
        private MeshRenderer rend;
        private float initializationTime;
        public float dissolveSpeed = 1;

        void Start() {
            initializationTime = Time.timeSinceLevelLoad;
            rend = GetComponent<MeshRenderer>();
        }

        /// <summary>
        /// Restarting the clock on enable lets a reused drone dissolve again from zero.
        /// </summary>
        void OnEnable() {
            initializationTime = Time.timeSinceLevelLoad;
        }

        void Update()
        {
            // The dissolve amount grows at dissolveSpeed per second and is clamped to full, so a
            // slow speed still finishes.
            float timeTimer = Mathf.Clamp((Time.timeSinceLevelLoad - initializationTime) * dissolveSpeed, 0.0f, 1.0f);

            rend.material.SetFloat("_DissolveAmount", timeTimer);
        }
    }
}
