// Stand-in for the engine (UnityEngine): the host's frame loop, the one entry point that runs the engine's part.
using UnityEngine.SceneManagement;

namespace UnityEngine {

    /// <summary>Runs frames of a fixed 0.02 s of unscaled time; tests reset it between runs.</summary>
    public static class Engine {

        /// <summary>
        /// One frame: pending Starts, FixedUpdate and the physics step (not while timeScale is 0), Update,
        /// Invoke timers, coroutines, LateUpdate, WaitForEndOfFrame resumptions, a pending scene load, the destroy queue.
        /// </summary>
        public static void Step() {
            Time.NextFrame();
            Input.NextFrame();
            World.StartPending();
            if ( Time.timeScale > 0f ) {
                World.Broadcast( "FixedUpdate" );
                Physics.Step();
            }
            World.Broadcast( "Update" );
            Invokes.Run();
            Coroutines.Run( false );
            World.Broadcast( "LateUpdate" );
            Coroutines.Run( true );
            SceneManager.RunPendingLoad();
            World.RunDestroyQueue();
        }

        /// <summary>Runs frames for that many seconds of unscaled time.</summary>
        public static void Run( float seconds ) {
            int frames = (int)System.Math.Round( seconds / Time.Frame );
            for ( int i = 0; i < frames; i++ ) Step();
        }

        /// <summary>Ends every object (kept ones too) and clears time, input, PlayerPrefs, scene handlers and physics; reseeds Random.</summary>
        public static void Reset() {
            World.EndAll( true );
            Coroutines.Reset();
            Invokes.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            SceneManager.Reset();
            Physics.Reset();
            Random.InitState( Random.Seed );
        }
    }
}
