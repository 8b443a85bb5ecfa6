// Stand-in for the engine (UnityEngine): a camera as its settings and its perspective projection; nothing is drawn.
using System;

namespace UnityEngine {

    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1 }

    public sealed class Camera : Behaviour {
        public float fieldOfView { get; set; } = 60f;
        public float farClipPlane { get; set; } = 1000f;
        public float aspect { get; set; } = 1f;
        public Color backgroundColor { get; set; } = new Color( 0.19f, 0.3f, 0.47f, 0f );
        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>The enabled camera on the active object tagged MainCamera, or null.</summary>
        public static Camera main {
            get {
                GameObject go = GameObject.FindGameObjectWithTag( "MainCamera" );
                Camera cam = go != null ? go.GetComponent<Camera>() : null;
                return cam != null && cam.enabled ? cam : null;
            }
        }

        /// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint( Vector3 position ) {
            Vector3 local = Quaternion.Inverse( transform.rotation ) * ( position - transform.position );
            float halfHeight = (float)Math.Tan( fieldOfView * Mathf.Deg2Rad * 0.5f ) * local.z;
            return new Vector3( 0.5f + 0.5f * local.x / ( halfHeight * aspect ), 0.5f + 0.5f * local.y / halfHeight, local.z );
        }
    }
}
