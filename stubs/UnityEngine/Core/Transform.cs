// Stand-in for the engine (UnityEngine): Transform (hierarchy, local and world pose) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

    /// <summary>
    /// Unity's Transform has members this stub lacks, such as right, localToWorldMatrix, IsChildOf,
    /// DetachChildren and the sibling-index methods.
    /// </summary>
    public class Transform : Component, IEnumerable {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos = Vector3.zero;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        #region Local pose

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 localEulerAngles {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler( value ); }
        }

        #endregion

        #region World pose

        public Vector3 position {
            get { return (object)parentRef == null ? localPos : parentRef.TransformPoint( localPos ); }
            set { localPos = (object)parentRef == null ? value : parentRef.InverseTransformPoint( value ); }
        }

        public Quaternion rotation {
            get { return (object)parentRef == null ? localRot : parentRef.rotation * localRot; }
            set { localRot = (object)parentRef == null ? value : Quaternion.Inverse( parentRef.rotation ) * value; }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler( value ); }
        }

        /// <summary>The world scale, ignoring the skew a rotated parent with uneven scale would give.</summary>
        public Vector3 lossyScale {
            get { return (object)parentRef == null ? localScl : Vector3.Scale( parentRef.lossyScale, localScl ); }
        }

        public Vector3 forward {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation( value ); }
        }

        public Vector3 up {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation( Vector3.up, value ); }
        }

        public void SetPositionAndRotation( Vector3 position, Quaternion rotation ) {
            this.position = position;
            this.rotation = rotation;
        }

        #endregion

        #region Conversions

        public Vector3 TransformPoint( Vector3 position ) {
            Vector3 p = localPos + localRot * Vector3.Scale( localScl, position );
            return (object)parentRef == null ? p : parentRef.TransformPoint( p );
        }

        public Vector3 InverseTransformPoint( Vector3 position ) {
            Vector3 p = (object)parentRef == null ? position : parentRef.InverseTransformPoint( position );
            p = Quaternion.Inverse( localRot ) * ( p - localPos );
            return new Vector3( Div( p.x, localScl.x ), Div( p.y, localScl.y ), Div( p.z, localScl.z ) );
        }

        public Vector3 TransformDirection( Vector3 direction ) { return rotation * direction; }

        private static float Div( float a, float b ) { return b == 0f ? 0f : a / b; }

        #endregion

        #region Moving

        public void Translate( Vector3 translation ) { position += TransformDirection( translation ); }
        public void Translate( float x, float y, float z ) { Translate( new Vector3( x, y, z ) ); }

        public void Rotate( Vector3 eulers ) { localRot = localRot * Quaternion.Euler( eulers ); }
        public void Rotate( float xAngle, float yAngle, float zAngle ) { Rotate( new Vector3( xAngle, yAngle, zAngle ) ); }
        public void Rotate( Vector3 axis, float angle ) { localRot = localRot * Quaternion.AngleAxis( angle, axis ); }

        public void LookAt( Vector3 worldPosition ) { LookAt( worldPosition, Vector3.up ); }

        public void LookAt( Vector3 worldPosition, Vector3 worldUp ) {
            Vector3 dir = worldPosition - position;
            if ( dir.sqrMagnitude > 0f ) rotation = Quaternion.LookRotation( dir, worldUp );
        }

        public void LookAt( Transform target ) { LookAt( target.position, Vector3.up ); }

        #endregion

        #region Hierarchy

        public Transform parent {
            get { return parentRef; }
            set { SetParent( value, true ); }
        }

        public Transform root {
            get {
                Transform t = this;
                while ( (object)t.parentRef != null ) t = t.parentRef;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild( int index ) { return children[index]; }

        public void SetParent( Transform p ) { SetParent( p, true ); }

        public void SetParent( Transform p, bool worldPositionStays ) {
            if ( p == this || (object)p == parentRef ) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            World.ChangeHierarchy( this, () => {
                if ( (object)parentRef != null ) parentRef.children.Remove( this );
                parentRef = p;
                if ( p != null ) p.children.Add( this );
            } );
            if ( !worldPositionStays ) return;
            SetPositionAndRotation( pos, rot );
            Vector3 ps = (object)parentRef == null ? Vector3.one : parentRef.lossyScale;
            localScl = new Vector3( Div( scale.x, ps.x ), Div( scale.y, ps.y ), Div( scale.z, ps.z ) );
        }

        /// <summary>A child by name, or by a path "a/b" of names below this transform.</summary>
        public Transform Find( string n ) {
            Transform t = this;
            foreach ( string part in n.Split( '/' ) ) {
                Transform next = null;
                foreach ( Transform c in t.children ) {
                    if ( c.name == part ) { next = c; break; }
                }
                if ( next == null ) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        #endregion
    }

    /// <summary>
    /// In this stub RectTransform adds nothing to Transform, unlike Unity's, which has anchors,
    /// pivot, sizeDelta and rect.
    /// </summary>
    public sealed class RectTransform : Transform {
    }
}
