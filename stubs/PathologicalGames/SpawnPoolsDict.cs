// Stand-in for the PoolManager asset (PathologicalGames): the registry of spawn pools by name.
using System.Collections.Generic;

namespace PathologicalGames {

    /// <summary>
    /// Pools by name. Every SpawnPool registers itself here in its Awake and leaves in its OnDestroy;
    /// the name is read at lookup time.
    /// </summary>
    public class SpawnPoolsDict {

        #region Fields

        private static readonly List<SpawnPool> pools = new List<SpawnPool>();

        #endregion

        #region Properties

        /// <summary>
        /// The live pool named poolName; throws KeyNotFoundException when there is none.
        /// </summary>
        public SpawnPool this[ string poolName ] {
            get {
                pools.RemoveAll( p => p == null );
                foreach ( var pool in pools ) {
                    if ( pool.poolName == poolName ) return pool;
                }
                throw new KeyNotFoundException( "No spawn pool named " + poolName );
            }
        }

        #endregion

        #region Internal Methods

        internal static void Register ( SpawnPool pool ) {
            if ( !pools.Contains( pool ) ) pools.Add( pool );
        }

        internal static void Unregister ( SpawnPool pool ) {
            pools.RemoveAll( p => p == null || ReferenceEquals( p, pool ) );
        }

        #endregion
    }
}
