// Stand-in for the engine (UnityEngine): the serializer's part in creating and cloning components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine {

    /// <summary>Which fields the engine serializes, and the empty instances it gives them on creation.</summary>
    internal static class Serializer {
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();
        private static readonly Assembly engine = typeof( Object ).Assembly;

        /// <summary>
        /// The fields an instance keeps: for the project's types those the engine serializes (public or
        /// [SerializeField], not static, readonly or [NonSerialized]); for the stand-ins' own types every field.
        /// The core's own bookkeeping in Object, Component, Behaviour and MonoBehaviour is not included.
        /// </summary>
        internal static List<FieldInfo> FieldsOf( Type type ) {
            List<FieldInfo> list;
            if ( cache.TryGetValue( type, out list ) ) return list;
            list = new List<FieldInfo>();
            for ( Type t = type; t != null && t != typeof( object ) && t != typeof( Object ) && t != typeof( Component )
                    && t != typeof( Behaviour ) && t != typeof( MonoBehaviour ); t = t.BaseType ) {
                bool own = t.Assembly == engine;
                foreach ( FieldInfo f in t.GetFields( Fields ) ) {
                    if ( own || IsSerialized( f ) ) list.Add( f );
                }
            }
            cache[type] = list;
            return list;
        }

        private static bool IsSerialized( FieldInfo f ) {
            if ( f.IsInitOnly || f.IsLiteral || f.IsDefined( typeof( NonSerializedAttribute ), false ) ) return false;
            return ( f.IsPublic || f.IsDefined( typeof( SerializeField ), false ) ) && SerializableType( f.FieldType, true );
        }

        private static bool IsList( Type t ) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof( List<> ); }

        /// <summary>The field types the engine serializes: values, strings, engine objects, one-level arrays and lists of those, [Serializable] classes.</summary>
        private static bool SerializableType( Type t, bool collection ) {
            if ( t.IsPrimitive || t.IsEnum || t == typeof( string ) || typeof( Object ).IsAssignableFrom( t ) ) return true;
            if ( t.IsArray ) return collection && t.GetArrayRank() == 1 && SerializableType( t.GetElementType(), false );
            if ( IsList( t ) ) return collection && SerializableType( t.GetGenericArguments()[0], false );
            // Any struct counts as serialized here. Unity serializes a project's own struct only
            // when it carries [Serializable], and handles its built-in value types such as Vector3
            // itself.
            if ( t.IsValueType || typeof( UnityEventBase ).IsAssignableFrom( t ) ) return true;
            return t.IsClass && !t.IsAbstract && !typeof( Delegate ).IsAssignableFrom( t ) && t.IsDefined( typeof( SerializableAttribute ), false );
        }

        /// <summary>Whether the engine makes an instance of this type for a null serialized field.</summary>
        private static bool Fillable( Type t ) {
            return t.IsArray || IsList( t ) || ( t.IsClass && !t.IsAbstract && !typeof( Object ).IsAssignableFrom( t ) && t != typeof( string ) );
        }

        /// <summary>Gives every null serialized array, list, UnityEvent and [Serializable] class field an empty instance.</summary>
        internal static void Fill( object target, int depth = 0 ) {
            if ( depth > 7 ) return;
            foreach ( FieldInfo f in FieldsOf( target.GetType() ) ) {
                if ( !IsSerialized( f ) || f.GetValue( target ) != null || !Fillable( f.FieldType ) ) continue;
                object v = New( f.FieldType );
                f.SetValue( target, v );
                if ( !f.FieldType.IsArray && !( v is IList ) ) Fill( v, depth + 1 );
            }
        }

        internal static object New( Type t ) {
            if ( t.IsArray ) return Array.CreateInstance( t.GetElementType(), 0 );
            ConstructorInfo ctor = t.GetConstructor( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null );
            return ctor != null ? ctor.Invoke( null ) : RuntimeHelpers.GetUninitializedObject( t );
        }
    }

    /// <summary>Instantiate: clones an object, or a whole hierarchy with references inside it pointed at the clones.</summary>
    internal static class Clone {
        internal static Transform TransformOf( Object o ) {
            if ( o is GameObject ) return ( (GameObject)o ).transform;
            if ( o is Component ) return ( (Component)o ).transform;
            return null;
        }

        /// <summary>Builds the clone without messages (under parent, keeping the original's local pose).</summary>
        internal static T Make<T>( T original, Transform parent ) where T : Object {
            if ( !Object.Alive( original ) ) throw new ArgumentException( "The Object you want to instantiate is null." );
            Transform src = TransformOf( original );
            if ( src == null ) {
                T copy = (T)original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>( ReferenceEqualityComparer.Instance );
            GameObject root = Build( src, parent, map );
            root.name = src.name + "(Clone)";
            foreach ( KeyValuePair<Object, Object> pair in map ) {
                if ( !( pair.Key is Component ) || pair.Key is Transform ) continue;
                foreach ( FieldInfo f in Serializer.FieldsOf( pair.Key.GetType() ) ) {
                    f.SetValue( pair.Value, Copy( f.GetValue( pair.Key ), map, 0 ) );
                }
            }
            return (T)map[original];
        }

        /// <summary>Sends Awake/OnEnable to the clone's active parts.</summary>
        internal static T Finish<T>( T copy ) where T : Object {
            Transform t = TransformOf( copy );
            if ( t == null || !t.gameObjectRef.activeInHierarchy ) return copy;
            List<Transform> all = new List<Transform>();
            World.Collect( t, all );
            foreach ( Transform x in all ) {
                if ( !x.gameObjectRef.activeInHierarchy ) continue;
                foreach ( Component c in x.gameObjectRef.components.ToArray() ) {
                    if ( !c.destroyed ) World.Wake( c );
                }
            }
            return copy;
        }

        private static GameObject Build( Transform src, Transform parent, Dictionary<Object, Object> map ) {
            GameObject o = src.gameObjectRef;
            GameObject go = new GameObject( o.name );
            go.activeFlag = o.activeFlag;
            go.layer = o.layer;
            go.tag = o.tag;
            if ( src.GetType() != typeof( Transform ) ) go.AddComponent( src.GetType() );
            map[o] = go;
            map[src] = go.transform;
            if ( parent != null ) {
                go.transform.parentRef = parent;
                parent.children.Add( go.transform );
            }
            go.transform.localPosition = src.localPosition;
            go.transform.localRotation = src.localRotation;
            go.transform.localScale = src.localScale;
            foreach ( Component c in o.components ) {
                if ( c is Transform || c.destroyed ) continue;
                Component copy = World.Attach( go, c.GetType(), false );
                if ( c is Behaviour ) ( (Behaviour)copy ).enabledFlag = ( (Behaviour)c ).enabledFlag;
                map[c] = copy;
            }
            foreach ( Transform child in src.children ) Build( child, go.transform, map );
            return go;
        }

        /// <summary>A field value for the clone: references into the hierarchy remapped, collections and serializable classes copied.</summary>
        private static object Copy( object v, Dictionary<Object, Object> map, int depth ) {
            if ( v == null || depth > 7 ) return v;
            Object o = v as Object;
            if ( o != null ) {
                Object mapped;
                return map.TryGetValue( o, out mapped ) ? mapped : o;
            }
            Type t = v.GetType();
            if ( t.IsPrimitive || t.IsEnum || v is string ) return v;
            if ( v is Array ) {
                Array a = (Array)( (Array)v ).Clone();
                for ( int i = 0; i < a.Length; i++ ) a.SetValue( Copy( a.GetValue( i ), map, depth + 1 ), i );
                return a;
            }
            if ( v is Delegate ) return Rebind( (Delegate)v, map );
            if ( t.IsGenericType && t.GetGenericTypeDefinition() == typeof( List<> ) ) {
                IList list = (IList)Activator.CreateInstance( t );
                foreach ( object e in (IList)v ) list.Add( Copy( e, map, depth + 1 ) );
                return list;
            }
            if ( v is IDictionary ) {
                IDictionary d = (IDictionary)Activator.CreateInstance( t );
                foreach ( DictionaryEntry e in (IDictionary)v ) d[e.Key] = Copy( e.Value, map, depth + 1 );
                return d;
            }
            if ( v is UnityEventBase ) return ( (UnityEventBase)v ).CloneWith( d => Rebind( d, map ) );
            if ( t.IsValueType ? !HasReferences( t ) : !t.IsDefined( typeof( SerializableAttribute ), false ) ) return v;
            object copy = t.IsValueType ? v : Serializer.New( t );
            foreach ( FieldInfo f in Serializer.FieldsOf( t ) ) f.SetValue( copy, Copy( f.GetValue( v ), map, depth + 1 ) );
            return copy;
        }

        private static readonly Dictionary<Type, bool> hasReferences = new Dictionary<Type, bool>();

        /// <summary>Whether a struct holds reference fields (at any depth) that the copy may need to remap.</summary>
        private static bool HasReferences( Type t ) {
            bool has;
            if ( hasReferences.TryGetValue( t, out has ) ) return has;
            hasReferences[t] = false;
            foreach ( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic ) ) {
                Type ft = f.FieldType;
                if ( ft.IsPrimitive || ft.IsEnum ) continue;
                if ( !ft.IsValueType || HasReferences( ft ) ) { has = true; break; }
            }
            hasReferences[t] = has;
            return has;
        }

        private static Delegate Rebind( Delegate d, Dictionary<Object, Object> map ) {
            Object target = d.Target as Object;
            Object mapped;
            if ( target == null || !map.TryGetValue( target, out mapped ) ) return d;
            return Delegate.CreateDelegate( d.GetType(), mapped, d.Method );
        }
    }
}
