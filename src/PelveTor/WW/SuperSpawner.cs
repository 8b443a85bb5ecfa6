/*
 * Spawns the final wave in rings around a point placed ahead of or behind the camera. Each enemy
 * is placed by turning this object by a fixed angle and taking a point along its forward axis;
 * after every maxEnemiesPerCircle enemies the ring index grows, which widens the radius and
 * staggers the start angle. Enemies come from SpawnManager's pool, with short random pauses
 * between them.
 */
using System.Collections;
using UnityEngine;
using Chronos;
using UnityEngine.Events;
using LannoLor.Application.Pools;

namespace PelveTor.WW
{
    public class SuperSpawner : Common.Singleton<SuperSpawner>
    {
        Timeline timeline;

        [Tooltip("Number of enemies to spawn for the final spawn.")]
        public int numEnemies = 1;

        [Tooltip("Maximum number of enemies allowed per generated circle.")]
        public int maxEnemiesPerCircle = 5;

        [Tooltip("Outward offset from the center. This applies to every ring of enemies.")]
        public float offsetAmount = 5f;

        public GameObject prefab;

        float offset;
        float angle;

        int trackSpawnedEnemies;
        int trackCurrentRing = 1;
        bool hasSpawned;

        public float distanceFromPlayerOnSpawn = 40f;

        public Pool enemyPool;

        [SerializeField]
        UnityEvent finalWaveSpawning;

        void Start()
        {
            timeline = GetComponent<Timeline>();

            offset = offsetAmount;
            // circle spawning stuff here
            angle = 360 / maxEnemiesPerCircle;
            GetComponent<MeshRenderer>().enabled = false;
        }


        public void spawnFinalWave()
        {
            StartCoroutine(doSpawning());
        }

        IEnumerator doSpawning()
        {
            //set position in the direction the player is facing
            if(Camera.main.transform.forward.z > 0) {
                // Only z follows the camera: facing +z with the camera at z 60 and a distance of
                // 40 puts the centre at z 85 after clamping to -50..85.
                transform.position = new Vector3(0, 0, Mathf.Clamp(Camera.main.transform.position.z + distanceFromPlayerOnSpawn, -50f, 85f));
            }
            else {
                transform.position = new Vector3(0, 0, Mathf.Clamp(Camera.main.transform.position.z + -distanceFromPlayerOnSpawn, -50f, 85f));
            }
            
            // The position moves on every call, but enemies spawn on the first call only.
            if (!hasSpawned)
            {
                hasSpawned = true;
                finalWaveSpawning.Invoke();

                for (int i = 0; i < numEnemies; i++)
                {
                    // if we've spawned another set of enemies that meet the maximum per circle 
                    if (trackSpawnedEnemies != 0 && trackSpawnedEnemies % maxEnemiesPerCircle == 0)
                    {
                        trackCurrentRing++;
                        transform.Rotate(Vector3.up, angle / trackCurrentRing);
                        offset = offsetAmount * trackCurrentRing;
                    }


                    transform.Rotate(Vector3.up, angle);
                    yield return timeline.WaitForSeconds(UnityEngine.Random.Range(0, 0.2f));
                    SpawnManager.Instance.enemyPool.Spawn(transform.forward * offset + transform.position, Quaternion.identity);
                    trackSpawnedEnemies++;
                }
                StopCoroutine(doSpawning());
            }
        }

    }
}
