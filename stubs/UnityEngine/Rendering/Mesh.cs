// Stand-in for the engine (UnityEngine): Mesh and MeshFilter as plain holders of the geometry set on them.
namespace UnityEngine {

    public sealed class Mesh : Object {
        private Vector3[] vertexArray = new Vector3[0];

        /// <summary>Setting the vertices recomputes the bounds, as the engine does.</summary>
        public Vector3[] vertices {
            get { return (Vector3[])vertexArray.Clone(); }
            set {
                vertexArray = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public Vector2[] uv { get; set; }
        public Vector4[] tangents { get; set; }
        public Color32[] colors32 { get; set; }
        public int[] triangles { get; set; }
        public Bounds bounds { get; private set; }

        private void RecalculateBounds() {
            if ( vertexArray.Length == 0 ) { bounds = new Bounds(); return; }
            Bounds b = new Bounds( vertexArray[0], Vector3.zero );
            foreach ( Vector3 v in vertexArray ) b.Encapsulate( v );
            bounds = b;
        }

        /// <summary>Nothing is lit, so normals are not kept.</summary>
        public void RecalculateNormals() { }
    }

    public sealed class MeshFilter : Component {
        public Mesh mesh { get; set; }
    }
}
