// Stand-in for the engine (UnityEngine.SceneManagement): scene loads done at the end of the frame, raising sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {

    public enum LoadSceneMode {
        Single = 0,
        Additive = 1
    }

    public struct Scene {
        internal int index;
        public int buildIndex { get { return index; } }
    }

    public static class SceneManager {
        private static int active;
        private static int pending = -1;

        /// <summary>Raised after a load ended the objects that were not kept; the host builds the scene's objects on it.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { index = active }; }

        /// <summary>Loads at the end of this frame.</summary>
        public static void LoadScene( int sceneBuildIndex ) { pending = sceneBuildIndex; }

        internal static void RunPendingLoad() {
            if ( pending < 0 ) return;
            active = pending;
            pending = -1;
            World.EndAll( false );
            Time.levelLoadExact = Time.timeExact;
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if ( handlers != null ) handlers( GetActiveScene(), LoadSceneMode.Single );
        }

        internal static void Reset() {
            active = 0;
            pending = -1;
            sceneLoaded = null;
        }
    }
}
