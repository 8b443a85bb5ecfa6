// Stand-in for the engine (UnityEngine): Component and Behaviour, the parts every script and engine part sits on.

namespace UnityEngine {

    public class Component : Object {
        internal GameObject gameObjectRef;
        internal bool awoken;
        internal bool started;
        internal bool live;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return (object)gameObjectRef != null ? gameObjectRef.transform : null; } }

        public string tag {
            get { return gameObjectRef.tag; }
            set { gameObjectRef.tag = value; }
        }

        public bool CompareTag( string tag ) { return gameObjectRef.tag == tag; }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
        public T GetComponentInChildren<T>( bool includeInactive = false ) { return gameObjectRef.GetComponentInChildren<T>( includeInactive ); }
        public T[] GetComponentsInChildren<T>( bool includeInactive = false ) { return gameObjectRef.GetComponentsInChildren<T>( includeInactive ); }
        public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }

        /// <summary>Whether the engine counts this component as running (Behaviour adds its enabled flag).</summary>
        internal virtual bool IsEnabledSelf { get { return true; } }
    }

    public class Behaviour : Component {
        internal bool enabledFlag = true;

        public bool enabled {
            get { return enabledFlag; }
            set {
                if ( enabledFlag == value ) return;
                enabledFlag = value;
                World.Refresh( this );
            }
        }

        /// <summary>True from just before OnEnable to just before OnDisable, so false in an Awake that runs first, as in the engine.</summary>
        public bool isActiveAndEnabled { get { return live; } }

        internal override bool IsEnabledSelf { get { return enabledFlag; } }
    }
}
