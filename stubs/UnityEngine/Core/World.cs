// Stand-in for the engine (UnityEngine): the registry of live objects and the lifecycle messages found by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

    /// <summary>Every live game object and component, and the sending of engine messages to them.</summary>
    internal static class World {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        private static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<Type, Dictionary<(string, int), MethodInfo>> methodCache = new Dictionary<Type, Dictionary<(string, int), MethodInfo>>();

        #region Messages

        /// <summary>The instance method of that name and parameter count, declared on the type or a base, any access.</summary>
        internal static MethodInfo FindMethod( Type type, string name, int parameters ) {
            Dictionary<(string, int), MethodInfo> byName;
            if ( !methodCache.TryGetValue( type, out byName ) ) methodCache[type] = byName = new Dictionary<(string, int), MethodInfo>();
            (string, int) key = ( name, parameters );
            MethodInfo found;
            if ( byName.TryGetValue( key, out found ) ) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for ( Type t = type; t != null && found == null; t = t.BaseType ) {
                foreach ( MethodInfo m in t.GetMethods( flags ) ) {
                    if ( m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition ) { found = m; break; }
                }
            }
            byName[key] = found;
            return found;
        }

        internal static bool Has( Component c, string message, int parameters = 0 ) { return FindMethod( c.GetType(), message, parameters ) != null; }

        /// <summary>Calls the message if the component has it; an exception is logged, not thrown.</summary>
        internal static void Send( Component c, string message, params object[] args ) {
            MethodInfo m = FindMethod( c.GetType(), message, args.Length );
            if ( m == null ) return;
            Call( c, m, args );
        }

        internal static object Call( object target, MethodInfo m, object[] args ) {
            try {
                return m.Invoke( target, args );
            } catch ( TargetInvocationException e ) {
                Debug.LogException( e.InnerException ?? e );
            } catch ( Exception e ) {
                Debug.LogException( e );
            }
            return null;
        }

        #endregion

        #region Components

        /// <summary>Creates a component on the object; sends Awake/OnEnable when asked and the object is active.</summary>
        internal static Component Attach( GameObject go, Type type, bool sendMessages ) {
            if ( sendMessages ) {
                foreach ( RequireComponent r in type.GetCustomAttributes( typeof( RequireComponent ), true ) ) {
                    foreach ( Type needed in new[] { r.m_Type0, r.m_Type1 } ) {
                        if ( needed != null && go.GetComponent( needed ) == null ) go.AddComponent( needed );
                    }
                }
            }
            Component c = Create( type );
            c.gameObjectRef = go;
            go.components.Add( c );
            components.Add( c );
            Serializer.Fill( c );
            if ( sendMessages && go.activeInHierarchy ) Wake( c );
            return c;
        }

        private static Component Create( Type type ) {
            ConstructorInfo ctor = type.GetConstructor( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null );
            if ( ctor != null ) return (Component)ctor.Invoke( null );
            // A script without a parameterless constructor: the engine skips its initialisers too, but not its own
            // enabled flag.
            Component c = (Component)RuntimeHelpers.GetUninitializedObject( type );
            if ( c is Behaviour ) ( (Behaviour)c ).enabledFlag = true;
            return c;
        }

        /// <summary>Awake once, then OnEnable if it is enabled.</summary>
        internal static void Wake( Component c ) {
            if ( !c.awoken ) {
                c.awoken = true;
                Send( c, "Awake" );
            }
            Refresh( c );
        }

        /// <summary>Sends OnEnable or OnDisable when the component's running state changed.</summary>
        internal static void Refresh( Component c ) {
            bool should = !c.destroyed && c.awoken && c.IsEnabledSelf && c.gameObjectRef.activeInHierarchy;
            if ( should == c.live ) return;
            c.live = should;
            Send( c, should ? "OnEnable" : "OnDisable" );
        }

        /// <summary>Runs a change of active state or parent and sends the messages of the objects it (de)activated.</summary>
        internal static void ChangeHierarchy( Transform t, Action change ) {
            List<Transform> all = new List<Transform>();
            Collect( t, all );
            bool[] before = new bool[all.Count];
            for ( int i = 0; i < all.Count; i++ ) before[i] = all[i].gameObjectRef.activeInHierarchy;
            change();
            for ( int i = 0; i < all.Count; i++ ) {
                GameObject go = all[i].gameObjectRef;
                if ( go.destroyed || go.activeInHierarchy == before[i] ) continue;
                foreach ( Component c in go.components.ToArray() ) {
                    if ( c.destroyed ) continue;
                    if ( before[i] ) {
                        Refresh( c );
                        if ( c is MonoBehaviour ) Coroutines.StopOwner( (MonoBehaviour)c );
                    } else if ( go.activeInHierarchy ) {
                        Wake( c );
                    }
                }
            }
        }

        internal static void Collect( Transform t, List<Transform> all ) {
            all.Add( t );
            foreach ( Transform c in t.children ) Collect( c, all );
        }

        internal static IEnumerable<Object> FindActive( Type type ) {
            if ( typeof( GameObject ).IsAssignableFrom( type ) ) {
                foreach ( GameObject go in objects.ToArray() ) {
                    if ( go.activeInHierarchy ) yield return go;
                }
                yield break;
            }
            foreach ( Component c in components.ToArray() ) {
                if ( !c.destroyed && type.IsInstanceOfType( c ) && c.gameObjectRef.activeInHierarchy ) yield return c;
            }
        }

        #endregion

        #region Frame phases

        /// <summary>Sends a per-frame message to every running component that has had its Start.</summary>
        internal static void Broadcast( string message ) {
            foreach ( Component c in components.ToArray() ) {
                if ( c.live && c.started && !c.destroyed && Has( c, message ) ) Send( c, message );
            }
        }

        /// <summary>Start for every running component that has not had it yet, including ones those Starts create.</summary>
        internal static void StartPending() {
            bool any = true;
            while ( any ) {
                any = false;
                foreach ( Component c in components.ToArray() ) {
                    if ( !c.live || c.started || c.destroyed ) continue;
                    c.started = true;
                    any = true;
                    Send( c, "Start" );
                }
            }
        }

        #endregion

        #region Destroying

        internal static void QueueDestroy( Object obj, float t ) {
            destroyQueue.Add( new KeyValuePair<Object, double>( obj, t > 0f ? Time.timeExact + t : double.MinValue ) );
        }

        /// <summary>Destroys what is due at this end of frame.</summary>
        internal static void RunDestroyQueue() {
            foreach ( KeyValuePair<Object, double> entry in destroyQueue.ToArray() ) {
                if ( entry.Value > Time.timeExact + 1e-6 ) continue;
                destroyQueue.Remove( entry );
                DestroyNow( entry.Key );
            }
        }

        internal static void DestroyNow( Object obj ) {
            if ( !Object.Alive( obj ) ) return;
            GameObject go = obj as GameObject;
            if ( go == null ) {
                Component c = obj as Component;
                if ( c == null ) { obj.destroyed = true; return; }
                // In this stub, destroying a Transform destroys its whole game object. Unity
                // refuses to destroy a Transform and logs an error that asks for the game object
                // to be destroyed instead.
                if ( c is Transform ) { Destroy( new[] { c.gameObjectRef } ); return; }
                Destroy( new[] { c } );
                return;
            }
            List<Transform> all = new List<Transform>();
            Collect( go.transform, all );
            Destroy( all.ConvertAll( t => t.gameObjectRef ).ToArray() );
        }

        private static void Destroy( GameObject[] gos ) {
            List<Component> all = new List<Component>();
            foreach ( GameObject go in gos ) all.AddRange( go.components );
            Destroy( all.ToArray() );
            foreach ( GameObject go in gos ) {
                go.destroyed = true;
                objects.Remove( go );
            }
            Transform root = gos[0].transform;
            if ( (object)root.parentRef != null ) {
                root.parentRef.children.Remove( root );
                root.parentRef = null;
            }
        }

        private static void Destroy( Component[] cs ) {
            foreach ( Component c in cs ) {
                if ( c.destroyed ) continue;
                if ( c.live ) {
                    c.live = false;
                    Send( c, "OnDisable" );
                }
                if ( c is MonoBehaviour ) {
                    Coroutines.StopOwner( (MonoBehaviour)c );
                    Invokes.Cancel( (MonoBehaviour)c, null );
                }
            }
            foreach ( Component c in cs ) {
                if ( c.destroyed ) continue;
                c.destroyed = true;
                if ( c.awoken ) Send( c, "OnDestroy" );
                components.Remove( c );
                if ( !( c is Transform ) ) c.gameObjectRef.components.Remove( c );
            }
        }

        /// <summary>Ends every root object (the kept ones too when asked) right away.</summary>
        internal static void EndAll( bool kept ) {
            foreach ( GameObject go in objects.ToArray() ) {
                if ( !go.destroyed && (object)go.transform.parentRef == null && ( kept || !go.kept ) ) DestroyNow( go );
            }
            if ( !kept ) return;
            destroyQueue.Clear();
            objects.Clear();
            components.Clear();
        }

        #endregion
    }
}
