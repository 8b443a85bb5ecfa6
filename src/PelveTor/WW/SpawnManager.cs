/*
 * Runs the wave loop and the finale. After firstSpawnDelay, each wave may raise difficulty, then
 * shuffles the registered spawn points and raises spawnEnemy for up to multiSpawn of them;
 * trackCurrentSpawnCount counts rounds on the same interval. Each enemiesUpdated from WWManager is
 * checked for a cleared wave, meaning all rounds counted and no enemies left. A clear scores,
 * advances waveNumber, raises newWave, which Spawner uses to join or leave the spawn point list,
 * and starts the next wave or, once stopSpawning is set, the SuperSpawner finale.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using LannoLor.Application.Pools;
using UnityEngine;
using Chronos;

namespace PelveTor.WW
{
    public class SpawnManager : Common.Singleton<SpawnManager>
    {
        Timeline timeline;

        public Pool enemyPool;

        public GameObject meleeEnemy;
        public GameObject flyingEnemy;

        [SerializeField]                      
        [UsedImplicitly]
        private Pool pelveTorPunchFXPool;
        #region PublicVars
        /// <summary>
        /// Set from outside; once true, the next wave start or wave clear leads to the finale
        /// instead of a normal wave.
        /// </summary>
        [HideInInspector] public bool stopSpawning = false;
        [HideInInspector] public bool readyForFinale = false;
        [HideInInspector] public bool readyForBoosh = false;

        [Tooltip("Print useful wave info to log.")]
        public bool printWaveInfo = false;

        [Tooltip("How much to add to the difficulty multiplier everytime difficulty increases. This multiplier is applied to enemy health, damage, move speed etc.")]
        public float difficultyMultiplierAmount = 0.25f;

        [Tooltip("Every 'x' number of waves, the difficulty will increase.")]
        public int waveDifficultyInterval = 3;

        [Tooltip("The time between round spawns within a wave, in seconds.")]
        public float spawnInterval = 8f;

        [Tooltip("How much time to remove from the spawnInterval when difficulty increases, resulting in quicker round spawns per wave.")]
        public float spawnIntervalDecrease = 0.5f;

        [Tooltip("If the spawner can't spawn for whatever reason, try spawning every 'x' many seconds, where 'x' is this value.")]
        public float spawnIntervalRecheck = 2;

        [Tooltip("The spawn interval can be randomly varied within the spawn interval PLUS this value, or MINUS this value. eg. Spawn Interval 8 with a variance of 0.5, means a spawn can spawn every 7.5 - 8.5 seconds.")]
        public float spawnIntervalVariation = 0.5f;

        [Tooltip("The number of rounds of enemies that will spawn per wave.")]
        [SerializeField]
        private int spawnsPerWave = 3;

        [Tooltip("How much to increase the spawns per wave by when difficulty increases.")]
        public int spawnsPerWaveIncrease = 1;

        [Tooltip("The amount of spawn points to start with on Wave 1. This will increase based on the Wave Difficulty Interval")]
        public int multiSpawn = 1;

        [Tooltip("How much to increase the Multi Spawn value by when difficulty increases.")]
        public int multiSpawnIncrease = 1;

        [Tooltip("Once a wave is finished, wait this long to start the next wave.")]
        public float timeUntilNextWave = 5f;

        [Tooltip("If the player is within this distance of any spawner, that spawner will not spawn until the player leaves the area.")]
        public float spawnerPlayerDistance = 5;

        [Tooltip("After the game starts, wait this long to spawn the first wave.")]
        public float firstSpawnDelay = 1.5f;

        [Tooltip("Maximum enemies allowed on screen at once.")]
        public int maxAllowedEnemies = 10;
        #endregion

        #region PrivateVars
        List<Transform> spawnPoints = new List<Transform>();
        List<GameObject> spawnedEnemies = new List<GameObject>();
        /// <summary>
        /// Waves count from 1; spawners whose activeWave is 1 register themselves in their Start by
        /// treating it as wave 1.
        /// </summary>
        int waveNumber = 1;
        float difficultyMultiplier = 1f;

        /// <summary>
        /// Holds whichever wave coroutine was started last; each start overwrites it.
        /// </summary>
        IEnumerator spawnCoroutine;
        int currentSpawnsPerWave;
        ScoreManager scoreManagerRef;
        WWEnemyManager wwEnemyManagerRef;

        public int WaveNumber { get { return waveNumber; } }
        public float DifficultyMultiplier { get { return difficultyMultiplier; } }
        public float SpawnInterval { get { return spawnInterval; } }
        public int SpawnsPerWave { get { return spawnsPerWave; } }
        public Pool PelveTorPunchFXPool { get { return pelveTorPunchFXPool; } }
        #endregion

        public delegate void SpawnEvent(Transform t);
        public static event SpawnEvent spawnEnemy;
        public delegate void WaveEvent(int i);
        public static event WaveEvent newWave;
        public delegate void EndgameEvent();
        public static event EndgameEvent ReadyForFinale;
        #region Init
        void OnEnable()
        {
            WWManager.enemiesUpdated += updateEnemyCount;
            // Both finale flags are cleared each time this component is enabled.
            readyForFinale = false;
            readyForBoosh = false;

        }

        void OnDisable()
        {
            WWManager.enemiesUpdated -= updateEnemyCount;
        }


        #endregion


        void Start()
        {
            // The Timeline is taken from this object itself, so every wave wait follows its time
            // scale.
            timeline = GetComponent<Timeline>();

            scoreManagerRef = ScoreManager.Instance;
            wwEnemyManagerRef = WWEnemyManager.Instance;

        }

        public void beginSpawning()
        {
            spawnCoroutine = startNextWave(firstSpawnDelay);
            StartCoroutine(spawnCoroutine);

        }
        IEnumerator startNextWave(float waitTime)
        {
            yield return timeline.WaitForSeconds(waitTime);

            if (printWaveInfo) 
            {
                print("Wave " + waveNumber + " starting.");
            }
            setDifficulty();
        }

        void setDifficulty()
        {
            // Example with waveDifficultyInterval 3, spawnInterval 8 and spawnsPerWave 3: waves 3,
            // 6 and 9 ramp up, and at wave 3 the interval becomes 7.5, rounds 4, the multiplier
            // 1.25, and multiSpawn 2 if two or more spawn points exist. An interval of zero would
            // throw on the modulo.
            if (waveNumber % waveDifficultyInterval == 0)
            {
                // The decrement is stored in spawnInterval before clamping, and the clamp keeps it
                // within 3 to 10 seconds, so it stops falling at 3.
                spawnInterval = Mathf.Clamp(spawnInterval -= spawnIntervalDecrease, 3, 10);
                spawnsPerWave += spawnsPerWaveIncrease;
                difficultyMultiplier += difficultyMultiplierAmount;
                // Clamped to the number of registered spawn points at this wave; setSpawnPoint
                // also stops at the list's end, as spawners may leave later. If there are no spawn
                // points, Clamp(x, 1, 0) gives 0.
                multiSpawn = Mathf.Clamp(multiSpawn += multiSpawnIncrease, 1, spawnPoints.Count);
                wwEnemyManagerRef.updateDifficulty(difficultyMultiplier);

                if (printWaveInfo)
                {
                    print("Difficulty Increased.");
                    print("Shorter spawn interval: " + spawnInterval);
                    print("Number of Spawns per Wave: " + spawnsPerWave);
                }
            }
            setSpawnPoint();
        }


        void setSpawnPoint()
        {
            if (!stopSpawning)//still running waves
            {
                //if there is more than one spawn point
                if (spawnPoints.Count > 1)
                {
                    // Shuffling picks which points spawn this wave; with multiSpawn 2 and five
                    // points, two random ones receive the event.
                    HelperClass.Shuffle(spawnPoints);

                    for (int i = 0; i < multiSpawn && i < spawnPoints.Count; i++)
                    {
                        // Every Spawner hears this event; only the one whose transform matches
                        // starts its rounds.
                        spawnEnemy(spawnPoints[i]);//spawn enemy at random spawnpoint
                    }
                }
                else if (spawnPoints.Count == 1)
                { 
                // With no spawn point nothing spawns, but the wave is still tracked.
                spawnEnemy(spawnPoints[0]);//spawn enemy at random spawnpoint
                }

                spawnCoroutine = trackCurrentSpawnCount();
                StartCoroutine(spawnCoroutine);
            }
            else
            {
                readyForFinale = true;
                spawnCoroutine = spawnSupers();
                StartCoroutine(spawnCoroutine);
            }
        }

        public void addSpawn(Transform spawn)
        {
            spawnPoints.Add(spawn);
        }
        /// <summary>
        /// Called by Spawner on newWave; removing a transform that is not in the list leaves it
        /// unchanged.
        /// </summary>
        public void removeSpawn(Transform spawn)
        {
            spawnPoints.Remove(spawn);
        }

        void updateEnemyCount(List<GameObject> enemies)
        {
            // Keeps the list passed in, so later changes made to it by its owner are seen here.
            spawnedEnemies = enemies;

            //check counter for start of round. 
            if (spawnedEnemies.Count == 0 && currentSpawnsPerWave == spawnsPerWave)
            {

                if (!stopSpawning)
                {
                    scoreManagerRef.updateScore(ScoreTypes.waveClear);
                    waveNumber++;

                    newWave(waveNumber);
                    // Resetting the count lets the next tracker start from zero and stops later
                    // empty updates from clearing this wave again.
                    currentSpawnsPerWave = 0;

                    spawnCoroutine = startNextWave(timeUntilNextWave);
                    StartCoroutine(spawnCoroutine);
                }
                else
                {
                    scoreManagerRef.updateScore(ScoreTypes.waveClear);
                    waveNumber++;

                    newWave(waveNumber);

                    // setSpawnPoint also starts the finale when stopSpawning is set at a wave
                    // start; this flag keeps spawnSupers from starting twice.
                    if (!readyForFinale)
                    {
                        readyForFinale = true;
                        spawnCoroutine = spawnSupers();
                        StartCoroutine(spawnCoroutine);
                    }
                }
            }
        }

        IEnumerator trackCurrentSpawnCount()
        {
            // The count rises at the start of each interval, so with 4 rounds and a 7.5 s interval
            // it reaches spawnsPerWave after 22.5 s, from which point an empty enemy list ends the
            // wave; the loop itself exits after one more wait.
            while (currentSpawnsPerWave < spawnsPerWave)
            {
                currentSpawnsPerWave++;
                yield return timeline.WaitForSeconds(SpawnInterval);
            }

            if (!stopSpawning)
                StopAllCoroutines();
        }


        IEnumerator spawnSupers()
        {
            // After the wave pause, listeners get ReadyForFinale, SuperSpawner spawns its rings,
            // and two seconds later readyForBoosh is set.
            yield return timeline.WaitForSeconds(timeUntilNextWave);

            ReadyForFinale();
            SuperSpawner.Instance.spawnFinalWave();

            yield return timeline.WaitForSeconds(2);
            readyForBoosh = true;
        }

    }
}
