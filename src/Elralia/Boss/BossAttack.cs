/*
 * Groups the boss's projectile and fish spawners so phase logic can start or stop a whole set with
 * one bool. The phase methods only set each spawner's beginSpawning flag, and the spawners decide
 * when to spawn. spawnFish and spawnGoo instead ask a single spawner to spawn immediately.
 */
using UnityEngine;
using LannoLor.Application.Pools;

namespace Elralia.Boss
{
    public class BossAttack : MonoBehaviour
    {
        public float spawnFishInterval = 10f;
        public float spawnGooInterval = 5f;

        public BossProjectileSpawn[] phaseTwoProjectileSpawners;
        public HomingFishSpawner[] phaseTwoFishSpawners;
        public BossProjectileSpawn phaseTwoGooSpawner;

        public ParticleSystem tailElectricity;

        public HomingFishSpawner fishSpawner;
        public GameObject gooPivot;
        public BossProjectileSpawn[] phaseThreeProjectileSpawners;


        public void spawnFish()
        {
            fishSpawner.spawn();
        }

        public void spawnGoo()
        {
            phaseTwoGooSpawner.spawn();
        }

        // Set spawner to start or stop attack on phase two
        public void PhaseTwoAttackProjectiles(bool spawnNow)
        {
            // With an empty array nothing is changed. Every element is then set to the same flag.
            if (phaseTwoProjectileSpawners.Length > 0)
            {
                for (int i = 0; i < phaseTwoProjectileSpawners.Length; i++)
                {
                    phaseTwoProjectileSpawners[i].beginSpawning = spawnNow;
                }
            }

            // The fish spawners take the same flag, so phase-two projectiles and fish start and
            // stop together.
            if (phaseTwoFishSpawners.Length > 0)
            {
                for (int i = 0; i < phaseTwoFishSpawners.Length; i++)
                {
                    phaseTwoFishSpawners[i].beginSpawning = spawnNow;
                }
            }
        }

        public void PhaseTwoGooProjectiles(bool spawnNow)
        {
            // The goo spawner may be unassigned, in which case nothing happens.
            if (phaseTwoGooSpawner)
            {
                phaseTwoGooSpawner.beginSpawning = spawnNow;
            }
        }

        // Set spawner to start or stop attack on phase three
        public void PhaseThreeAttackProjectiles(bool spawnNow)
        {
            if (phaseThreeProjectileSpawners.Length > 0)
            {
                for (int i = 0; i < phaseThreeProjectileSpawners.Length; i++)
                {
                    phaseThreeProjectileSpawners[i].beginSpawning = spawnNow;
                }
            }
        }
    }
}
