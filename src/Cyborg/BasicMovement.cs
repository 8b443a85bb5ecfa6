/*
 * A serializable bundle of steering values (speed and acceleration caps, radii, timing, turning
 * and smoothing, prediction, and random movement) that is edited in the inspector and has no logic
 * of its own.
 */
using UnityEngine;

namespace Cyborg {
    [System.Serializable]
    public struct BasicMovement {
        public float MaxVelocity;
        public float MaxAcceluration;
        public float TargetRadius;
        public float SlowRadius;
        public float TimeToTarget;

        public float TurnSpeed;
        public bool TurnSmoothing;
        public int SmoothingSamples;

        public float maxPrediction;

        public bool canRandomizeMovement;
        public float RandomSeparation;
        public int RandomMovementFrameActivation;

        public float RandomPointDistance;

    }
}
