using UnityEngine;
using LannoLor.Application.Pools;

namespace Cyborg
{
    /// <summary>
    /// Trigger helper whose SelfDeSpawn returns the pooled member on this object to its pool.
    /// </summary>
    public class PoolEvents : MonoBehaviour
    {
        [SerializeField]
        PoolMember poolMember;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        public void SelfDeSpawn()
        {
            // The member is handed back to its pool only while this object is active.
            if(gameObject.activeSelf)
            poolMember.Pool.DeSpawn(poolMember);
        }
    }

}
