// Stand-in for the engine (UnityEngine): a plain 4x4 transform matrix (column vectors, mRowCol fields).
using System;
using System.Globalization;

namespace UnityEngine {

    public struct Matrix4x4 {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public static Matrix4x4 zero { get { return new Matrix4x4(); } }

        public static Matrix4x4 identity {
            get {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = m.m11 = m.m22 = m.m33 = 1f;
                return m;
            }
        }

        /// <summary>Element at row, column.</summary>
        public float this[int row, int column] {
            get { return this[row + column * 4]; }
            set { this[row + column * 4] = value; }
        }

        /// <summary>Element by column-major index.</summary>
        public float this[int index] {
            get {
                switch ( index ) {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
                    default: throw new IndexOutOfRangeException( "Invalid matrix index!" );
                }
            }
            set {
                switch ( index ) {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException( "Invalid matrix index!" );
                }
            }
        }

        /// <summary>Translation, rotation and scale: applied to a point as scale, then rotate, then move.</summary>
        public static Matrix4x4 TRS( Vector3 pos, Quaternion q, Vector3 s ) {
            Vector3 r = q * new Vector3( s.x, 0f, 0f );
            Vector3 u = q * new Vector3( 0f, s.y, 0f );
            Vector3 f = q * new Vector3( 0f, 0f, s.z );
            Matrix4x4 m = new Matrix4x4();
            m.m00 = r.x; m.m10 = r.y; m.m20 = r.z;
            m.m01 = u.x; m.m11 = u.y; m.m21 = u.z;
            m.m02 = f.x; m.m12 = f.y; m.m22 = f.z;
            m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        /// <summary>An OpenGL-style projection (camera looks down -Z; clip z in -1..1).</summary>
        public static Matrix4x4 Perspective( float fov, float aspect, float zNear, float zFar ) {
            float cot = 1f / (float)Math.Tan( fov * Mathf.Deg2Rad * 0.5f );
            Matrix4x4 m = new Matrix4x4();
            m.m00 = cot / aspect;
            m.m11 = cot;
            m.m22 = ( zFar + zNear ) / ( zNear - zFar );
            m.m23 = 2f * zFar * zNear / ( zNear - zFar );
            m.m32 = -1f;
            return m;
        }

        public Vector3 MultiplyPoint( Vector3 p ) {
            Vector3 v = MultiplyPoint3x4( p );
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            return v / w;
        }

        public Vector3 MultiplyPoint3x4( Vector3 p ) {
            return new Vector3( m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23 );
        }

        public Vector3 MultiplyVector( Vector3 v ) {
            return new Vector3( m00 * v.x + m01 * v.y + m02 * v.z,
                m10 * v.x + m11 * v.y + m12 * v.z,
                m20 * v.x + m21 * v.y + m22 * v.z );
        }

        public static Matrix4x4 operator *( Matrix4x4 lhs, Matrix4x4 rhs ) {
            Matrix4x4 m = new Matrix4x4();
            for ( int r = 0; r < 4; r++ ) {
                for ( int c = 0; c < 4; c++ ) {
                    float sum = 0f;
                    for ( int k = 0; k < 4; k++ ) sum += lhs[r, k] * rhs[k, c];
                    m[r, c] = sum;
                }
            }
            return m;
        }

        /// <summary>The inverse by Gauss-Jordan elimination (zero when the matrix cannot be inverted).</summary>
        public Matrix4x4 inverse {
            get {
                double[,] a = new double[4, 8];
                for ( int r = 0; r < 4; r++ ) {
                    for ( int c = 0; c < 4; c++ ) a[r, c] = this[r, c];
                    a[r, 4 + r] = 1.0;
                }
                for ( int col = 0; col < 4; col++ ) {
                    int pivot = col;
                    for ( int r = col + 1; r < 4; r++ ) {
                        if ( Math.Abs( a[r, col] ) > Math.Abs( a[pivot, col] ) ) pivot = r;
                    }
                    if ( Math.Abs( a[pivot, col] ) < 1e-12 ) return zero;
                    for ( int c = 0; c < 8; c++ ) { double t = a[col, c]; a[col, c] = a[pivot, c]; a[pivot, c] = t; }
                    double p = a[col, col];
                    for ( int c = 0; c < 8; c++ ) a[col, c] /= p;
                    for ( int r = 0; r < 4; r++ ) {
                        if ( r == col || a[r, col] == 0.0 ) continue;
                        double f = a[r, col];
                        for ( int c = 0; c < 8; c++ ) a[r, c] -= f * a[col, c];
                    }
                }
                Matrix4x4 m = new Matrix4x4();
                for ( int r = 0; r < 4; r++ ) {
                    for ( int c = 0; c < 4; c++ ) m[r, c] = (float)a[r, 4 + c];
                }
                return m;
            }
        }

        public override string ToString() {
            return string.Format( CultureInfo.InvariantCulture,
                "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
                m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 );
        }
    }
}
