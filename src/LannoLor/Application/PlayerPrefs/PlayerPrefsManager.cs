using System;

namespace LannoLor.Application.PlayerPrefs {

    /// <summary>
    /// Hands out the application's saved preferences. Preferences are kept as integers in the
    /// engine's PlayerPrefs, which covers the flags and counts the games use.
    /// </summary>
    public class PlayerPrefsManager {

        #region Public Methods

        /// <summary>
        /// The preference under key. A key that was never saved is saved at once with
        /// defaultValue, so the first caller's default is the one every later caller sees.
        /// </summary>
        public Preference<T> GetPreference<T> ( string key, T defaultValue = default( T ) ) {
            return new Preference<T>( key, defaultValue );
        }

        #endregion

        #region Public Classes

        /// <summary>
        /// One saved value. Reads and writes go straight through to PlayerPrefs, so two
        /// Preference objects for the same key always agree.
        /// </summary>
        public class Preference<T> {

            private readonly string key;

            internal Preference ( string key, T defaultValue ) {
                this.key = key;
                if ( !UnityEngine.PlayerPrefs.HasKey( key ) ) {
                    Value = defaultValue;
                }
            }

            /// <summary>
            /// Setting the value saves it at once.
            /// </summary>
            public T Value {
                get { return (T)Convert.ChangeType( UnityEngine.PlayerPrefs.GetInt( key ), typeof( T ) ); }
                set {
                    UnityEngine.PlayerPrefs.SetInt( key, Convert.ToInt32( value ) );
                    UnityEngine.PlayerPrefs.Save();
                }
            }
        }

        #endregion
    }
}
