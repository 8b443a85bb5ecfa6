// Stand-in for the engine (UnityEngine): a plain keyed curve (Hermite between keys, held past the ends).
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public struct Keyframe {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe( float time, float value ) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }

        public Keyframe( float time, float value, float inTangent, float outTangent ) {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();
        readonly List<bool> m_Auto = new List<bool>();

        public AnimationCurve() { }

        public AnimationCurve( params Keyframe[] keys ) {
            foreach ( Keyframe k in keys ) AddKey( k );
        }

        public Keyframe[] keys {
            get { return m_Keys.ToArray(); }
            set {
                m_Keys.Clear();
                m_Auto.Clear();
                foreach ( Keyframe k in value ) AddKey( k );
            }
        }

        public int length { get { return m_Keys.Count; } }

        /// <summary>Adds a key with smooth tangents (from its neighbours); returns its index, or -1 when a key
        /// already sits at that time.</summary>
        public int AddKey( float time, float value ) { return Insert( new Keyframe( time, value ), true ); }

        public int AddKey( Keyframe key ) { return Insert( key, false ); }

        int Insert( Keyframe key, bool auto ) {
            int i = 0;
            while ( i < m_Keys.Count && m_Keys[i].time < key.time ) i++;
            if ( i < m_Keys.Count && m_Keys[i].time == key.time ) return -1;
            m_Keys.Insert( i, key );
            m_Auto.Insert( i, auto );
            for ( int k = 0; k < m_Keys.Count; k++ ) {
                if ( m_Auto[k] ) Smooth( k );
            }
            return i;
        }

        /// <summary>Sets an auto key's tangents to the slope between its neighbours (flat at the ends).</summary>
        void Smooth( int i ) {
            Keyframe k = m_Keys[i];
            float slope = 0f;
            if ( i > 0 && i < m_Keys.Count - 1 ) {
                Keyframe prev = m_Keys[i - 1], next = m_Keys[i + 1];
                slope = ( next.value - prev.value ) / ( next.time - prev.time );
            }
            k.inTangent = k.outTangent = slope;
            m_Keys[i] = k;
        }

        public float Evaluate( float time ) {
            int n = m_Keys.Count;
            if ( n == 0 ) return 0f;
            if ( time <= m_Keys[0].time ) return m_Keys[0].value;
            if ( time >= m_Keys[n - 1].time ) return m_Keys[n - 1].value;
            int i = 1;
            while ( m_Keys[i].time < time ) i++;
            Keyframe a = m_Keys[i - 1], b = m_Keys[i];
            float dt = b.time - a.time;
            float t = ( time - a.time ) / dt;
            float t2 = t * t, t3 = t2 * t;
            return ( 2f * t3 - 3f * t2 + 1f ) * a.value + ( t3 - 2f * t2 + t ) * dt * a.outTangent
                + ( -2f * t3 + 3f * t2 ) * b.value + ( t3 - t2 ) * dt * b.inTangent;
        }
    }
}
