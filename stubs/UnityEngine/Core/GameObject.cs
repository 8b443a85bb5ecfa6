// Stand-in for the engine (UnityEngine): a plain game object holding its components, active state, layer and tag.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool kept;
        private Transform transformRef;

        public GameObject() : this( "New Game Object" ) { }

        public GameObject( string name ) : this( name, null ) { }

        public GameObject( string name, params Type[] components ) {
            this.name = name;
            World.objects.Add( this );
            transformRef = (Transform)World.Attach( this, typeof( Transform ), false );
            if ( components == null ) return;
            foreach ( Type t in components ) AddComponent( t );
        }

        public Transform transform { get { return transformRef; } }

        /// <summary>
        /// This stub keeps any int; Unity only accepts layers 0 to 31 and reports an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// This stub accepts any string as a tag; Unity throws for a tag not defined in the Tag
        /// Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// This stub just gives false for an undefined tag; Unity also logs an error for it.
        /// </summary>
        public bool CompareTag( string tag ) { return this.tag == tag; }

        #region Active state

        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy {
            get {
                if ( destroyed ) return false;
                for ( Transform t = transformRef; (object)t != null; t = t.parentRef ) {
                    if ( !t.gameObjectRef.activeFlag ) return false;
                }
                return true;
            }
        }

        public void SetActive( bool value ) {
            if ( activeFlag == value || destroyed ) return;
            World.ChangeHierarchy( transformRef, () => activeFlag = value );
        }

        #endregion

        #region Components

        public T AddComponent<T>() where T : Component { return (T)AddComponent( typeof( T ) ); }

        public Component AddComponent( Type componentType ) {
            if ( typeof( Transform ).IsAssignableFrom( componentType ) ) return componentType.IsInstanceOfType( transformRef ) ? transformRef : ReplaceTransform( componentType );
            return World.Attach( this, componentType, true );
        }

        /// <summary>Adding a RectTransform turns the plain Transform into one, keeping pose and hierarchy.</summary>
        private Transform ReplaceTransform( Type type ) {
            Transform old = transformRef;
            Transform t = (Transform)World.Attach( this, type, false );
            components.Remove( t );
            components[components.IndexOf( old )] = t;
            World.components.Remove( old );
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            t.parentRef = old.parentRef;
            if ( (object)t.parentRef != null ) t.parentRef.children[t.parentRef.children.IndexOf( old )] = t;
            foreach ( Transform child in old.children ) child.parentRef = t;
            t.children.AddRange( old.children );
            t.awoken = old.awoken;
            old.destroyed = true;
            transformRef = t;
            return t;
        }

        public T GetComponent<T>() {
            foreach ( Component c in components ) {
                if ( c is T t && !c.destroyed ) return t;
            }
            return default( T );
        }

        public Component GetComponent( Type type ) {
            foreach ( Component c in components ) {
                if ( type.IsInstanceOfType( c ) && !c.destroyed ) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() {
            List<T> found = new List<T>();
            foreach ( Component c in components ) {
                if ( c is T t && !c.destroyed ) found.Add( t );
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>( bool includeInactive = false ) {
            T[] all = GetComponentsInChildren<T>( includeInactive );
            return all.Length > 0 ? all[0] : default( T );
        }

        public T[] GetComponentsInChildren<T>( bool includeInactive = false ) {
            List<T> found = new List<T>();
            Collect( transformRef, includeInactive, found );
            return found.ToArray();
        }

        private static void Collect<T>( Transform t, bool includeInactive, List<T> found ) {
            if ( !includeInactive && !t.gameObjectRef.activeInHierarchy ) return;
            found.AddRange( t.gameObjectRef.GetComponents<T>() );
            foreach ( Transform child in t.children.ToArray() ) Collect( child, includeInactive, found );
        }

        public T GetComponentInParent<T>() {
            for ( Transform t = transformRef; (object)t != null; t = t.parentRef ) {
                if ( !t.gameObjectRef.activeInHierarchy ) continue;
                T found = t.gameObjectRef.GetComponent<T>();
                if ( found != null ) return found;
            }
            return default( T );
        }

        #endregion

        #region Find

        /// <summary>The first active object with that name (a path "a/b" looks below a root named a).</summary>
        public static GameObject Find( string name ) {
            // This stub strips a leading '/', so it does not limit the search to roots as Unity
            // does, and only the listed parents are matched, so the first part of the path need
            // not be a root.
            string[] parts = name.TrimStart( '/' ).Split( '/' );
            foreach ( GameObject go in World.objects.ToArray() ) {
                if ( go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1] ) continue;
                if ( parts.Length == 1 ) return go;
                Transform t = go.transform;
                bool match = true;
                for ( int i = parts.Length - 2; i >= 0 && match; i-- ) {
                    t = t.parentRef;
                    match = (object)t != null && t.name == parts[i];
                }
                if ( match ) return go;
            }
            return null;
        }

        /// <summary>
        /// This stub gives null for an undefined tag; Unity throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag( string tag ) {
            foreach ( GameObject go in World.objects.ToArray() ) {
                if ( !go.destroyed && go.activeInHierarchy && go.tag == tag ) return go;
            }
            return null;
        }

        #endregion
    }
}
