// Stand-in for the engine (UnityEngine): LayerMask and the layer names (built-in ones plus those the host names).
namespace UnityEngine {

    public struct LayerMask {
        private static readonly string[] names = new string[32];
        private int mask;

        static LayerMask() { Builtin(); }

        public int value {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int( LayerMask m ) { return m.mask; }
        public static implicit operator LayerMask( int v ) { return new LayerMask { mask = v }; }

        /// <summary>Host hook: names a layer (0-31).</summary>
        public static void SetLayerName( int layer, string name ) { names[layer] = name; }

        public static int NameToLayer( string layerName ) {
            for ( int i = 0; i < 32; i++ ) {
                if ( names[i] == layerName ) return i;
            }
            return -1;
        }

        private static void Builtin() {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }
    }
}
