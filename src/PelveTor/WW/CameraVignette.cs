/*
 * Drives a vignette material on a skinned mesh from player events. Any shield or sword dash sets
 * its dash amount to 1, and a coroutine sets it back to 0 after vignetteCooldown timeline seconds.
 * Each health update sets the low-health amount from the new health value. OnEnable subscribes to
 * these events and zeroes both amounts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelveTor.WW
{

    public class CameraVignette : MonoBehaviour
    {

        Chronos.Timeline timeline;
        public GameObject vignetteOverlay;
        public Dash ThisDash;
        public float vignetteCooldown;
        public SkinnedMeshRenderer meshRend;
        private Material vignetteMat;

        private float hpRemap;

        void OnEnable()
        {
            Dash.shieldDash += beginVignette;
            Dash.swordDash += beginVignette;
            PlayerHealth.WWHealthUpdated += beginHealthVignette;

            vignetteMat = meshRend.material;
            vignetteMat.SetFloat("_LowHealthAmount", 0);
            vignetteMat.SetFloat("_DashAmount", 0);

        }

        void OnDisable()
        {
            Dash.shieldDash -= beginVignette;
            Dash.swordDash -= beginVignette;
            PlayerHealth.WWHealthUpdated -= beginHealthVignette;
        }

        // Use this for initialization
        void Start()
        {
            timeline = GetComponentInParent<Chronos.Timeline>();
        }

        void beginVignette()
        {
            vignetteMat.SetFloat("_DashAmount", 1);
            // Each dash starts its own reset, so overlapping dashes are cut short. With a cooldown
            // of 1, dashes at 0 s and 0.5 s leave the vignette on only until 1 s.
            StartCoroutine(endVignette());
        }

        IEnumerator endVignette()
        {
            yield return timeline.WaitForSeconds(vignetteCooldown);
            vignetteMat.SetFloat("_DashAmount", 0);
        }

        void beginHealthVignette(int amount)
        {
            hpRemap = HelperClass.remapRangeClamped(250, 1000, 1, 0, amount);
            vignetteMat.SetFloat("_LowHealthAmount", hpRemap);
        }

        void endHealthVignette()
        {
            vignetteMat.SetFloat("_LowHealthAmount", 0);
        }

    }
}
