// Stand-in for the engine (UnityEngine): MonoBehaviour with coroutines and Invoke by name.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {

    public class MonoBehaviour : Behaviour {
        public MonoBehaviour() { }

        public static void print( object message ) { Debug.Log( message ); }

        #region Coroutines

        /// <summary>Runs the routine to its first yield now, then once a frame in the coroutine phase.</summary>
        public Coroutine StartCoroutine( IEnumerator routine ) { return Coroutines.Start( this, routine, null ); }

        public Coroutine StartCoroutine( string methodName ) { return StartCoroutine( methodName, null ); }

        /// <summary>Starts the IEnumerator method of that name (any access); a wrong argument type throws.</summary>
        public Coroutine StartCoroutine( string methodName, object value ) {
            MethodInfo m = World.FindMethod( GetType(), methodName, value == null ? 0 : 1 ) ?? World.FindMethod( GetType(), methodName, 1 );
            if ( m == null || !typeof( IEnumerator ).IsAssignableFrom( m.ReturnType ) ) {
                Debug.LogError( "Coroutine '" + methodName + "' couldn't be started!" );
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            IEnumerator routine;
            try {
                routine = (IEnumerator)m.Invoke( this, args );
            } catch ( TargetInvocationException e ) {
                throw e.InnerException ?? e;
            }
            return Coroutines.Start( this, routine, methodName );
        }

        public void StopCoroutine( Coroutine routine ) { Coroutines.Stop( routine ); }
        public void StopCoroutine( IEnumerator routine ) { Coroutines.Stop( this, routine ); }
        public void StopCoroutine( string methodName ) { Coroutines.Stop( this, methodName ); }
        public void StopAllCoroutines() { Coroutines.StopOwner( this ); }

        #endregion

        #region Invoke

        /// <summary>Calls the method of that name after time seconds of scaled time (on the next frame at the soonest).</summary>
        public void Invoke( string methodName, float time ) { Invokes.Add( this, methodName, time, -1f ); }

        public void InvokeRepeating( string methodName, float time, float repeatRate ) { Invokes.Add( this, methodName, time, repeatRate ); }

        public void CancelInvoke() { Invokes.Cancel( this, null ); }
        public void CancelInvoke( string methodName ) { Invokes.Cancel( this, methodName ); }

        #endregion
    }
}
