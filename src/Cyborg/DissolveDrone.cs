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
            // Elapsed time is clamped to one second, so the dissolve amount tops out at
            // dissolveSpeed.
            float timeTimer = Mathf.Clamp(Time.timeSinceLevelLoad - initializationTime, 0.0f, 1.0f);

            rend.material.SetFloat("_DissolveAmount", timeTimer * dissolveSpeed);
        }
    }
}
