// Stand-in for the engine (UnityEngine): Input keys, set by the host, and the KeyCode values in use.
using System.Collections.Generic;

namespace UnityEngine {

    public static class Input {
        private static readonly HashSet<KeyCode> wanted = new HashSet<KeyCode>();
        private static HashSet<KeyCode> now = new HashSet<KeyCode>();
        private static HashSet<KeyCode> before = new HashSet<KeyCode>();

        /// <summary>Host hook: holds a key down or lets it go; the frames that follow see it.</summary>
        public static void SetKey( KeyCode key, bool down ) {
            if ( down ) wanted.Add( key );
            else wanted.Remove( key );
        }

        public static bool GetKeyDown( KeyCode key ) { return now.Contains( key ) && !before.Contains( key ); }
        public static bool GetKeyUp( KeyCode key ) { return !now.Contains( key ) && before.Contains( key ); }

        internal static void NextFrame() {
            before = now;
            now = new HashSet<KeyCode>( wanted );
        }

        internal static void Reset() {
            wanted.Clear();
            now = new HashSet<KeyCode>();
            before = new HashSet<KeyCode>();
        }
    }

    public enum KeyCode {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
