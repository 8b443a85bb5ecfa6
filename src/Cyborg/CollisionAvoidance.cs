/*
 * A serializable set of avoidance distances, an acceleration cap, a radius and a LayerMask. It
 * holds plain data only.
 */
using UnityEngine;

namespace Cyborg {
    [System.Serializable]
    public struct CollisionAvoidance {
        public float ForwardAvoidanceDistance;
        public float MaxAvoidanceAcceleration;
        public float AvoidTargetRadius;
        public float WallAvoidanceDistance;
        public LayerMask AvoidMask;
    }
}
