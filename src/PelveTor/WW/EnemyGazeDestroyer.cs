using UnityEngine;

namespace PelveTor.WW {

    /// <summary>
    /// Disables the enemy's collider when the player dies, and briefly after it
    /// spawns during a finale.
    /// </summary>
    public class EnemyGazeDestroyer : MonoBehaviour
    {
        Chronos.Timeline timeline;

        SpawnManager spawnManagerRef;
        System.Collections.IEnumerator coroutine;

        PlayerHealth playerHealth;

        //Events
        private void OnEnable()
        {
            //Observe this method whenever the player dies.
            PlayerHealth.playerDied += new PlayerHealth.WWDeadEvent(turnOffCollider);
        }

        private void OnDisable()
        {
            PlayerHealth.playerDied -= new PlayerHealth.WWDeadEvent(turnOffCollider);
        }

        // Start is called before the first frame update
        void Start()
        {
            timeline = GetComponentInParent<Chronos.Timeline>();
            playerHealth = Common.Singleton<PlayerHealth>.Instance;
            // An enemy spawned after the player died starts with its collider off, since it missed
            // the death event.
            if (playerHealth.dead)
            {
                turnOffCollider();
            }

            //Singleton of SpawnManager
            spawnManagerRef = Common.Singleton<SpawnManager>.Instance;
            // During a finale the collider stays off for 2 seconds after spawning, then
            // turnOnCollider turns it back on.
            if (spawnManagerRef.readyForFinale)
            {
                GetComponent<Collider>().enabled = false;
                coroutine = turnOnCollider();
                StartCoroutine(coroutine);
            }
        }

        /// <summary>
        /// 2 second delay before we can interact with enemies again after a finale
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator turnOnCollider()
        {
            // Chronos scaled time, so time control stretches this delay.
            yield return timeline.WaitForSeconds(2.0f);
            GetComponent<Collider>().enabled = true;
        }

        public void turnOffCollider()
        {
            GetComponent<Collider>().enabled = false;
        }
    }
}
