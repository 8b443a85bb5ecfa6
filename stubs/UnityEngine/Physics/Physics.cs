// Stand-in for the engine (UnityEngine): the physics step (overlap messages, push-out) and the ray and shape queries.
using System.Collections.Generic;

namespace UnityEngine {

    /// <summary>
    /// Runs the fixed physics step and the ray and box queries over the live components in World.
    /// Each step drives the wheels, integrates the bodies and finds the overlapping collider pairs.
    /// It compares those pairs with the previous step's, kept in touching, to send Enter, Stay or
    /// Exit trigger or collision messages, and it pushes solid pairs apart. Reset clears the
    /// ignored pairs and the remembered contacts, and restores gravity.
    /// </summary>
    public static class Physics {
        public const int DefaultRaycastLayers = ~( 1 << 2 );

        private sealed class Pair {
            internal Collider a;
            internal Collider b;
            internal bool trigger;
        }

        private static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        private static Dictionary<(int, int), Pair> touching = new Dictionary<(int, int), Pair>();

        public static Vector3 gravity { get; set; } = new Vector3( 0f, -9.81f, 0f );

        public static void IgnoreCollision( Collider collider1, Collider collider2, bool ignore = true ) {
            if ( ignore ) {
                ignored.Add( Key( collider1, collider2 ) );
                ignored.Add( Key( collider2, collider1 ) );
            } else {
                ignored.Remove( Key( collider1, collider2 ) );
                ignored.Remove( Key( collider2, collider1 ) );
            }
        }

        private static (int, int) Key( Collider a, Collider b ) { return ( a.GetInstanceID(), b.GetInstanceID() ); }

        #region Step

        /// <summary>
        /// One fixed step: wheels, then rigidbodies move; then every overlapping pair of colliders (one with a
        /// Rigidbody, not on the same one) sends its trigger or collision messages, and solid pairs are pushed apart.
        /// </summary>
        internal static void Step() {
            float dt = Time.fixedDeltaTime;
            List<Collider> colliders = new List<Collider>();
            List<WheelCollider> wheels = new List<WheelCollider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach ( Component c in World.components.ToArray() ) {
                if ( c.destroyed || !c.gameObjectRef.activeInHierarchy ) continue;
                if ( c is WheelCollider ) { if ( ( (Collider)c ).enabled ) wheels.Add( (WheelCollider)c ); }
                else if ( c is Collider ) { if ( ( (Collider)c ).enabled ) colliders.Add( (Collider)c ); }
                else if ( c is Rigidbody ) bodies.Add( (Rigidbody)c );
            }
            foreach ( WheelCollider w in wheels ) w.Drive( dt );
            foreach ( Rigidbody rb in bodies ) rb.Integrate( dt );

            Dictionary<(int, int), Pair> now = new Dictionary<(int, int), Pair>();
            Rigidbody[] rbs = colliders.ConvertAll( c => c.attachedRigidbody ).ToArray();
            Bounds[] bounds = colliders.ConvertAll( c => c.bounds ).ToArray();
            for ( int i = 0; i < colliders.Count; i++ ) {
                for ( int j = i + 1; j < colliders.Count; j++ ) {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = rbs[i], rb = rbs[j];
                    if ( ( ra == null && rb == null ) || ( ra != null && ra == rb ) || ignored.Contains( Key( a, b ) ) ) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if ( !trigger && !Dynamic( ra ) && !Dynamic( rb ) ) continue;
                    // Overlap is judged on world axis-aligned bounds rather than on the shapes,
                    // unlike Unity, which tests the actual collider geometry. A sphere and a
                    // rotated box can count as touching here while apart in Unity.
                    if ( !bounds[i].Intersects( bounds[j] ) ) continue;
                    now[Key( a, b )] = new Pair { a = a, b = b, trigger = trigger };
                }
            }
            Dictionary<(int, int), Pair> before = touching;
            touching = now;
            foreach ( KeyValuePair<(int, int), Pair> kv in now ) {
                Pair p = kv.Value;
                bool stay = before.ContainsKey( kv.Key ) && before[kv.Key].trigger == p.trigger;
                if ( p.trigger ) {
                    SendBoth( p, stay ? "OnTriggerStay" : "OnTriggerEnter", null, null );
                } else {
                    Vector3 normal = PushOut( p.a, p.b );
                    SendBoth( p, stay ? "OnCollisionStay" : "OnCollisionEnter", MakeCollision( p.a, p.b, -normal ), MakeCollision( p.b, p.a, normal ) );
                }
            }
            foreach ( KeyValuePair<(int, int), Pair> kv in before ) {
                if ( now.ContainsKey( kv.Key ) && now[kv.Key].trigger == kv.Value.trigger ) continue;
                Pair p = kv.Value;
                if ( p.trigger ) SendBoth( p, "OnTriggerExit", null, null );
                else SendBoth( p, "OnCollisionExit", MakeCollision( p.a, p.b, Vector3.zero ), MakeCollision( p.b, p.a, Vector3.zero ) );
            }
        }

