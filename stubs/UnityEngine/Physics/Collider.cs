// Stand-in for the engine (UnityEngine): colliders with world bounds from their transform, and a plain wheel.

namespace UnityEngine {

    public class Collider : Component {
        private bool enabledFlag = true;

        /// <summary>A disabled collider takes no part in overlaps or queries.</summary>
        public bool enabled {
            get { return enabledFlag; }
            set { enabledFlag = value; }
        }

        public bool isTrigger { get; set; }

        /// <summary>The world axis-aligned bounds.</summary>
        public Bounds bounds { get { return WorldBounds(); } }

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody {
            get {
                for ( Transform t = transform; t != null; t = t.parentRef ) {
                    Rigidbody rb = t.gameObjectRef.GetComponent<Rigidbody>();
                    if ( rb != null ) return rb;
                }
                return null;
            }
        }

        internal bool Active { get { return enabledFlag && !destroyed && gameObjectRef.activeInHierarchy; } }

        internal virtual Bounds WorldBounds() { return new Bounds( transform.position, Vector3.zero ); }

        /// <summary>The world bounds of a local box, through the transform (rotation and scale included).</summary>
        internal Bounds BoxBounds( Vector3 center, Vector3 size ) {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds( transform.TransformPoint( center - e ), Vector3.zero );
            for ( int i = 1; i < 8; i++ ) {
                Vector3 corner = new Vector3( ( i & 1 ) != 0 ? e.x : -e.x, ( i & 2 ) != 0 ? e.y : -e.y, ( i & 4 ) != 0 ? e.z : -e.z );
                b.Encapsulate( transform.TransformPoint( center + corner ) );
            }
            return b;
        }

        /// <summary>Where the ray enters the shape (not from inside it); the capsule and plain collider use their bounds.</summary>
        internal virtual bool Cast( Ray ray, out float distance, out Vector3 normal ) {
            return Physics.CastAabb( WorldBounds(), ray, out distance, out normal );
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds() { return BoxBounds( center, size ); }

        /// <summary>The oriented box: the ray is taken into the box's local space.</summary>
        internal override bool Cast( Ray ray, out float distance, out Vector3 normal ) {
            Vector3 o = transform.InverseTransformPoint( ray.origin ) - center;
            Vector3 d = transform.InverseTransformPoint( ray.origin + ray.direction ) - center - o;
            Vector3 localNormal;
            float t;
            distance = 0f;
            normal = Vector3.zero;
            if ( !Physics.CastAabb( new Bounds( Vector3.zero, size ), o, d, out t, out localNormal ) ) return false;
            Vector3 p = transform.TransformPoint( o + d * t + center );
            distance = ( p - ray.origin ).magnitude;
            normal = transform.TransformDirection( localNormal ).normalized;
            return true;
        }
    }

    public class SphereCollider : Collider {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius {
            get {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max( Mathf.Abs( s.x ), Mathf.Max( Mathf.Abs( s.y ), Mathf.Abs( s.z ) ) );
            }
        }

        internal override Bounds WorldBounds() {
            float r = WorldRadius;
            return new Bounds( transform.TransformPoint( center ), new Vector3( r, r, r ) * 2f );
        }

        internal override bool Cast( Ray ray, out float distance, out Vector3 normal ) {
            Vector3 c = transform.TransformPoint( center );
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot( oc, ray.direction );
            float k = oc.sqrMagnitude - r * r;
            distance = 0f;
            normal = Vector3.zero;
            if ( k <= 0f || b > 0f ) return false;
            float disc = b * b - k;
            if ( disc < 0f ) return false;
            distance = -b - Mathf.Sqrt( disc );
            normal = ( ray.GetPoint( distance ) - c ).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>The axis of the capsule: 0 X, 1 Y, 2 Z.</summary>
        public int direction { get; set; } = 1;

        internal override Bounds WorldBounds() {
            float half = Mathf.Max( height * 0.5f, radius );
            Vector3 size = new Vector3( radius, radius, radius ) * 2f;
            if ( direction == 0 ) size.x = half * 2f;
            else if ( direction == 1 ) size.y = half * 2f;
            else size.z = half * 2f;
            return BoxBounds( center, size );
        }
    }

    public struct WheelHit {
        /// <summary>Always 0: the plain wheel does not slip.</summary>
        public float forwardSlip { get; set; }
    }

    /// <summary>
    /// A plain wheel: it keeps its torques and steer angle, finds the ground with a ray down, and while on the ground
    /// drives, brakes and steers the attached Rigidbody a little each fixed step. It takes no part in overlaps.
    /// </summary>
    public class WheelCollider : Collider {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        /// <summary>Degrees about the wheel's up axis.</summary>
        public float steerAngle { get; set; }
        public float rpm { get; private set; }

        internal override Bounds WorldBounds() {
            return new Bounds( transform.TransformPoint( center ), new Vector3( radius, radius, radius ) * 2f );
        }

        public bool GetGroundHit( out WheelHit hit ) {
            hit = new WheelHit();
            RaycastHit ground;
            return Physics.CastDown( this, out ground );
        }

        public void GetWorldPose( out Vector3 pos, out Quaternion quat ) {
            pos = transform.TransformPoint( center );
            quat = transform.rotation * Quaternion.Euler( 0f, steerAngle, 0f );
        }

        /// <summary>Drive force from motorTorque, braking and steering of the body while the wheel is on the ground.</summary>
        internal void Drive( float dt ) {
            Rigidbody rb = attachedRigidbody;
            if ( rb == null || rb.isKinematic ) return;
            Vector3 heading = transform.rotation * Quaternion.Euler( 0f, steerAngle, 0f ) * Vector3.forward;
            float along = Vector3.Dot( rb.velocity, heading );
            rpm = along / ( 2f * Mathf.PI * radius ) * 60f;
            WheelHit hit;
            if ( !GetGroundHit( out hit ) ) return;
            rb.AddForce( heading * ( motorTorque / radius ) );
            float brake = Mathf.Min( Mathf.Abs( along ), brakeTorque / radius / rb.mass * dt );
            if ( brake > 0f ) rb.velocity -= heading * ( brake * Mathf.Sign( along ) );
            // Sideways grip: each wheel takes a quarter of the slide across its heading.
            Vector3 side = Vector3.Cross( transform.up, heading ).normalized;
            rb.velocity -= side * ( Vector3.Dot( rb.velocity, side ) * 0.25f );
            if ( steerAngle == 0f ) return;
            Vector3 offset = rb.transform.InverseTransformPoint( transform.TransformPoint( center ) );
            float wheelBase = Mathf.Max( Mathf.Abs( offset.z ) * 2f, 0.5f );
            float yaw = Vector3.Dot( rb.velocity, rb.transform.forward ) * (float)System.Math.Tan( steerAngle * Mathf.Deg2Rad ) / wheelBase;
            Quaternion turn = Quaternion.AngleAxis( yaw * dt * Mathf.Rad2Deg * 0.5f, rb.transform.up );
            rb.transform.rotation = turn * rb.transform.rotation;
            rb.velocity = turn * rb.velocity;
        }
    }
}
