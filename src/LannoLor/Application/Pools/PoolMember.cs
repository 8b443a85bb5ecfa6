using UnityEngine;

namespace LannoLor.Application.Pools {

    /// <summary>
    /// Marks an instance that belongs to a pool; despawn it through its Pool.
    /// </summary>
    public class PoolMember : MonoBehaviour {

        #region Properties

        /// <summary>
        /// The pool that made this instance; set by the pool when it creates it.
        /// </summary>
        public Pool Pool { get; internal set; }

        #endregion
    }
}
