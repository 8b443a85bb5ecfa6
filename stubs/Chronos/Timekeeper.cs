// Stand-in for Chronos (time control asset): the scene's clock registry.
using UnityEngine;

namespace Chronos {

    /// <summary>
    /// The single timekeeper; finds global clocks by key.
    /// </summary>
    public class Timekeeper : MonoBehaviour {

        private static Timekeeper current;

        /// <summary>
        /// The timekeeper in the scene (found on first use), or null.
        /// </summary>
        public static Timekeeper instance {
            get {
                if ( current == null ) current = FindObjectOfType<Timekeeper>();
                return current;
            }
        }

        /// <summary>
        /// The global clock with this key, on the timekeeper's object or anywhere; null when none.
        /// </summary>
        public Clock Clock ( string key ) {
            foreach ( var clock in GetComponents<GlobalClock>() ) {
                if ( clock.key == key ) return clock;
            }
            return GlobalClock.Find( key );
        }
    }
}
