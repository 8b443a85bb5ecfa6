/*
 * Declares the flock states and a serializable set of flocking weights and limits. FlockState has
 * no member with value 1, and Disabled is -1, so integer casts cannot assume consecutive values.
 */
using UnityEngine;

namespace Cyborg {
    public enum FlockState {
        Disabled = -1,
        FollowFlock = 0,
        Scatter = 2,
        AvoidObjects = 3,
        Attack = 4
    }

    [System.Serializable]
    public struct FlockingCharacteristics {
        public float CohesionWeight;
        public float SeparationWeight;
        public float VelocityMatchWeight;

        public float FacingCosine;
        public float MaxSeparationAcceleration;

        public float MaxSeparationDistance;
    }
}
