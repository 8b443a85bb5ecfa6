/*
 * Once beginSpawning is set, spawns swarms of pooled homing fish at random intervals. Awake looks
 * up the level and player controllers by object name. Each spawn draws a random number of fish
 * from the "enemyProjectiles" pool, spreads their ring angles evenly from a random start, and
 * gives each one the shared references and a random idle time. It then calls the fish's init,
 * which relies on those values being set first.
 */
using UnityEngine;
using Chronos;
using Elralia.Environment;
using Elralia.Player;
using PathologicalGames;

namespace Elralia.Boss
{
    public class HomingFishSpawner : MonoBehaviour
    {
        [System.Serializable]
        public struct fishSwarm
        {
            public int size;
            public HomingFishControl[] fish;
            public Vector2 idleTimeRange;
        }

        [SerializeField]
        private Timeline timeline = null;

        private fishSwarm currentSwarm;
        public GameObject homingFishPrefab;
        public Vector2 spawnFrequencyMinMax;
        public Vector2 spawnAmountMinMax = new Vector2(1, 6);
        public Vector2 idleTimeRange = new Vector2(2f, 5f);
        public Vector2 startDistanceRange = new Vector2(10f, 12f);
        public float firingTimer = 2f;
        private float spawnTimeT = 0f;

        public BossMovement bossMovement;
        private LevelController levelController;
        private PlayerControl playerController;

        [HideInInspector]
        public bool beginSpawning = false;


        void Awake()
        {
            init();
        }

        public void init()
        {
            levelController = GameObject.Find("AM_LevelController").GetComponent<LevelController>();
            playerController = GameObject.Find("AM_Character").GetComponent<PlayerControl>();
            // The first swarm waits a random interval rather than spawning at once.
            spawnTimeT = UnityEngine.Random.Range(spawnFrequencyMinMax.x, spawnFrequencyMinMax.y);

        }
        void Start()
        {

        }

        void Update()
        {
            if (beginSpawning)
                spawnTimer();
        }

        private void spawnTimer()
        {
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

            // Truncation means the default (1,6) gives 1 to 5, and 6 only rarely.
            currentSwarm.size = (int)Random.Range(spawnAmountMinMax.x, spawnAmountMinMax.y);

            // The integer overload gives a start angle from 0 to 359.
            float rndm = Random.Range(0, 360);
            for (int i = 0; i < currentSwarm.size; i++)
            {
                HomingFishControl newFish = PoolManager.Pools["enemyProjectiles"].Spawn(homingFishPrefab).gameObject.GetComponent<HomingFishControl>();
                newFish.spawner = this;
                newFish.playerController = playerController;
                newFish.bossMovement = bossMovement;
                newFish.levelController = levelController;
                newFish.idleTimer = Random.Range(idleTimeRange.x, idleTimeRange.y);
                newFish.startDistance = Random.Range(startDistanceRange.x, startDistanceRange.y);
                // The spacing uses integer division: size 5 gives 72-degree steps, while size 7
                // gives 51-degree steps that leave a small gap. With size 0 the loop never runs,
                // so there is no division.
                newFish.randomStartRot = Quaternion.AngleAxis(rndm + ((360 / currentSwarm.size) * i), Vector3.forward);
                newFish.init();

            }
        }
    }
}
