/*
 * Shows the player's health on a UI slider and recolours its fill for low health. Start finds the
 * fill image, applies the full-health colour, registers this component with the player singleton
 * and draws once. Health is read as 0–100 and mapped linearly into the range from sliderValueMin
 * to sliderValueMax.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Cyborg.UI
{
    public class DamageUIRadial : MonoBehaviour
    {
        [SerializeField]
        [UsedImplicitly]
        private Slider HealthUISlider;

        public CyborgPlayer CyborgPlayer;
        
        public Color MaxHealthUIColor;
        public Color LowHealthUIColor;

        [Range (0, 1)]
        public float sliderValueMax = 0.9f;

        [Range(0, 1)]
        public float sliderValueMin = 0.43f;

        private Image sliderUIFill;
        private int currentHealth;
        private float healthConversion;

        #region MonoMethods

        private void Start()
        {
            if (HealthUISlider != null)
            {
                sliderUIFill = HealthUISlider.fillRect.GetComponent<Image>();
            }

            if (sliderUIFill != null)
            {
                sliderUIFill.color = MaxHealthUIColor;
            }

            CyborgPlayer = Cyborg.CyborgPlayer.Instance;
            CyborgPlayer.CyborgDamageUIRadial = this;

            UpdateDamageUI();
        }
        #endregion
        #region PublicMethods
        /// <summary>
        /// With the defaults, 50 HP gives 0.5, which lerps to 0.43 + 0.5 × 0.47 = 0.665. Lerp
        /// clamps, so health outside 0–100 stays within range. With no player, the last stored
        /// health is shown.
        /// </summary>
        public void UpdateDamageUI()
        {
            if (CyborgPlayer != null)
            {
                currentHealth = CyborgPlayer.CurrentHp;
            }

            healthConversion = (currentHealth / 100f);
            healthConversion = Mathf.Lerp(sliderValueMin, sliderValueMax, healthConversion);

            if (HealthUISlider != null)
            {
                HealthUISlider.value = healthConversion;
            }
        }

        public void DamageUILowHealth()
        {
            if (sliderUIFill != null)
            {
                sliderUIFill.color = LowHealthUIColor;
            }
        }

        #endregion
    }
}
