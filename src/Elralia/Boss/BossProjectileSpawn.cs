/*
 * Once beginSpawning is set, spawns random prefabs from spawnObjects around this object's position
 * at random intervals, timed on the Chronos timeline.
 */
using UnityEngine;
using Chronos;

namespace Elralia.Boss 
{
    public class BossProjectileSpawn : MonoBehaviour 
    {
        public GameObject[] spawnObjects;
        public Vector2 spawnFrequencyMinMax;
        public Vector2 spawnAmountMinMax = new Vector2(1,1);
        public Vector3 randomSpawnOffset;
        [SerializeField]
        private Timeline timeline = null;
        private float spawnTimeT = 0f;
        [HideInInspector] public bool beginSpawning = false;
        void Update()
        {
            if (beginSpawning)
                spawnTimer();
        }

        private void spawnTimer()
        {
            // The timer starts at 0, so the first Update after beginSpawning spawns at once; later
            // spawns wait a random interval.
            if (spawnTimeT > 0f)
            {
                spawnTimeT = Mathf.Max(spawnTimeT - timeline.deltaTime, 0f);
            }
            else 
            {
                spawnTimeT = Random.Range(spawnFrequencyMinMax.x, spawnFrequencyMinMax.y);
                spawn();
            }
        }

        public void spawn()
        {
            // Casting the float result truncates it. The default (1,1) always gives 1; a range of
            // (1,3) gives 1 or 2, and 3 only rarely.
            int numbrr = (int) Random.Range(spawnAmountMinMax.x, spawnAmountMinMax.y); 
            for (int i = 0; i < numbrr; i++)
            {
                // The integer range excludes Length, so every drawn index is valid. An empty array
                // throws here.
                GameObject spawnObject = Instantiate(spawnObjects[Random.Range(0, spawnObjects.Length)]);
                spawnObject.transform.position = transform.position + new Vector3(Random.Range(-randomSpawnOffset.x, randomSpawnOffset.x), Random.Range(-randomSpawnOffset.y, randomSpawnOffset.y), Random.Range(-randomSpawnOffset.z, randomSpawnOffset.z));
            }
        }
    }
}
