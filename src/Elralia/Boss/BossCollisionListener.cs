/*
 * When a collider on the obstacle layer that carries BreakableRock enters the boss's trigger, the
 * rock is deactivated and a shatter effect is spawned from the pool. The effect appears at the
 * boss's own position and rotation, not the rock's. Obstacles without BreakableRock are ignored.
 */
using UnityEngine;
using Elralia.EventsSystem;
using LannoLor.Application.Pools;
using Elralia.Environment;

namespace Elralia.Boss
{
    public class BossCollisionListener : MonoBehaviour
    {
        public Pool shatteredFXPool;

        void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.layer.Equals(LayerMask.NameToLayer(ElraliaGameManager.ObstacleLayerName)))
            {
                BreakableRock breakable = collider.GetComponent<BreakableRock>();
                if(breakable!=null)
                {
                    breakable.gameObject.SetActive(false);
                    shatteredFXPool.Spawn(transform.position, transform.rotation);
                }
            }
        }
    }
}
