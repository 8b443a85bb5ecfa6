/*
 * Groups the basic movement, flocking and avoidance settings into one serializable struct for the
 * inspector.
 */
using UnityEngine;

namespace Cyborg {
    [System.Serializable]
    public struct MovementConfiguration {
        public BasicMovement BasicMovement;
        public FlockingCharacteristics FlockingChar;
        public CollisionAvoidance CollisionAvoidance;
    }
}
