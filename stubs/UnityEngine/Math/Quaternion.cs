// Stand-in for the engine (UnityEngine): a plain rotation quaternion (Euler order Z, then X, then Y; degrees).
using System;
using System.Globalization;

namespace UnityEngine {

    public struct Quaternion : IEquatable<Quaternion> {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion( 0f, 0f, 0f, 1f ); } }

        #region Euler angles

        /// <summary>Rotation about Z, then X, then Y, in degrees.</summary>
        public static Quaternion Euler( float x, float y, float z ) {
            return AngleAxis( y, Vector3.up ) * AngleAxis( x, Vector3.right ) * AngleAxis( z, Vector3.forward );
        }

        public static Quaternion Euler( Vector3 euler ) { return Euler( euler.x, euler.y, euler.z ); }

        /// <summary>The Z-X-Y Euler angles in degrees, each in 0..360.</summary>
        public Vector3 eulerAngles {
            get {
                Quaternion q = Normalize( this );
                float m02 = 2f * ( q.x * q.z + q.y * q.w );
                float m22 = 1f - 2f * ( q.x * q.x + q.y * q.y );
                float m10 = 2f * ( q.x * q.y + q.z * q.w );
                float m11 = 1f - 2f * ( q.x * q.x + q.z * q.z );
                float m12 = 2f * ( q.y * q.z - q.x * q.w );
                float ex, ey, ez;
                if ( Math.Abs( m12 ) < 0.9999f ) {
                    ex = (float)Math.Asin( -m12 );
                    ey = (float)Math.Atan2( m02, m22 );
                    ez = (float)Math.Atan2( m10, m11 );
                } else {
                    float m00 = 1f - 2f * ( q.y * q.y + q.z * q.z );
                    float m20 = 2f * ( q.x * q.z - q.y * q.w );
                    ex = m12 < 0f ? Mathf.PI / 2f : -Mathf.PI / 2f;
                    ey = (float)Math.Atan2( -m20, m00 );
                    ez = 0f;
                }
                return new Vector3( Wrap( ex * Mathf.Rad2Deg ), Wrap( ey * Mathf.Rad2Deg ), Wrap( ez * Mathf.Rad2Deg ) );
            }
            set { this = Euler( value ); }
        }

        static float Wrap( float degrees ) {
            float d = Mathf.Repeat( degrees, 360f );
            return d >= 359.9999f ? 0f : d;
        }

        #endregion

        #region Building rotations

        public static Quaternion AngleAxis( float angle, Vector3 axis ) {
            Vector3 n = axis.normalized;
            if ( n.sqrMagnitude == 0f ) return identity;
            float half = angle * Mathf.Deg2Rad * 0.5f;
            float s = (float)Math.Sin( half );
            return new Quaternion( n.x * s, n.y * s, n.z * s, (float)Math.Cos( half ) );
        }

        public static Quaternion LookRotation( Vector3 forward ) { return LookRotation( forward, Vector3.up ); }

        /// <summary>A rotation whose +Z looks along forward and whose +Y is as close to upwards as it can be.</summary>
        public static Quaternion LookRotation( Vector3 forward, Vector3 upwards ) {
            Vector3 f = forward.normalized;
            // A zero forward gives identity here and nothing more, whereas Unity also logs a "Look
            // rotation viewing vector is zero" message before returning identity.
            if ( f.sqrMagnitude == 0f ) return identity;
            Vector3 r = Vector3.Cross( upwards, f ).normalized;
            if ( r.sqrMagnitude == 0f ) return FromToRotation( Vector3.forward, f );
            Vector3 u = Vector3.Cross( f, r );
            return FromBasis( r, u, f );
        }

        /// <summary>The rotation from the columns of a rotation matrix (right, up, forward).</summary>
        static Quaternion FromBasis( Vector3 r, Vector3 u, Vector3 f ) {
            float m00 = r.x, m01 = u.x, m02 = f.x;
            float m10 = r.y, m11 = u.y, m12 = f.y;
            float m20 = r.z, m21 = u.z, m22 = f.z;
            float trace = m00 + m11 + m22;
            Quaternion q;
            if ( trace > 0f ) {
                float s = (float)Math.Sqrt( trace + 1f ) * 2f;
                q = new Quaternion( ( m21 - m12 ) / s, ( m02 - m20 ) / s, ( m10 - m01 ) / s, 0.25f * s );
            } else if ( m00 > m11 && m00 > m22 ) {
                float s = (float)Math.Sqrt( 1f + m00 - m11 - m22 ) * 2f;
                q = new Quaternion( 0.25f * s, ( m01 + m10 ) / s, ( m02 + m20 ) / s, ( m21 - m12 ) / s );
            } else if ( m11 > m22 ) {
                float s = (float)Math.Sqrt( 1f + m11 - m00 - m22 ) * 2f;
                q = new Quaternion( ( m01 + m10 ) / s, 0.25f * s, ( m12 + m21 ) / s, ( m02 - m20 ) / s );
            } else {
                float s = (float)Math.Sqrt( 1f + m22 - m00 - m11 ) * 2f;
                q = new Quaternion( ( m02 + m20 ) / s, ( m12 + m21 ) / s, 0.25f * s, ( m10 - m01 ) / s );
            }
            return Normalize( q );
        }

        public static Quaternion FromToRotation( Vector3 fromDirection, Vector3 toDirection ) {
            float angle = Vector3.Angle( fromDirection, toDirection );
            Vector3 axis = Vector3.Cross( fromDirection, toDirection );
            if ( axis.sqrMagnitude < 1e-12f ) {
                if ( angle < 90f ) return identity;
                axis = Vector3.Cross( fromDirection, Math.Abs( fromDirection.normalized.x ) < 0.9f ? Vector3.right : Vector3.up );
            }
            return AngleAxis( angle, axis );
        }

        public static Quaternion Inverse( Quaternion rotation ) {
            return new Quaternion( -rotation.x, -rotation.y, -rotation.z, rotation.w );
        }

        public static Quaternion Normalize( Quaternion q ) {
            float mag = (float)Math.Sqrt( Dot( q, q ) );
            if ( mag < float.Epsilon ) return identity;
            return new Quaternion( q.x / mag, q.y / mag, q.z / mag, q.w / mag );
        }

        #endregion

        #region Comparing and blending

        public static float Dot( Quaternion a, Quaternion b ) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        /// <summary>Angle in degrees between two rotations.</summary>
        public static float Angle( Quaternion a, Quaternion b ) {
            float dot = Math.Min( Math.Abs( Dot( a, b ) ), 1f );
            return dot > 0.999999f ? 0f : (float)Math.Acos( dot ) * 2f * Mathf.Rad2Deg;
        }

        /// <summary>Normalized linear blend along the shorter way; t is clamped.</summary>
        public static Quaternion Lerp( Quaternion a, Quaternion b, float t ) {
            t = Mathf.Clamp01( t );
            if ( Dot( a, b ) < 0f ) b = new Quaternion( -b.x, -b.y, -b.z, -b.w );
            return Normalize( new Quaternion( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t, a.z + ( b.z - a.z ) * t, a.w + ( b.w - a.w ) * t ) );
        }

        public static Quaternion Slerp( Quaternion a, Quaternion b, float t ) { return SlerpUnclamped( a, b, Mathf.Clamp01( t ) ); }

        public static Quaternion SlerpUnclamped( Quaternion a, Quaternion b, float t ) {
            float dot = Dot( a, b );
            if ( dot < 0f ) { b = new Quaternion( -b.x, -b.y, -b.z, -b.w ); dot = -dot; }
            if ( dot > 0.9995f ) {
                return Normalize( new Quaternion( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t, a.z + ( b.z - a.z ) * t, a.w + ( b.w - a.w ) * t ) );
            }
            double theta = Math.Acos( dot );
            double sin = Math.Sin( theta );
            float wa = (float)( Math.Sin( ( 1 - t ) * theta ) / sin );
            float wb = (float)( Math.Sin( t * theta ) / sin );
            return Normalize( new Quaternion( a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb ) );
        }

        public static Quaternion RotateTowards( Quaternion from, Quaternion to, float maxDegreesDelta ) {
            float angle = Angle( from, to );
            if ( angle == 0f ) return to;
            return SlerpUnclamped( from, to, Math.Min( 1f, maxDegreesDelta / angle ) );
        }

        #endregion

        #region Operators

        public static Quaternion operator *( Quaternion lhs, Quaternion rhs ) {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z );
        }

        public static Vector3 operator *( Quaternion rotation, Vector3 point ) {
            float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
            float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
            float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
            float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
            return new Vector3(
                ( 1f - ( yy + zz ) ) * point.x + ( xy - wz ) * point.y + ( xz + wy ) * point.z,
                ( xy + wz ) * point.x + ( 1f - ( xx + zz ) ) * point.y + ( yz - wx ) * point.z,
                ( xz - wy ) * point.x + ( yz + wx ) * point.y + ( 1f - ( xx + yy ) ) * point.z );
        }

        /// <summary>Equal when the rotations are the same (within the engine's tolerance).</summary>
        public static bool operator ==( Quaternion lhs, Quaternion rhs ) { return Dot( lhs, rhs ) > 0.999999f; }
        public static bool operator !=( Quaternion lhs, Quaternion rhs ) { return !( lhs == rhs ); }

        #endregion

        public bool Equals( Quaternion other ) { return x.Equals( other.x ) && y.Equals( other.y ) && z.Equals( other.z ) && w.Equals( other.w ); }
        public override bool Equals( object other ) { return other is Quaternion q && Equals( q ); }
        public override int GetHashCode() { return HashCode.Combine( x, y, z, w ); }

        public override string ToString() {
            return string.Format( CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w );
        }
    }
}
