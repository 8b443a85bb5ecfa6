/*
 * Decides when a drone attacks and which one, and keeps the enemy-count flags that other scripts
 * read. Each frame Update refreshes allKilled and cannotGenerateEnemies from enemyShooterList,
 * tracks which enemies lie within range of the main camera, switches the spawner on when the count
 * drops below spawnIfLessThan, and keeps one ShotTimer coroutine running. After shotDelay on the
 * Chronos timeline, DoShot splits the in-range enemies into on-screen and off-screen lists, picks
 * one at random and calls ForceAttack on it unless it attacked last. The timeline is fetched in
 * Start from CyborgGameplayManager, so that manager must exist by then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common.Time;

namespace Cyborg
{
    public class ShotController : Common.Singleton<ShotController>
    {
        public static ShotController instance = null;
       
        public float range = 5f;
        public float shotDelay = 3f;
        public int shotsMadeOnscn;
        public int enemyMax;
        [HideInInspector]
        public bool cannotGenerateEnemies;
        /// <summary>
        /// Every Nth DoShot call, counted in shotsMadeOnscn, takes its shooter from off-screen when
        /// canShootFromOffscreen is set; with 15, the 15th call resets the counter to 0 and uses
        /// the off-screen list.
        /// </summary>
        public int OffscnShotEvery = 15;
        [HideInInspector]
        public bool switchedOff;
        public List<GameObject> enemyShooterList = new List<GameObject>();
        public bool dronesCanShoot = true;
        public int spawnIfLessThan = 8;
        public bool shouldWatchForLessThan = true;
        public bool killAllDrones;
        public bool allKilled;
        public bool canForceFromOffscreen;
        public bool alwaysAimForPlayer;
        public GameObject spawner;

        public List<GameObject> enemiesInRange = new List<GameObject>();
        public List<GameObject> enemyShooterListInView = new List<GameObject>();
        public List<GameObject> enemyShooterListOutView = new List<GameObject>();
        public bool canShootFromOffscreen;
        private GameObject justShot;
        private bool nextShotCounting;
        /// <summary>
        /// Viewport bounds for DoShot: an enemy counts as on screen only inside the central 0.3 to
        /// 0.7 band in x and y, and more than 0.3 units in front of the camera.
        /// </summary>
        private float minValue = 0.3f;
        private float maxValue = 0.7f;
        private GameObject currentShooter;
        /// <summary>
        /// Ensures only one anti-stalemate ResetJustShot call is pending at a time.
        /// </summary>
        private bool canResetShooter;

        private Chronos.Timeline timeline;
        private CyborgGameplayManager cyborgGameplaymanagerRef;
        private void Start()
        {
            cyborgGameplaymanagerRef = CyborgGameplayManager.Instance;
            timeline = cyborgGameplaymanagerRef.timelineWatch.GetComponent<Chronos.Timeline>();
        }

        void ResetJustShot()
        {
            justShot = null;
            canResetShooter = false;
            currentShooter = null;
        }

        void Update()
        {
            // With one enemy left, justShot would stop it from attacking again; 5 seconds later
            // ResetJustShot clears justShot so it can be picked. Invoke counts Unity time, not the
            // Chronos timeline.
            if (enemyShooterList.Count == 1 && !canResetShooter)
            {
                //an anti-stalemate rule
                canResetShooter = true;
                Invoke("ResetJustShot", 5);
            }

            if (enemyShooterList.Count == 0)
            {
                allKilled = true;
            }
            else
            {
                allKilled = false;
            }
            if (enemyShooterList.Count >= enemyMax)
            {
                // TimedSpawn reads this flag and stops creating enemies once the list holds
                // enemyMax or more.
                cannotGenerateEnemies = true;
            }
            else
            {
                cannotGenerateEnemies = false;
            }

            //time based shot is set running by a Coroutine
            if (!nextShotCounting && enemyShooterList.Count > 0)
            {
                StartCoroutine(ShotTimer());
                // Set right after starting, so later frames skip this block until ShotTimer clears
                // the flag after DoShot.
                nextShotCounting = true;
            }

            //put things closer than the range in a temporary list
            foreach (GameObject i in enemyShooterList)
            {
                if (range > Vector3.Distance(Camera.main.transform.position, i.transform.position))
                {
                    if (!enemiesInRange.Contains(i))
                    {
                        enemiesInRange.Add(i);
                    }
                }
                else if (enemiesInRange.Contains(i))
                {
                    enemiesInRange.Remove(i);
                }
            }

            //testing
            if (killAllDrones)
            {
                DroneSwarmManager.Instance.DestroyAll();
            }

            if (shouldWatchForLessThan && enemyShooterList.Count < spawnIfLessThan)
            {
                // The spawner is only switched on here, never off; e.g. with spawnIfLessThan 8 and
                // five enemies it is activated every frame.
                spawner.SetActive(true);
            }


        }

        // Check Timing
        IEnumerator ShotTimer()
        {
            // Waiting on the Chronos timeline makes the shot delay follow that timeline's time
            // scale.
            yield return timeline.WaitForSeconds(shotDelay);
            DoShot();
            nextShotCounting = false;
        }


        void DoShot()
        {
            if (dronesCanShoot)
            {
                enemyShooterListOutView.Clear();
                enemyShooterListInView.Clear();
                //Sort the items in range to see if they are in view
                foreach (GameObject enemy in enemiesInRange)
                {
                    Vector3 offScreenCheck = Camera.main.WorldToViewportPoint(enemy.transform.position);
                    // Example: viewport point (0.5, 0.5, 10) is on screen, while (0.8, 0.5, 10) or
                    // (0.5, 0.5, 0.2) goes to the off-screen list.
                    bool onScreen = offScreenCheck.z > minValue && offScreenCheck.x > minValue && offScreenCheck.x < maxValue && offScreenCheck.y > minValue && offScreenCheck.y < maxValue;
                    if (onScreen)
                    {
                        enemyShooterListInView.Add(enemy);
                    }
                    else
                    {
                        enemyShooterListOutView.Add(enemy);
                    }
                }

                //time for new enemy
                shotsMadeOnscn++;
                // Order of choice: the off-screen turn first, then any on-screen enemy, then an
                // off-screen one if canForceFromOffscreen. When the off-screen turn finds that
                // list empty, the counter still resets and the previous currentShooter stays
                // selected.
                if (shotsMadeOnscn >= OffscnShotEvery && canShootFromOffscreen)
                {
                    shotsMadeOnscn = 0;
                    if (enemyShooterListOutView.Count > 0)
                    {
                        selectShooter(enemyShooterListOutView);

                    }
                }
                else if (enemyShooterListInView.Count > 0)
                {
                    selectShooter(enemyShooterListInView);
                }
                else if (enemyShooterListOutView.Count > 0 && canForceFromOffscreen)
                {
                    selectShooter(enemyShooterListOutView);
                }



                //send the commands in this frame
                if (currentShooter != null)
                {
                    // currentShooter lasts between calls; the attack is sent only while its
                    // parentObject is active and it differs from justShot, so the same drone does
                    // not attack twice in a row until ResetJustShot clears justShot.
                    if (currentShooter.GetComponent<CyborgEnemy>().parentObject.activeSelf)
                    {
                        if (currentShooter != justShot)
                        {
                            justShot = currentShooter;
                            currentShooter.GetComponent<CyborgEnemy>().ForceAttack();


                        }
                    }
                }



            }
        }

        void selectShooter(List<GameObject> useList)
        {
            // The int overload of Random.Range excludes the upper bound, so the index runs from 0
            // to Count - 1; every caller checks Count > 0 first.
            currentShooter = useList[Random.Range(0, useList.Count)];
        }

    }

}
