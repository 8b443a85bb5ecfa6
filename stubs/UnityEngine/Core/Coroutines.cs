// Stand-in for the engine (UnityEngine): coroutines, their yield instructions and the Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds( float seconds ) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running routine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int waitFrame;
        internal double waitUntil;
        internal bool waitEndOfFrame;
        internal bool yieldedAtEndOfFrame;
        internal Coroutine waitFor;
        internal Coroutine() { }
    }

    /// <summary>All running coroutines, in start order.</summary>
    internal static class Coroutines {
        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static bool inEndOfFrame;

        internal static Coroutine Start( MonoBehaviour owner, IEnumerator routine, string methodName ) {
            // A null routine gives null here without an error; Unity throws a
            // NullReferenceException for it.
            if ( routine == null ) return null;
            if ( !owner.gameObjectRef.activeInHierarchy ) {
                Debug.LogError( "Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!" );
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            running.Add( co );
            Advance( co );
            return co;
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        private static void Advance( Coroutine co ) {
            bool more;
            try {
                more = co.routine.MoveNext();
            } catch ( Exception e ) {
                Debug.LogException( e );
                more = false;
            }
            if ( co.done ) return;
            if ( !more ) {
                Finish( co );
                return;
            }
            object y = co.routine.Current;
            co.waitFrame = Time.frameCount;
            co.yieldedAtEndOfFrame = inEndOfFrame;
            co.waitUntil = double.MinValue;
            co.waitFor = null;
            co.waitEndOfFrame = false;
            if ( y is WaitForSeconds ) co.waitUntil = Time.timeExact + ( (WaitForSeconds)y ).seconds - 1e-6;
            else if ( y is WaitForEndOfFrame ) co.waitEndOfFrame = true;
            else if ( y is Coroutine ) co.waitFor = (Coroutine)y;
        }

        private static void Finish( Coroutine co ) {
            co.done = true;
            running.Remove( co );
            foreach ( Coroutine waiter in running.ToArray() ) {
                if ( waiter.waitFor == co && !waiter.done ) Advance( waiter );
            }
        }

        private static bool Ready( Coroutine co, bool endOfFrame ) {
            if ( co.done || co.waitEndOfFrame != endOfFrame ) return false;
            if ( co.waitFor != null ) return co.waitFor.done;
            if ( endOfFrame ) return !co.yieldedAtEndOfFrame || co.waitFrame < Time.frameCount;
            return co.waitFrame < Time.frameCount && Time.timeExact >= co.waitUntil;
        }

        /// <summary>The coroutine phase (endOfFrame false) or the WaitForEndOfFrame phase.</summary>
        internal static void Run( bool endOfFrame ) {
            inEndOfFrame = endOfFrame;
            foreach ( Coroutine co in running.ToArray() ) {
                if ( Ready( co, endOfFrame ) ) Advance( co );
            }
            inEndOfFrame = false;
        }

        internal static void Stop( Coroutine co ) {
            if ( co == null || co.done ) return;
            co.done = true;
            running.Remove( co );
        }

        internal static void Stop( MonoBehaviour owner, IEnumerator routine ) {
            foreach ( Coroutine co in running.ToArray() ) {
                if ( co.owner == owner && co.routine == routine ) Stop( co );
            }
        }

        internal static void Stop( MonoBehaviour owner, string methodName ) {
            foreach ( Coroutine co in running.ToArray() ) {
                if ( co.owner == owner && co.methodName == methodName ) Stop( co );
            }
        }

        internal static void StopOwner( MonoBehaviour owner ) {
            foreach ( Coroutine co in running.ToArray() ) {
                if ( (object)co.owner == owner ) Stop( co );
            }
        }

        internal static void Reset() { running.Clear(); }
    }

    /// <summary>The Invoke and InvokeRepeating timers, on scaled time.</summary>
    internal static class Invokes {
        private sealed class Timer {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double due;
            internal float rate;
            internal int frame;
        }

        private static readonly List<Timer> timers = new List<Timer>();

        internal static void Add( MonoBehaviour owner, string methodName, float time, float rate ) {
            timers.Add( new Timer { owner = owner, methodName = methodName, due = Time.timeExact + time - 1e-6, rate = rate, frame = Time.frameCount } );
        }

        internal static void Cancel( MonoBehaviour owner, string methodName ) {
            timers.RemoveAll( t => (object)t.owner == owner && ( methodName == null || t.methodName == methodName ) );
        }

        internal static void Run() {
            foreach ( Timer t in timers.ToArray() ) {
                if ( !timers.Contains( t ) || t.frame >= Time.frameCount || Time.timeExact < t.due ) continue;
                if ( t.rate > 0f ) t.due += t.rate;
                else timers.Remove( t );
                MethodInfo m = World.FindMethod( t.owner.GetType(), t.methodName, 0 );
                if ( m == null ) {
                    Debug.LogError( "Trying to Invoke method: " + t.owner.GetType().Name + "." + t.methodName + " couldn't be called." );
                    continue;
                }
                World.Call( t.owner, m, null );
            }
        }

        internal static void Reset() { timers.Clear(); }
    }
}
