// Stand-in for the engine (UnityEngine): the base of every engine object, with the destroyed-equals-null rule.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public class Object {
        private static int nextId;
        private int instanceId;
        private string objectName = "";
        internal bool destroyed;

        public string name {
            get {
                Component c = this as Component;
                return (object)c != null && (object)c.gameObjectRef != null ? c.gameObjectRef.name : objectName;
            }
            set {
                Component c = this as Component;
                if ( (object)c != null && (object)c.gameObjectRef != null ) c.gameObjectRef.name = value;
                else objectName = value;
            }
        }

        public int GetInstanceID() {
            if ( instanceId == 0 ) instanceId = ++nextId;
            return instanceId;
        }

        /// <summary>A field-by-field copy with its own instance id (Instantiate of a plain object such as a Material).</summary>
        internal Object ShallowCopy() {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = 0;
            return copy;
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals( object other ) { return this == other as Object; }
        public override int GetHashCode() { return GetInstanceID(); }

        #region Null rule

        internal static bool Alive( Object o ) { return (object)o != null && !o.destroyed; }

        public static bool operator ==( Object x, Object y ) {
            bool ax = Alive( x ), ay = Alive( y );
            if ( !ax || !ay ) return ax == ay;
            return ReferenceEquals( x, y );
        }

        public static bool operator !=( Object x, Object y ) { return !( x == y ); }

        public static implicit operator bool( Object o ) { return Alive( o ); }

        #endregion

        #region Instantiate and Destroy

        public static T Instantiate<T>( T original ) where T : Object {
            Transform src = Clone.TransformOf( original );
            T copy = Clone.Make( original, null );
            Transform dst = Clone.TransformOf( copy );
            if ( src != null ) dst.SetPositionAndRotation( src.position, src.rotation );
            return Clone.Finish( copy );
        }

        public static T Instantiate<T>( T original, Transform parent ) where T : Object {
            return Clone.Finish( Clone.Make( original, parent ) );
        }

        public static T Instantiate<T>( T original, Vector3 position, Quaternion rotation ) where T : Object {
            T copy = Clone.Make( original, null );
            Transform dst = Clone.TransformOf( copy );
            if ( dst != null ) dst.SetPositionAndRotation( position, rotation );
            return Clone.Finish( copy );
        }

        /// <summary>Ends the object at the end of this frame, or t seconds (scaled) from now.</summary>
        public static void Destroy( Object obj, float t = 0f ) {
            if ( !Alive( obj ) ) return;
            World.QueueDestroy( obj, t );
        }

        public static void DestroyObject( Object obj, float t = 0f ) { Destroy( obj, t ); }

        public static void DontDestroyOnLoad( Object target ) {
            GameObject go = target as GameObject;
            if ( go == null && target is Component ) go = ( (Component)target ).gameObject;
            // This stub marks the root of a child object as kept; Unity only accepts root objects
            // and otherwise logs a warning and keeps nothing.
            if ( go != null ) go.transform.root.gameObject.kept = true;
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType( typeof( T ) ); }

        public static Object FindObjectOfType( Type type ) {
            foreach ( Object o in World.FindActive( type ) ) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            List<T> found = new List<T>();
            foreach ( Object o in World.FindActive( typeof( T ) ) ) found.Add( (T)o );
            return found.ToArray();
        }

        #endregion
    }
}
