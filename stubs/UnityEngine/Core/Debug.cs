// Stand-in for the engine (UnityEngine): Debug, printing the log to the console.
using System;

namespace UnityEngine {

    public static class Debug {
        /// <summary>
        /// This stub prints to standard output, not to Unity's Console window.
        /// </summary>
        public static void Log( object message ) { Console.WriteLine( Text( message ) ); }
        public static void LogError( object message ) { Console.WriteLine( "Error: " + Text( message ) ); }
        public static void LogErrorFormat( string format, params object[] args ) { LogError( string.Format( format, args ) ); }
        public static void LogException( Exception exception ) { Console.WriteLine( "Exception: " + exception ); }

        private static string Text( object message ) { return message == null ? "Null" : message.ToString(); }
    }
}
