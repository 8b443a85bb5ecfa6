// Stand-in for Chronos (time control asset): a clock found by its key.
using UnityEngine;

namespace Chronos {

    /// <summary>
    /// A clock named by key; its parent is the global clock named by parentKey (none when empty).
    /// Several may sit on one object.
    /// </summary>
    public class GlobalClock : Clock {

        #region Editor Fields

        public string key;
        public string parentKey;

        #endregion

        #region Fields

        private GlobalClock parentClock;

        #endregion

        #region Properties

        public override Clock parent {
            get { return Resolve( ref parentClock, parentKey ); }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The global clock with this key, or null.
        /// </summary>
        internal static GlobalClock Find ( string key ) {
            foreach ( var clock in Object.FindObjectsOfType<GlobalClock>() ) {
                if ( clock.key == key ) return clock;
            }
            return null;
        }

        /// <summary>
        /// The global clock with this key (null when the key is empty), kept in cached until it is
        /// destroyed or rekeyed.
        /// </summary>
        internal static GlobalClock Resolve ( ref GlobalClock cached, string key ) {
            if ( string.IsNullOrEmpty( key ) ) return null;
            if ( cached == null || cached.key != key ) cached = Find( key );
            return cached;
        }

        #endregion
    }
}
