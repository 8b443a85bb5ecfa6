// Stand-in for the engine (UnityEngine): Application (data folder, play state; OpenURL only logs the address).
using System.IO;

namespace UnityEngine {

    public static class Application {
        private static string dataPath;

        public static bool isPlaying { get { return true; } }

        /// <summary>A folder under the system temp folder, created on first use.</summary>
        public static string persistentDataPath {
            get {
                if ( dataPath == null ) {
                    dataPath = Path.Combine( Path.GetTempPath(), "Selravex" );
                    Directory.CreateDirectory( dataPath );
                }
                return dataPath;
            }
        }

        public static void OpenURL( string url ) { Debug.Log( "OpenURL " + url ); }
    }
}