        /// <summary>A body the physics moves: not kinematic, and not held still by its timeline.</summary>
        private static bool Dynamic( Rigidbody rb ) { return rb != null && !rb.isKinematic && rb.timeScale != 0f; }

        /// <summary>A dynamic body whose position is free along the axis of n.</summary>
        private static bool Movable( Rigidbody rb, Vector3 n ) {
            RigidbodyConstraints axis = n.x != 0f ? RigidbodyConstraints.FreezePositionX : n.y != 0f ? RigidbodyConstraints.FreezePositionY : RigidbodyConstraints.FreezePositionZ;
            return Dynamic( rb ) && ( rb.constraints & axis ) == 0;
        }

        /// <summary>
        /// Moves the non-kinematic bodies apart along the axis of least overlap, leaving a body whose position is frozen on
        /// that axis where it is (the other takes the whole push); returns the normal from a toward b.
        /// </summary>
        private static Vector3 PushOut( Collider a, Collider b ) {
            // Separation moves positions along the axis of least bounds overlap and only removes
            // velocity heading into the other body. Unity's solver works from the real contacts
            // and also applies friction and bounce.
            Bounds ba = a.bounds, bb = b.bounds;
            Vector3 overlap = Vector3.Min( ba.max, bb.max ) - Vector3.Max( ba.min, bb.min );
            Vector3 d = bb.center - ba.center;
            Vector3 n;
            float depth;
            if ( overlap.x <= overlap.y && overlap.x <= overlap.z ) { n = new Vector3( d.x < 0f ? -1f : 1f, 0f, 0f ); depth = overlap.x; }
            else if ( overlap.y <= overlap.z ) { n = new Vector3( 0f, d.y < 0f ? -1f : 1f, 0f ); depth = overlap.y; }
            else { n = new Vector3( 0f, 0f, d.z < 0f ? -1f : 1f ); depth = overlap.z; }
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            bool ma = Movable( ra, n ), mb = Movable( rb, n );
            float share = ma && mb ? 0.5f : 1f;
            if ( ma ) Separate( ra, -n, depth * share );
            if ( mb ) Separate( rb, n, depth * share );
            return n;
        }

        private static void Separate( Rigidbody rb, Vector3 dir, float depth ) {
            rb.transform.position += dir * depth;
            float into = Vector3.Dot( rb.velocity, dir );
            if ( into < 0f ) rb.velocity -= dir * into;
        }

        /// <summary>The collision as seen by self's side; normal points from other toward self.</summary>
        private static Collision MakeCollision( Collider self, Collider other, Vector3 normal ) {
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            Vector3 vs = rs != null ? rs.velocity : Vector3.zero;
            Vector3 vo = ro != null ? ro.velocity : Vector3.zero;
            Bounds bs = self.bounds, bo = other.bounds;
            // Reports a single contact at the middle of the two bounds' overlap, unlike Unity,
            // which gives points on the colliders' surfaces.
            Vector3 point = ( Vector3.Max( bs.min, bo.min ) + Vector3.Min( bs.max, bo.max ) ) * 0.5f;
            ContactPoint contact = new ContactPoint { pointValue = point, normalValue = normal };
            return new Collision { colliderValue = other, relativeVelocityValue = vo - vs, contactsValue = new[] { contact } };
        }

        /// <summary>To each collider's object and, if different, its rigidbody's object; triggers pass the other collider.</summary>
        private static void SendBoth( Pair p, string message, Collision forA, Collision forB ) {
            Send( p.a, message, forA != null ? (object)forA : p.b );
            Send( p.b, message, forB != null ? (object)forB : p.a );
        }

        private static void Send( Collider self, string message, object arg ) {
            if ( !Object.Alive( self ) ) return;
            Rigidbody rb = self.attachedRigidbody;
            SendTo( self.gameObject, message, arg );
            if ( rb != null && rb.gameObject != self.gameObject ) SendTo( rb.gameObject, message, arg );
        }

