using System.Collections.Generic;
using UnityEngine;

namespace LannoLor.Application.Pools {

    /// <summary>
    /// Keeps instances of one prefab under this object and reuses them: Spawn takes a free one or
    /// makes a new one, DeSpawn deactivates it and puts it back.
    /// </summary>
    public class Pool : MonoBehaviour {

        #region Editor Fields

        [SerializeField] private GameObject prefab = null;

        #endregion

        #region Private Fields

        private readonly List<PoolMember> free = new List<PoolMember>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Places an instance at the pose, under this pool, and activates it last, so its OnEnable
        /// already sees the new pose. Nothing else about a reused instance is reset.
        /// </summary>
        public GameObject Spawn ( Vector3 position, Quaternion rotation ) {
            var member = TakeFree();
            if ( member == null ) {
                member = Create();
            }
            member.transform.SetParent( transform, true );
            member.transform.SetPositionAndRotation( position, rotation );
            member.gameObject.SetActive( true );
            return member.gameObject;
        }

        /// <summary>
        /// Deactivates the member and makes it free again; a null member or one that is already
        /// inactive is left alone, so despawning twice is harmless.
        /// </summary>
        public void DeSpawn ( PoolMember member ) {
            if ( member == null || !member.gameObject.activeSelf ) return;
            member.gameObject.SetActive( false );
            free.Add( member );
        }

        #endregion

        #region Private Methods

        private PoolMember TakeFree () {
            while ( free.Count > 0 ) {
                var member = free[free.Count - 1];
                free.RemoveAt( free.Count - 1 );
                // An instance destroyed while it was free is dropped.
                if ( member != null ) return member;
            }
            return null;
        }

        /// <summary>
        /// A copy of an inactive prefab starts inactive, so Spawn places it before it wakes; the
        /// copy of an active prefab wakes here, at the pool.
        /// </summary>
        private PoolMember Create () {
            var instance = Instantiate( prefab, transform );
            var member = instance.GetComponent<PoolMember>();
            if ( member == null ) {
                member = instance.AddComponent<PoolMember>();
            }
            member.Pool = this;
            return member;
        }

        #endregion
    }
}
