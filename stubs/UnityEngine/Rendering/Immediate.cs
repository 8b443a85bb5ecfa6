// Stand-in for the engine (UnityEngine): GL, Graphics and Gizmos accept their calls and draw nothing.
namespace UnityEngine {

    public sealed class GL {
        public const int QUADS = 7;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin( int mode ) { }
        public static void End() { }
        public static void Color( Color c ) { }
        public static void Vertex3( float x, float y, float z ) { }
    }

    public class Graphics {
        /// <summary>
        /// Leaves dest unchanged, unlike Unity, which renders source into it through the material.
        /// </summary>
        public static void Blit( Texture source, RenderTexture dest, Material mat ) { }
    }

    public sealed class Gizmos {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine( Vector3 from, Vector3 to ) { }
        public static void DrawCube( Vector3 center, Vector3 size ) { }
        public static void DrawWireCube( Vector3 center, Vector3 size ) { }
        public static void DrawWireSphere( Vector3 center, float radius ) { }
    }
}
