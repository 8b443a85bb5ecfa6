// Stand-in for the engine (UnityEngine): Random, seeded so that every run draws the same numbers.
namespace UnityEngine {

    public static class Random {
        internal const int Seed = 12345;
        private static System.Random rng = new System.Random( Seed );

        public static void InitState( int seed ) { rng = new System.Random( seed ); }

        /// <summary>[0, 1], both ends included.</summary>
        public static float value { get { return rng.Next( 0, ( 1 << 24 ) + 1 ) / (float)( 1 << 24 ); } }

        /// <summary>An int in [min, max); min when max is not above it.</summary>
        public static int Range( int min, int max ) { return max > min ? rng.Next( min, max ) : min; }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range( float min, float max ) { return min + ( max - min ) * value; }

        public static Vector3 insideUnitSphere {
            get {
                while ( true ) {
                    Vector3 v = new Vector3( Range( -1f, 1f ), Range( -1f, 1f ), Range( -1f, 1f ) );
                    if ( v.sqrMagnitude <= 1f ) return v;
                }
            }
        }

        public static Vector3 onUnitSphere {
            get {
                while ( true ) {
                    Vector3 v = insideUnitSphere;
                    if ( v.sqrMagnitude > 1e-4f ) return v.normalized;
                }
            }
        }

        public static Vector2 insideUnitCircle {
            get {
                while ( true ) {
                    Vector2 v = new Vector2( Range( -1f, 1f ), Range( -1f, 1f ) );
                    if ( v.x * v.x + v.y * v.y <= 1f ) return v;
                }
            }
        }

        public static Quaternion rotation {
            get {
                while ( true ) {
                    Quaternion q = new Quaternion( Range( -1f, 1f ), Range( -1f, 1f ), Range( -1f, 1f ), Range( -1f, 1f ) );
                    float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
                    if ( n > 1e-4f && n <= 1f ) return Quaternion.Normalize( q );
                }
            }
        }
    }
}