        private static void SendTo( GameObject go, string message, object arg ) {
            if ( !Object.Alive( go ) || !go.activeInHierarchy ) return;
            foreach ( Component c in go.components.ToArray() ) {
                if ( c.awoken && !c.destroyed && World.Has( c, message, 1 ) ) World.Send( c, message, arg );
            }
        }

        internal static void Reset() {
            ignored.Clear();
            touching = new Dictionary<(int, int), Pair>();
            gravity = new Vector3( 0f, -9.81f, 0f );
        }

        #endregion

        #region Queries

        public static bool Raycast( Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers ) {
            return Raycast( new Ray( origin, direction ), out hitInfo, maxDistance, layerMask );
        }

        /// <summary>The nearest enabled collider (triggers too) on the mask that the ray enters within maxDistance.</summary>
        public static bool Raycast( Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers ) {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach ( Collider c in Queryable( layerMask ) ) {
                float d;
                Vector3 n;
                if ( !c.Cast( ray, out d, out n ) || d > maxDistance || ( found && d >= hitInfo.distance ) ) continue;
                hitInfo = new RaycastHit { point = ray.GetPoint( d ), normal = n, distance = d, collider = c };
                found = true;
            }
            return found;
        }

        /// <summary>The enabled colliders on the mask whose bounds meet the box's world bounds.</summary>
        public static Collider[] OverlapBox( Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = ~0 ) {
            Bounds box = new Bounds( center, Vector3.zero );
            for ( int i = 0; i < 8; i++ ) {
                Vector3 corner = new Vector3( ( i & 1 ) != 0 ? halfExtents.x : -halfExtents.x, ( i & 2 ) != 0 ? halfExtents.y : -halfExtents.y, ( i & 4 ) != 0 ? halfExtents.z : -halfExtents.z );
                box.Encapsulate( center + orientation * corner );
            }
            List<Collider> found = new List<Collider>();
            foreach ( Collider c in Queryable( layerMask ) ) {
                // Compares the box's world bounds with each collider's bounds, unlike Unity, which
                // tests the oriented box against the actual shapes.
                if ( c.bounds.Intersects( box ) ) found.Add( c );
            }
            return found.ToArray();
        }

        private static IEnumerable<Collider> Queryable( int layerMask ) {
            foreach ( Component c in World.components.ToArray() ) {
                Collider col = c as Collider;
                if ( col == null || col is WheelCollider || !col.Active || ( layerMask & ( 1 << col.gameObject.layer ) ) == 0 ) continue;
                yield return col;
            }
        }

        /// <summary>A wheel's ground: the nearest solid collider, not on the wheel's own body, within radius and suspension below.</summary>
        internal static bool CastDown( WheelCollider wheel, out RaycastHit hit ) {
            Ray ray = new Ray( wheel.transform.TransformPoint( wheel.center ), -wheel.transform.up );
            Rigidbody own = wheel.attachedRigidbody;
            float reach = wheel.radius + wheel.suspensionDistance;
            hit = new RaycastHit();
            bool found = false;
            foreach ( Collider c in Queryable( DefaultRaycastLayers ) ) {
                float d;
                Vector3 n;
                if ( c.isTrigger || ( own != null && c.attachedRigidbody == own ) || !c.Cast( ray, out d, out n ) || d > reach || ( found && d >= hit.distance ) ) continue;
                hit = new RaycastHit { point = ray.GetPoint( d ), normal = n, distance = d, collider = c };
                found = true;
            }
            return found;
        }

        internal static bool CastAabb( Bounds b, Ray ray, out float distance, out Vector3 normal ) {
            return CastAabb( b, ray.origin, ray.direction, out distance, out normal );
        }

        /// <summary>Slab test: where origin + t * dir (t at least 0) enters the box; false when the origin is inside.</summary>
        internal static bool CastAabb( Bounds b, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal ) {
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            distance = 0f;
            normal = Vector3.zero;
            Vector3 min = b.min, max = b.max;
            for ( int i = 0; i < 3; i++ ) {
                float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
                float d = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if ( d == 0f ) {
                    if ( o < lo || o > hi ) return false;
                    continue;
                }
                float t1 = ( lo - o ) / d, t2 = ( hi - o ) / d;
                float s = -1f;
                if ( t1 > t2 ) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if ( t1 > tMin ) { tMin = t1; axis = i; sign = s; }
                if ( t2 < tMax ) tMax = t2;
                if ( tMin > tMax ) return false;
            }
            if ( axis < 0 || tMin < 0f ) return false;
            distance = tMin;
            normal = new Vector3( axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f );
            return true;
        }

        #endregion
    }
}
