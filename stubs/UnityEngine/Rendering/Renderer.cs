// Stand-in for the engine (UnityEngine): renderers as plain holders of their materials and settings; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {

    public class Renderer : Component {
        private Material[] slots = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial {
            get { return slots.Length > 0 ? slots[0] : null; }
            set {
                Material[] next = slots.Length > 0 ? (Material[])slots.Clone() : new Material[1];
                next[0] = value;
                slots = next;
            }
        }

        public Material[] sharedMaterials {
            get { return (Material[])slots.Clone(); }
            set { slots = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        /// <summary>The first material as this renderer's own copy, made on the first read, as the engine does.</summary>
        public Material material {
            get {
                if ( slots.Length == 0 || slots[0] == null ) return null;
                if ( slots[0].owner != this ) sharedMaterial = Own( slots[0] );
                return slots[0];
            }
            set { sharedMaterial = value; }
        }

        /// <summary>All materials as this renderer's own copies (a new array on every read).</summary>
        public Material[] materials {
            get {
                Material[] next = (Material[])slots.Clone();
                for ( int i = 0; i < next.Length; i++ ) next[i] = Own( next[i] );
                slots = next;
                return (Material[])slots.Clone();
            }
            set { sharedMaterials = value; }
        }

        private Material Own( Material m ) {
            if ( m == null || m.owner == this ) return m;
            return new Material( m ) { name = m.name + " (Instance)", owner = this };
        }

        /// <summary>The world box of the object's mesh, or an empty box at its position without one.</summary>
        public Bounds bounds {
            get {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.mesh : null;
                if ( mesh == null ) return new Bounds( transform.position, Vector3.zero );
                Bounds local = mesh.bounds;
                Bounds world = new Bounds( transform.TransformPoint( local.center ), Vector3.zero );
                for ( int i = 0; i < 8; i++ ) {
                    Vector3 corner = local.center + Vector3.Scale( local.extents,
                        new Vector3( ( i & 1 ) == 0 ? -1f : 1f, ( i & 2 ) == 0 ? -1f : 1f, ( i & 4 ) == 0 ? -1f : 1f ) );
                    world.Encapsulate( transform.TransformPoint( corner ) );
                }
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer {
        private readonly Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

        public void SetBlendShapeWeight( int index, float value ) { blendShapeWeights[index] = value; }
    }

    public sealed class TrailRenderer : Renderer {
        public float time { get; set; } = 5f;

        /// <summary>Nothing is drawn, so there is no trail to remove.</summary>
        public void Clear() { }
    }

    public sealed class ParticleSystemRenderer : Renderer {
        public Material trailMaterial { get; set; }
    }

    public sealed class LineRenderer : Renderer {
        private Vector3[] positions = new Vector3[2];

        public bool useWorldSpace { get; set; } = true;
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; }
        public Gradient colorGradient { get; set; }

        /// <summary>Resizing keeps the points that fit.</summary>
        public int positionCount {
            get { return positions.Length; }
            set {
                Vector3[] next = new Vector3[value];
                System.Array.Copy( positions, next, System.Math.Min( value, positions.Length ) );
                positions = next;
            }
        }

        public void SetPosition( int index, Vector3 position ) { positions[index] = position; }

        /// <summary>Sets the first positionCount points from the array.</summary>
        public void SetPositions( Vector3[] points ) {
            Vector3[] next = (Vector3[])positions.Clone();
            System.Array.Copy( points, next, System.Math.Min( points.Length, next.Length ) );
            positions = next;
        }
    }

    /// <summary>Legacy 3D text: keeps its text.</summary>
    public sealed class TextMesh : Component {
        public string text { get; set; } = "";
    }
}
