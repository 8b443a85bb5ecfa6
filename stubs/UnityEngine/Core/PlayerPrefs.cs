// Stand-in for the engine (UnityEngine): PlayerPrefs kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {

    /// <summary>Values live in memory, loaded lazily from the file and written back on each set or Save.</summary>
    public static class PlayerPrefs {
        private static Dictionary<string, string> values;

        /// <summary>
        /// This stub stores the values as a tab-separated text file, not in the registry or the
        /// per-platform preference files that Unity uses.
        /// </summary>
        private static string FilePath { get { return Path.Combine( Application.persistentDataPath, "PlayerPrefs.txt" ); } }

        private static Dictionary<string, string> Values {
            get {
                if ( values != null ) return values;
                values = new Dictionary<string, string>();
                if ( !File.Exists( FilePath ) ) return values;
                foreach ( string line in File.ReadAllLines( FilePath ) ) {
                    int tab = line.IndexOf( '\t' );
                    if ( tab > 0 ) values[line.Substring( 0, tab )] = line.Substring( tab + 1 );
                }
                return values;
            }
        }

        public static bool HasKey( string key ) { return Values.ContainsKey( key ); }

        public static int GetInt( string key, int defaultValue = 0 ) {
            string s;
            int v;
            return Values.TryGetValue( key, out s ) && int.TryParse( s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v ) ? v : defaultValue;
        }

        public static float GetFloat( string key, float defaultValue = 0f ) {
            string s;
            float v;
            return Values.TryGetValue( key, out s ) && float.TryParse( s, NumberStyles.Float, CultureInfo.InvariantCulture, out v ) ? v : defaultValue;
        }

        public static void SetInt( string key, int value ) { Set( key, value.ToString( CultureInfo.InvariantCulture ) ); }
        public static void SetFloat( string key, float value ) { Set( key, value.ToString( "R", CultureInfo.InvariantCulture ) ); }

        public static void DeleteAll() {
            values = new Dictionary<string, string>();
            Save();
        }

        public static void Save() {
            List<string> lines = new List<string>();
            foreach ( KeyValuePair<string, string> kv in Values ) lines.Add( kv.Key + "\t" + kv.Value );
            File.WriteAllLines( FilePath, lines );
        }

        private static void Set( string key, string value ) {
            Values[key] = value;
            // This stub writes the whole file on every set; Unity keeps changes in memory until
            // Save or quit.
            Save();
        }
    }
}
