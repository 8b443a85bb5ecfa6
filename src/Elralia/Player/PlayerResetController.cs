/*
 * Records the player's position as a reset point at a fixed interval, whenever a box around a
 * check point overlaps no collider on the chosen layers.
 */
using UnityEngine;

namespace Elralia.Player
{
    public class PlayerResetController : MonoBehaviour
    {
        /// <summary>
        /// OverlapBox treats these as half extents, so 5, 5, 5 tests a box ten units on each side.
        /// </summary>
        [SerializeField] private Vector3 safetyExtents = new Vector3(5f, 5f, 5f);
        [SerializeField] private LayerMask intersectingLayer;
        [SerializeField] private Transform safetyCheckCenter;
        [SerializeField] private float checkTime = 1f;
        [SerializeField] private bool drawDebug = true;

        public Vector3 lastSavedPosition;
        private Collider[] collisionHits;

        private void Awake()
        {
            // Runs the first check at once and then every checkTime seconds; checkTime is read
            // only here.
            InvokeRepeating("CheckForSafePosition", 0, checkTime);
        }

        private void CheckForSafePosition()
        {
            collisionHits = Physics.OverlapBox(safetyCheckCenter.position, safetyExtents, transform.rotation, intersectingLayer);

            if(collisionHits == null || collisionHits.Length == 0)
            {
                // Saves the transform's own position, not the check centre, and leaves the old
                // value while anything overlaps.
                lastSavedPosition = transform.position;
            }
        }
    }
}
