// Stand-in for the engine (UnityEngine): a plain colour gradient (linear between keys; white when unkeyed).
using System;

namespace UnityEngine {

    public struct GradientColorKey {
        public Color color;
        public float time;

        public GradientColorKey( Color col, float time ) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey {
        public float alpha;
        public float time;

        public GradientAlphaKey( float alpha, float time ) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];

        public void SetKeys( GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys ) {
            this.colorKeys = (GradientColorKey[])colorKeys.Clone();
            this.alphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
            Array.Sort( this.colorKeys, ( p, q ) => p.time.CompareTo( q.time ) );
            Array.Sort( this.alphaKeys, ( p, q ) => p.time.CompareTo( q.time ) );
        }

        public Color Evaluate( float time ) {
            Color c = Color.white;
            int n = colorKeys.Length;
            if ( n > 0 ) {
                int i = 0;
                while ( i < n && colorKeys[i].time < time ) i++;
                if ( i == 0 ) c = colorKeys[0].color;
                else if ( i == n ) c = colorKeys[n - 1].color;
                else {
                    GradientColorKey p = colorKeys[i - 1], q = colorKeys[i];
                    c = Color.Lerp( p.color, q.color, Mathf.InverseLerp( p.time, q.time, time ) );
                }
            }
            int m = alphaKeys.Length;
            if ( m > 0 ) {
                int i = 0;
                while ( i < m && alphaKeys[i].time < time ) i++;
                if ( i == 0 ) c.a = alphaKeys[0].alpha;
                else if ( i == m ) c.a = alphaKeys[m - 1].alpha;
                else {
                    GradientAlphaKey p = alphaKeys[i - 1], q = alphaKeys[i];
                    c.a = Mathf.Lerp( p.alpha, q.alpha, Mathf.InverseLerp( p.time, q.time, time ) );
                }
            } else {
                c.a = 1f;
            }
            return c;
        }
    }
}
