using Chronos;
using Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelveTor.WW
{
    /// <summary>
    /// Tracks the crystal's health, the enemies inside its trigger and whether the player camera is
    /// near it.
    /// </summary>
    public class CrystalHealth : Common.Singleton<CrystalHealth>
    {
        Timeline timeline;

        public int maxHealth = 1000;
        private int currenthealth = 1000;

        [Tooltip("The distance at which the player is considered 'within range' of the Crystal. Used for letting the shooters switch target to the player when the player is near the Crystal.")]
        public float playerInRangeDistance = 3f;
        private float distance = 10f;

        //Event that is called when the in range of a crystal changes
        public delegate void CrystalPlayerEvent(bool b);
        public static event CrystalPlayerEvent playerNearCrystal;

        private bool playerCloseToCrystal;

        public float flashSpeed = .1f;

        public TextMesh healthDisplay;
        private SphereCollider sphereCol;
        private TextMesh loseText;
        private bool damaged;
        private bool dead;
        private MeshRenderer meshRendRef;
        private Material normalM;
        public Material damagedM;
        public Material blackM;
        private float t;

        //Event for updating UI
        public delegate void CrystalEvent(NearbyCrystalEnemy sn);

        public static event CrystalEvent enemiesNearCrystalUpdated;

        private int numEnemiesNearby;

        private NearbyCrystalEnemy SnearbyCrystalEnemy;

        private List<Transform> enemiesNearby = new List<Transform>();

        public int CurrentHealth
        {
            get { return currenthealth; }
        }

        private void OnEnable()
        {
            playerNearCrystal += emptySubscribe;
        }

        private void OnDisable()
        {
            playerNearCrystal -= emptySubscribe;
        }

        private void emptySubscribe(bool b)
        {
            //So that the event can never have no subscribers
        }

        // Use this for initialization
        private void Start()
        {
            timeline = GetComponentInParent<Timeline>();
            meshRendRef = GetComponent<MeshRenderer>();
            normalM = meshRendRef.material;

            loseText = GameObject.FindGameObjectWithTag("LoseText").GetComponent<TextMesh>();

            currenthealth = maxHealth;
            healthDisplay.text = currenthealth.ToString();

            sphereCol = GetComponent<SphereCollider>();
            // Slightly larger than the enemy stopping distance so enemies that stop there still
            // sit inside the trigger.
            sphereCol.radius = Singleton<WWEnemyManager>.Instance.crystalStoppingDistance + .05f;
        }

        //Check if an enemy is near the crystal
        private void OnTriggerEnter(Collider col)
        {
            //Check if an enemy is near
            if (col.transform.CompareTag("Enemy"))
            {
                //If we don't already have the enemy, add it to the list
                if (!enemiesNearby.Contains(col.transform))
                {
                    enemiesNearby.Add(col.transform);
                }
                // Counts every entry, even repeats, so amount can differ from the list size.
                numEnemiesNearby++;

                SnearbyCrystalEnemy.amount = numEnemiesNearby;
                SnearbyCrystalEnemy.enemies = enemiesNearby;

                // Raising the event with no subscribers throws.
                enemiesNearCrystalUpdated(SnearbyCrystalEnemy);
            }
        }

        //Check if an enemy leaves the crystal area
        private void OnTriggerExit(Collider col)
        {
            //Check if an enemy is near
            if (col.transform.CompareTag("Enemy"))
            {
                //If we already have the enemy, remove it from the list
                if (enemiesNearby.Contains(col.transform))
                {
                    enemiesNearby.Remove(col.transform);
                }

                numEnemiesNearby--;

                SnearbyCrystalEnemy.amount = numEnemiesNearby;
                SnearbyCrystalEnemy.enemies = enemiesNearby;

                enemiesNearCrystalUpdated(SnearbyCrystalEnemy);
            }
        }

        public void takeDamage(int amount)
        {
            // Damage stops once health reaches zero, so the loss is triggered only once.
            if (currenthealth > 0)
            {
                currenthealth -= amount;

                t = 0;
                damaged = true;
                // Flashes the damaged material; Update swaps normalM back after flashSpeed
                // seconds.
                meshRendRef.material = damagedM;

                healthDisplay.text = currenthealth.ToString();
                if (currenthealth <= 0)
                {
                    dead = true;
                    healthDisplay.text = "Crystal Dead";
                    meshRendRef.material = blackM;
                    //Triggered the Loss
                    loseText.text = "YOU LOSE";
                    StartCoroutine(close());
                }
            }
        }

        private IEnumerator close()
        {
            yield return timeline.WaitForSeconds(2);
        }

        // Update is called once per frame
        private void Update()
        {
            //Check diistance to player
            distance = Vector3.Magnitude(Camera.main.transform.position - transform.position);
            // Events fire only when the state changes, not every frame.
            if (distance <= playerInRangeDistance)
            {
                //If we were not previously close, then send the message that the player IS close now
                if (!playerCloseToCrystal)
                {
                    playerCloseToCrystal = true;
                    playerNearCrystal(true);
                }
            }
            else
            {
                //If we were previously close, then send the message that the player is NO LONGER close now
                if (playerCloseToCrystal)
                {
                    playerCloseToCrystal = false;
                    playerNearCrystal(false);
                }
            }

            //Counts down until the orginal shader is repplied
            if (!dead && damaged)
            {
                t += timeline.deltaTime;
                if (t >= flashSpeed)
                {
                    damaged = false;
                    t = 0;
                    meshRendRef.material = normalM;
                }
            }
        }
    }

    //Sends info into the the CrystalHealth class for an event
    public struct NearbyCrystalEnemy
    {
        public int amount;
        public List<Transform> enemies;

        public NearbyCrystalEnemy(int a, List<Transform> t)
        {
            amount = a;
            enemies = t;
        }
    }
}
