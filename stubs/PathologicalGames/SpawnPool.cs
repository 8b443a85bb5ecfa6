// Stand-in for the PoolManager asset (PathologicalGames): a pool of instances under one object.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {

    /// <summary>
    /// Spawns instances of any prefab as children of its object and keeps despawned ones for reuse.
    /// </summary>
    public class SpawnPool : MonoBehaviour {

        #region Editor Fields

        public string poolName;

        #endregion

        #region Fields

        private readonly Dictionary<Transform, GameObject> spawned = new Dictionary<Transform, GameObject>();
        private readonly Dictionary<GameObject, Queue<Transform>> despawned = new Dictionary<GameObject, Queue<Transform>>();

        #endregion

        #region Public Methods

        /// <summary>
        /// An active instance of prefab: a despawned one (its state kept) when there is one, else a new one.
        /// </summary>
        public Transform Spawn ( GameObject prefab ) {
            Transform instance = null;
            Queue<Transform> free;
            if ( despawned.TryGetValue( prefab, out free ) ) {
                while ( instance == null && free.Count > 0 ) instance = free.Dequeue();
            }
            if ( instance == null ) instance = Instantiate( prefab, transform ).transform;
            spawned.Add( instance, prefab );
            instance.gameObject.SetActive( true );
            return instance;
        }

        /// <summary>
        /// Deactivates a spawned instance and keeps it for reuse; nothing for one that is not spawned.
        /// </summary>
        public void Despawn ( Transform instance ) {
            GameObject prefab;
            if ( !spawned.TryGetValue( instance, out prefab ) ) return;
            spawned.Remove( instance );
            Queue<Transform> free;
            if ( !despawned.TryGetValue( prefab, out free ) ) {
                free = new Queue<Transform>();
                despawned.Add( prefab, free );
            }
            free.Enqueue( instance );
            instance.gameObject.SetActive( false );
        }

        #endregion

        #region Unity Messages

        private void Awake () {
            SpawnPoolsDict.Register( this );
        }

        private void OnDestroy () {
            SpawnPoolsDict.Unregister( this );
        }

        #endregion
    }
}
