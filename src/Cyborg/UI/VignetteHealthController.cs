using UnityEngine;

namespace Cyborg.UI
{
    public class VignetteHealthController : MonoBehaviour
    {
        [SerializeField]
        public CyborgPlayer CyborgPlayer = null;

        /// <summary>
        /// maxHp is set only when a player instance exists at Start.
        /// </summary>
        private float maxHp = 0f;
        private float healthNormalized = 0f;
        public Animator vignetteAnimator;
        // Use this for initialization
        void Start()
        {
            CyborgPlayer = CyborgPlayer.Instance;
			if (this.CyborgPlayer != null) {
				// Gives the player a reference to this controller.
				this.CyborgPlayer.CyborgVignetteHealthController = this;
				maxHp = this.CyborgPlayer.HitPointMax;
			}
        }

        public void UpdateVignette(float currentHp)
        {
            healthNormalized = currentHp / maxHp;


            // Update Animator with value (Can be sent to shaders to be more direct if needed)
            if (vignetteAnimator != null)
            {
                // Sends the lost fraction of health: full health gives 0, and 25 of 100 hit points
                // gives 0.75.
                vignetteAnimator.SetFloat("health", 1 - healthNormalized);
            }
        }
    }
}
