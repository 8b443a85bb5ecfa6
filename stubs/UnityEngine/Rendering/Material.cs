// Stand-in for the engine (UnityEngine): Shader, Material and textures as plain holders of the values set on them.
using System.Collections.Generic;

namespace UnityEngine {

    public class Shader : Object {
        /// <summary>
        /// Any name gives a new Shader here, unlike Unity, which returns null when no shader of
        /// that name is found.
        /// </summary>
        public static Shader Find( string name ) { return new Shader { name = name }; }
    }

    public class Texture : Object { }

    public class RenderTexture : Texture { }

    public sealed class Sprite : Object { }

    public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1 }

    /// <summary>Keeps every colour, float, keyword and texture offset/scale set on it; draws nothing.</summary>
    public class Material : Object {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        /// <summary>The renderer that made this material as its own copy (Renderer.material), if any.</summary>
        internal Renderer owner;

        public Material( Shader shader ) {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material( Material source ) {
            shader = source.shader;
            name = source.name;
            globalIlluminationFlags = source.globalIlluminationFlags;
            colors = new Dictionary<string, Color>( source.colors );
            floats = new Dictionary<string, float>( source.floats );
            offsets = new Dictionary<string, Vector2>( source.offsets );
            scales = new Dictionary<string, Vector2>( source.scales );
            keywords = new HashSet<string>( source.keywords );
        }

        public Shader shader { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; }

        public Color color { get { return GetColor( "_Color" ); } set { SetColor( "_Color", value ); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset( "_MainTex" ); } set { SetTextureOffset( "_MainTex", value ); } }
        public Vector2 mainTextureScale { get { return GetTextureScale( "_MainTex" ); } set { SetTextureScale( "_MainTex", value ); } }

        /// <summary>An unset colour reads as white, the usual shader default.</summary>
        public Color GetColor( string name ) {
            Color c;
            return colors.TryGetValue( name, out c ) ? c : Color.white;
        }

        public void SetColor( string name, Color value ) { colors[name] = value; }

        public float GetFloat( string name ) {
            float f;
            return floats.TryGetValue( name, out f ) ? f : 0f;
        }

        public void SetFloat( string name, float value ) { floats[name] = value; }

        public Vector2 GetTextureOffset( string name ) {
            Vector2 v;
            return offsets.TryGetValue( name, out v ) ? v : Vector2.zero;
        }

        public void SetTextureOffset( string name, Vector2 value ) { offsets[name] = value; }

        public Vector2 GetTextureScale( string name ) {
            Vector2 v;
            return scales.TryGetValue( name, out v ) ? v : Vector2.one;
        }

        public void SetTextureScale( string name, Vector2 value ) { scales[name] = value; }

        public void EnableKeyword( string keyword ) { keywords.Add( keyword ); }

        /// <summary>Nothing is drawn; the pass is always accepted.</summary>
        public bool SetPass( int pass ) { return true; }
    }
}
