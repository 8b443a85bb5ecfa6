using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Flash
{
    /// <summary>
    /// Controller to move along a set of waypoints
    /// </summary>
    public class SurgeController : MonoBehaviour
    {
        [SerializeField]
        private float acceleration = 2.0f;
        [SerializeField]
        private float turningSpeed = 0.1f;

        [SerializeField]
        private List<SphereCollider> waypoints = new List<SphereCollider>();
        [SerializeField]
        private bool cycleWaypoints = false;

        private Vector3 targetHeading;

        /// <summary>
        /// The queue holds waypoints not yet reached, in order. The stack holds reached ones, with
        /// the most recent on top.
        /// </summary>
        private Queue<SphereCollider> activeWaypoints;
        private Stack<SphereCollider> discardedWaypoints;

        private Coroutine movementProcess = null;

        private Chronos.Timeline timelineComponent;
        private readonly WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

        public float Acceleration
        {
            get { return acceleration; }
            set { acceleration = value; }
        }

        /// <summary>
        /// Start new Surge movement.
        /// </summary>
        public void StartMovement()
        {
            // A second start is ignored while movement runs. This differs from ResetToLast, which
            // restarts.
            if (movementProcess != null)
            {
                return;
            }
            activeWaypoints = null;
            movementProcess = StartCoroutine(Movement());
        }

        /// <summary>
        /// Stop movement process.
        /// </summary>
        public void StopMovement()
        {
            if (movementProcess != null)
            {
                StopCoroutine(movementProcess);
                movementProcess = null;
            }
        }

        /// <summary>
        /// Reset Surge back to last encountered waypoint. Restart movement process.
        /// </summary>
        public void ResetToLast()
        {
            if (movementProcess != null)
            {
                StopCoroutine(movementProcess);
                movementProcess = null;
            }

            // With no reached waypoint Surge stays where it is. With waypoints remaining, movement
            // restarts and carries on with them; with none (or before the first start) it stays.
            if (discardedWaypoints != null && discardedWaypoints.Count > 0)
            {
                transform.position = discardedWaypoints.Peek().transform.position;
            }
            if (activeWaypoints != null && activeWaypoints.Count > 0)
            {
                transform.rotation = Quaternion.LookRotation(activeWaypoints.Peek().transform.position - transform.position);

                movementProcess = StartCoroutine(Movement());
            }
        }

        /// <summary>
        /// Surge positional movement process.
        /// </summary>
        private IEnumerator Movement()
        {
            if (timelineComponent == null)
            {
                timelineComponent = GetComponent<Chronos.Timeline>();
            }

            // With no waypoints, the component disables itself and never moves.
            if (waypoints.Count < 1)
            {
                Debug.LogError("Waypoints are empty " + name);
                enabled = false;
                yield break;
            }

            // StartMovement clears the queue, so a new run starts from the first waypoint; a
            // restart after ResetToLast carries on with the waypoints not yet reached.
            if (activeWaypoints == null)
            {
                activeWaypoints = new Queue<SphereCollider>(waypoints);
                discardedWaypoints = new Stack<SphereCollider>();
            }

            while (activeWaypoints.Count > 0)
            {
                targetHeading = activeWaypoints.Peek().transform.position - transform.position;
                // Speed is constant at acceleration units per second. The value is not increased
                // over time.
                transform.position += targetHeading.normalized * timelineComponent.deltaTime * acceleration;
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(targetHeading), timelineComponent.deltaTime * turningSpeed);

                // A waypoint counts as reached once the distance falls inside its sphere radius.
                // The radius is not scaled by the transform.
                if (targetHeading.magnitude < activeWaypoints.Peek().radius)
                {
                    discardedWaypoints.Push(activeWaypoints.Dequeue());
                }

                // Build data sets again.
                if (activeWaypoints.Count == 0 && cycleWaypoints)
                {
                    activeWaypoints = new Queue<SphereCollider>(waypoints);
                    discardedWaypoints = new Stack<SphereCollider>();
                }

                yield return waitForEndOfFrame;
            }

            movementProcess = null;
        }
    }
}
