// Stand-in for the engine (UnityEngine): Application (data folder, play state; OpenURL only logs the address).
namespace UnityEngine {

    public static class Application {
        public static bool isPlaying { get { return true; } }

        /// <summary>The program's build output folder, so that each program keeps its own data.</summary>
        public static string persistentDataPath { get { return System.AppContext.BaseDirectory; } }

        public static void OpenURL( string url ) { Debug.Log( "OpenURL " + url ); }
    }
}
