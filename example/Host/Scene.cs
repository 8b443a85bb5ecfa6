using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace Example.Host {

    /// <summary>
    /// Does what the engine's scene loader does: makes the scene's objects, gives their components the
    /// serialized values and event wiring the scene would hold, then wakes them.
    /// Roots start inactive so that every value is in place before Awake, as when a scene file loads.
    /// </summary>
    public sealed class Scene {

        private readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>A new object at a position local to its parent; a root stays asleep until <see cref="Done"/>.</summary>
        public GameObject Object ( string name, Transform parent = null, Vector3 position = default( Vector3 ), bool active = true ) {
            var go = new GameObject( name );
            if ( parent == null ) {
                go.SetActive( false );
                if ( active ) roots.Add( go );
            } else {
                go.transform.SetParent( parent, false );
                if ( !active ) go.SetActive( false );
            }
            go.transform.localPosition = position;
            return go;
        }

        /// <summary>Adds a component and sets its serialized fields from name, value pairs.</summary>
        public T Add<T> ( GameObject go, params object[] fields ) where T : Component {
            var component = go.GetComponent<T>() ?? go.AddComponent<T>();
            for ( var i = 0; i < fields.Length; i += 2 ) {
                Set( component, (string)fields[i], fields[i + 1] );
            }
            return component;
        }

        /// <summary>Wires a listener into a UnityEvent field, as the inspector does.</summary>
        public static void On ( object target, string eventField, UnityAction action ) {
            ( (UnityEvent)Field( target.GetType(), eventField ).GetValue( target ) ).AddListener( action );
        }

        public static void Set ( object target, string name, object value ) {
            var field = Field( target.GetType(), name );
            var type = field.FieldType;
            if ( type.IsArray && value is Array array && array.GetType() != type ) {
                var typed = Array.CreateInstance( type.GetElementType(), array.Length );
                Array.Copy( array, typed, array.Length );
                value = typed;
            } else if ( value != null && !type.IsInstanceOfType( value ) && value is IConvertible ) {
                value = type.IsEnum ? Enum.ToObject( type, value ) : Convert.ChangeType( value, type );
            }
            field.SetValue( target, value );
        }

        public static T Get<T> ( object target, string name ) {
            return (T)Field( target.GetType(), name ).GetValue( target );
        }

        /// <summary>Wakes the scene's roots.</summary>
        public void Done () {
            foreach ( var root in roots ) {
                root.SetActive( true );
            }
            roots.Clear();
        }

        private static FieldInfo Field ( Type type, string name ) {
            for ( var t = type; t != null; t = t.BaseType ) {
                var field = t.GetField( name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
                if ( field != null ) return field;
            }
            throw new MissingFieldException( type.Name, name );
        }
    }
}
