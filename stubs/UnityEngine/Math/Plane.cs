// Stand-in for the engine (UnityEngine): a plain plane (unit normal and distance from the origin).
using System;

namespace UnityEngine {

    public struct Plane {
        Vector3 m_Normal;
        float m_Distance;

        public Plane( Vector3 inNormal, Vector3 inPoint ) {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot( m_Normal, inPoint );
        }

        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }

        public void SetNormalAndPosition( Vector3 inNormal, Vector3 inPoint ) {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot( m_Normal, inPoint );
        }

        /// <summary>True when the ray meets the plane in front of its origin; enter is the distance along the ray
        /// (negative when the plane is behind, 0 when parallel).</summary>
        public bool Raycast( Ray ray, out float enter ) {
            float vdot = Vector3.Dot( ray.direction, m_Normal );
            float ndot = -Vector3.Dot( ray.origin, m_Normal ) - m_Distance;
            if ( Math.Abs( vdot ) < 1e-6f ) {
                enter = 0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }
}
