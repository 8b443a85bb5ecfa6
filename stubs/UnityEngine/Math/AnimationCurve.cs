// Stand-in for the engine (UnityEngine): an animation curve, kept as its keys; nothing is drawn with it.
using System.Collections.Generic;

namespace UnityEngine {

    public struct Keyframe {
        public float time;
        public float value;

        public Keyframe( float time, float value ) { this.time = time; this.value = value; }
    }

    public class AnimationCurve {
        private readonly List<Keyframe> keys = new List<Keyframe>();

        /// <summary>Adds a key in time order; returns its index.</summary>
        public int AddKey( float time, float value ) {
            int i = 0;
            while ( i < keys.Count && keys[i].time < time ) i++;
            keys.Insert( i, new Keyframe( time, value ) );
            return i;
        }
    }
}
