// Stand-in for the engine (UnityEngine.Events): UnityEvent and UnityAction, listeners called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {

    public delegate void UnityAction();
    public delegate void UnityAction<T0>( T0 arg0 );
    public delegate void UnityAction<T0, T1>( T0 arg0, T1 arg1 );

    /// <summary>The listener list; a listener that throws is logged and the others still run.</summary>
    [Serializable]
    public abstract class UnityEventBase {
        private readonly List<Delegate> listeners = new List<Delegate>();

        internal void Add( Delegate call ) { listeners.Add( call ); }
        internal void Remove( Delegate call ) { listeners.RemoveAll( d => d.Equals( call ) ); }

        internal void Raise( Action<Delegate> call ) {
            foreach ( Delegate d in listeners.ToArray() ) {
                try {
                    call( d );
                } catch ( Exception e ) {
                    Debug.LogException( e );
                }
            }
        }

        /// <summary>A new event of the same type with the listeners passed through rebind (Instantiate's copy).</summary>
        internal UnityEventBase CloneWith( Func<Delegate, Delegate> rebind ) {
            UnityEventBase copy = (UnityEventBase)Serializer.New( GetType() );
            copy.listeners.Clear();
            foreach ( Delegate d in listeners ) copy.listeners.Add( rebind( d ) );
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        public void AddListener( UnityAction call ) { Add( call ); }
        public void RemoveListener( UnityAction call ) { Remove( call ); }
        public void Invoke() { Raise( d => ( (UnityAction)d )() ); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener( UnityAction<T0> call ) { Add( call ); }
        public void RemoveListener( UnityAction<T0> call ) { Remove( call ); }
        public void Invoke( T0 arg0 ) { Raise( d => ( (UnityAction<T0>)d )( arg0 ) ); }
    }
}
