// Stand-in for the engine (UnityEngine): a plain Rigidbody moved by its velocity, forces and gravity each fixed step.
using System;

namespace UnityEngine {

    public enum ForceMode {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component {
        private Vector3 force;
        private Vector3 velocityChange;

        /// <summary>Set by a Chronos Timeline on the body's object: at 0 the body holds still and keeps its velocity.</summary>
        internal float timeScale = 1f;

        /// <summary>Metres a second.</summary>
        public Vector3 velocity { get; set; }
        /// <summary>Radians a second about the world axes.</summary>
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        /// <summary>Kept as set; the plain integration does not use it.</summary>
        public Vector3 centerOfMass { get; set; }

        public Vector3 position {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MoveRotation( Quaternion rot ) { transform.rotation = rot; }

        public void AddForce( Vector3 force, ForceMode mode = ForceMode.Force ) {
            switch ( mode ) {
                case ForceMode.Force: this.force += force / mass; break;
                case ForceMode.Acceleration: this.force += force; break;
                case ForceMode.Impulse: velocityChange += force / mass; break;
                default: velocityChange += force; break;
            }
        }

        /// <summary>Bodies never sleep here, so there is nothing to wake.</summary>
        public void WakeUp() { }

        /// <summary>One fixed step: forces, gravity and drag into the velocity, then the velocity into the pose.</summary>
        internal void Integrate( float dt ) {
            Vector3 accel = force;
            Vector3 change = velocityChange;
            force = velocityChange = Vector3.zero;
            if ( isKinematic || timeScale == 0f ) return;
            Vector3 v = velocity + change + accel * dt;
            if ( useGravity ) v += Physics.gravity * dt;
            if ( drag > 0f ) v *= 1f / ( 1f + drag * dt );
            if ( ( constraints & RigidbodyConstraints.FreezePositionX ) != 0 ) v.x = 0f;
            if ( ( constraints & RigidbodyConstraints.FreezePositionY ) != 0 ) v.y = 0f;
            if ( ( constraints & RigidbodyConstraints.FreezePositionZ ) != 0 ) v.z = 0f;
            velocity = v;
            Vector3 w = angularVelocity;
            if ( ( constraints & RigidbodyConstraints.FreezeRotationX ) != 0 ) w.x = 0f;
            if ( ( constraints & RigidbodyConstraints.FreezeRotationY ) != 0 ) w.y = 0f;
            if ( ( constraints & RigidbodyConstraints.FreezeRotationZ ) != 0 ) w.z = 0f;
            angularVelocity = w;
            if ( v != Vector3.zero ) transform.position += v * dt;
            if ( w.sqrMagnitude > 0f ) transform.rotation = Quaternion.AngleAxis( w.magnitude * dt * Mathf.Rad2Deg, w ) * transform.rotation;
        }
    }
}
