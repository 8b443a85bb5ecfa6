/*
 * Drives a health gauge image from an ObjectHealth component. Each UpdateDamageUI sets the fill
 * from health and restarts a color flash coroutine, which is timed by a Chronos Timeline cached in
 * Awake. Start sets the max-health color and runs a first update. After DamageUILowHealth, the
 * flash blinks toward black instead of fading back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Chronos;
using LannoLor.Application.Game;

namespace Lormeren.UI
{
    public class DamageUISlider : MonoBehaviour
    {
        #region inspectorFields
        public ObjectHealth ObjectHealth;
        public Color MaxHealthUIColor;
        public Color LowHealthUIColor;
        public Image HealthGaugeFrame;
        public Image HealthGaugeFill;
        public float hitflashDuration;
        #endregion

        #region privateFields
        private bool lowOnHealth = false;
        private Timeline timeline;
        private Coroutine colorFlash = null;
        /// <summary>
        /// Keeps its last value when ObjectHealth is unassigned.
        /// </summary>
        private int currentHealth;
        #endregion

        #region properties
        public float lowOnHealthBlinkSpeed = 1;
        #endregion

        public void UpdateDamageUI()
        {
            if (ObjectHealth != null)
            {
                currentHealth = ObjectHealth.Health;
            }
            if (HealthGaugeFill != null)
            {
                // Fill is health over 1000, so 250 health gives 0.25.
                HealthGaugeFill.fillAmount = (currentHealth) / ((float)1000);
            }
            //Flash player's health gauge when the player gets hit
            if (colorFlash != null)
                StopCoroutine(colorFlash);
            // Stopping the previous flash first keeps two coroutines from writing the color at
            // once.
            colorFlash = StartCoroutine(ColorFlash(hitflashDuration));
        }

        public void DamageUILowHealth()
        {
            if (HealthGaugeFill != null)
            {
                HealthGaugeFill.color = LowHealthUIColor;
            }
            lowOnHealth = true;
        }

        void Start()
        {
            if (ObjectHealth != null)
            {
                currentHealth = ObjectHealth.Health;
            }
            if (HealthGaugeFill != null)
            {
                HealthGaugeFill.color = MaxHealthUIColor;
            }
            UpdateDamageUI();
        }

        private void Awake()
        {
            // ColorFlash reads this timeline's deltaTime and time.
            timeline = gameObject.transform.root.GetComponent<Timeline>();
        }

        #region coroutines
        private IEnumerator ColorFlash(float flashTime)
        {
            float flashDuration = flashTime;
            while (flashTime > 0.0f)
            {
                if (lowOnHealth == false)
                {
                    flashTime -= 1 * timeline.deltaTime;
                    // The blend weight falls from 1 toward 0, fading from the low-health color
                    // back to the max color. With a 0.5 duration, after 0.25s it sits midway.
                    HealthGaugeFill.color = Color.Lerp(MaxHealthUIColor, LowHealthUIColor, flashTime / flashDuration);
                }
                else
                {
                    // Repeat wraps time times speed into 0 to 1, so at speed 1 the color ramps
                    // toward black each second and then snaps back.
                    HealthGaugeFill.color = Color.Lerp(LowHealthUIColor, Color.black, Mathf.Repeat(timeline.time * lowOnHealthBlinkSpeed, 1f));
                }
                yield return null;
            }
            // Cleared so the next update has no finished coroutine to stop.
            colorFlash = null;
        }
        #endregion
    }

}
