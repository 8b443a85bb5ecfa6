// Stand-in for the engine (UnityEngine): what a collision message and a ray query report.
namespace UnityEngine {

    public struct ContactPoint {
        internal Vector3 pointValue;
        internal Vector3 normalValue;

        public Vector3 point { get { return pointValue; } }
        /// <summary>Points from the other collider toward the one receiving the message.</summary>
        public Vector3 normal { get { return normalValue; } }
    }

    /// <summary>The other side of a collision, as seen by the receiver.</summary>
    public class Collision {
        internal Collider colliderValue;
        internal Vector3 relativeVelocityValue;
        internal ContactPoint[] contactsValue;

        public Collider collider { get { return colliderValue; } }
        public GameObject gameObject { get { return colliderValue.gameObject; } }
        public Transform transform { get { return colliderValue.transform; } }
        public Rigidbody rigidbody { get { return colliderValue.attachedRigidbody; } }
        /// <summary>The other's velocity minus the receiver's.</summary>
        public Vector3 relativeVelocity { get { return relativeVelocityValue; } }
        public ContactPoint[] contacts { get { return contactsValue; } }
    }

    public struct RaycastHit {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
