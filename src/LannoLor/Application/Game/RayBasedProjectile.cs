using UnityEngine;

namespace LannoLor.Application.Game {

    /// <summary>
    /// A gun that shoots along its forward ray instead of launching a projectile. While firing it
    /// shoots fireRate times a second; each shot that hits a collider on hitLayers within range
    /// takes damagePerShot from the ObjectHealth on the hit object or its parents.
    /// </summary>
    public class RayBasedProjectile : MonoBehaviour {

        #region Editor Fields

        [SerializeField] private int damagePerShot = 10;
        [SerializeField] private float fireRate = 10f;
        [SerializeField] private float range = 100f;
        [SerializeField] private LayerMask hitLayers = Physics.DefaultRaycastLayers;

        #endregion

        #region Private Fields

        /// <summary>
        /// Summed frame times fall a hair short of the interval (five 0.02 s frames add up to just
        /// under 0.1 s), which would push every shot one frame late; this much short still counts.
        /// </summary>
        private const float IntervalTolerance = 0.0001f;

        private bool firing;
        private float sinceLastShot;

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts firing: one shot now, then one every 1 / fireRate seconds until stopped. Called
        /// again while firing it keeps the running cadence, so a repeated start adds no shot.
        /// </summary>
        public void ContinuousFiring () {
            if ( firing ) return;
            firing = true;
            sinceLastShot = 0f;
            Shoot();
        }

        /// <summary>
        /// Stops firing; stopping a gun that is not firing does nothing.
        /// </summary>
        public void StopContinuousFiring () {
            firing = false;
        }

        #endregion

        #region Private Methods

        private void Shoot () {
            RaycastHit hit;
            if ( !Physics.Raycast( transform.position, transform.forward, out hit, range, hitLayers ) ) return;
            var target = hit.collider.GetComponentInParent<ObjectHealth>();
            if ( target != null ) {
                target.Health -= damagePerShot;
            }
        }

        #endregion

        #region Unity Messages

        /// <summary>
        /// Counts the engine's scaled frame time (not a Chronos clock); several shots may fall in
        /// one long frame.
        /// </summary>
        private void Update () {
            if ( !firing ) return;
            var interval = 1f / fireRate;
            sinceLastShot += UnityEngine.Time.deltaTime;
            while ( firing && sinceLastShot >= interval - IntervalTolerance ) {
                sinceLastShot -= interval;
                Shoot();
            }
        }

        #endregion
    }
}
