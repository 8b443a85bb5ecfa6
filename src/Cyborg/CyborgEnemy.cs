/*
 * Drives one enemy that sits under a drone parent and is enabled again for each spawn. OnEnable
 * caches the gameplay manager, its Chronos timeline and the player, rolls this spawn's shield
 * chance and timings, starts the ranged-fire loop when an emitter is set, and adds the enemy to
 * ShotController's shooter list unless it is a node. Update runs the shield cycle: ShieldCounter
 * coroutines flip shieldOn after timeline waits, and parent animator triggers follow each flip
 * once. Shots come from CheckForRangeAttack or ForceAttack, both ending in DoRangeAttack.
 * OnDisable undoes the registration, scores a kill and despawns the parent unless regenerationTime
 * is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Chronos;

namespace Cyborg
{


    public class CyborgEnemy : MonoBehaviour
    {
        /// <summary>
        /// Delay that MeleeAttack passes to Invoke before MeleeAttackCooldown re-arms canAttack.
        /// </summary>
        public float attackSpeed = 3.00f; //Attack Speed/frequency in seconds
        public int damage = 10;
        /// <summary>
        /// Seconds CheckForRangeAttack waits after each roll, whether it fired or not; fireDelay is
        /// the one-off wait before the first roll.
        /// </summary>
        public float fireRate = 3f;
        public float fireDelay = 1.0f;
        /// <summary>
        /// Each roll draws a float between min and max and fires when it falls below
        /// targetFireRandomPercent. With 1, 10 and 2, the draw lands under 2 about (2 - 1) / (10 -
        /// 1), roughly 11% of the time; a target at or below min never fires.
        /// </summary>
        public float minRandomFirePercentage = 1.0f;
        public float maxRandomFirePercentage = 10.0f;
        public float targetFireRandomPercent = 2.0f;
        /// <summary>
        /// Makes DoRangeAttack return before it spawns anything; the fire loop's telegraph trigger
        /// still plays.
        /// </summary>
        public bool neverFire = false;
        /// <summary>
        /// Maximum raycast distance; the player must be this close with a clear line from the
        /// emitter.
        /// </summary>
        public float firingRange = 10f;
        /// <summary>
        /// Condition of the fire loop; clearing it ends the loop at the next check, after the
        /// current fireRate wait.
        /// </summary>
        public bool enableFireRange = true;
        public Transform emitter;
        public int pointValue = 100;
        /// <summary>
        /// Gap between the telegraph trigger and the shot in the fire loop, and the Invoke delay
        /// ForceAttack uses.
        /// </summary>
        public float telegraphTime = 0.2f;
        public Animator anim;
        public float speed = 1.0f;
        public GameObject parentObject;
        public GameObject enableOnDeath;
        /// <summary>
        /// When set, OnDisable does not ask the player to drop this enemy from its melee list.
        /// </summary>
        public bool dontUseEnemyList; //If parent node needs to not attack.
        /// <summary>
        /// Nodes are never added to or removed from ShotController's lists.
        /// </summary>
        public bool isANode;
        private bool canAttack = true;
        /// <summary>
        /// When positive, each enable starts a countdown that despawns the parent drone.
        /// </summary>
        public float selfDestructTime;
        public bool shieldOn;
        public GameObject shieldObject;
        public float shieldWaitBegin;
        public float shieldDuration;
        public bool shieldRepeat; //if shield cycle continues (ON OFF ON OFF)
        /// <summary>
        /// While set, Update keeps shieldOn false and ShieldEnabler starts nothing.
        /// </summary>
        public bool shieldDestroyed;

        /// <summary>
        /// Each enable re-rolls shieldWaitBegin or shieldDuration between 0 and its configured
        /// value.
        /// </summary>
        public bool randomWaitBegin;
        public bool randomDuration;
        /// <summary>
        /// Inspector timings captured before any roll overwrites the public fields; rolling from
        /// the fields themselves would shrink the range on every spawn.
        /// </summary>
        float configuredShieldWaitBegin;
        float configuredShieldDuration;


        /// <summary>
        /// When set, each enable clears shieldDestroyed and sets it again on a 1-in-3 roll, so
        /// about a third of spawns get no shield; when unset, shieldDestroyed keeps whatever value
        /// it had.
        /// </summary>
        public bool mightUseShield;
        /// <summary>
        /// Turns the shield on at enable and stops Update from starting the timer that would turn
        /// it off.
        /// </summary>
        public bool forcePermanentShield;

        /// <summary>
        /// Non-zero makes OnDisable skip all cleanup, and is the delay before RegenerateCounter
        /// restores health.
        /// </summary>
        public float regenerationTime;
        public bool killRendererInstead;
        /// <summary>
        /// Latch so RegenerationProcess hides the enemy only once until RegenerateCounter clears
        /// it.
        /// </summary>
        bool hasRegenerated = false;
        private CyborgPlayer player;
        string meleeRangeName;

        /// <summary>
        /// Latches so the parent animator gets one shieldOn or shieldOff trigger per change of
        /// shieldOn, not one per frame.
        /// </summary>
        bool shieldTurnedOnOnce = false;
        bool shieldTurnedOFFOnce = false;
        /// <summary>
        /// Set while a ShieldCounter runs, so ShieldEnabler and Update keep at most one going at a
        /// time.
        /// </summary>
        bool shieldCounterStarted = false;

        int chanceOfShieldUse = 0;


        int currentWaypointIndex;
        IEnumerator rangeAttackProcess = null;
        readonly bool inRange = false;

        //FOR TESTING
        float startTime;
        float journeyLength;
        Vector3 startPoint;
        Vector3 endPoint;
        float distCovered;

        Animator parentAnimator;
        ShotController shotControllerRef;
        CyborgGameplayManager cyborgGameplaymanagerRef;
        GameObject weaponHolder;
        /// <summary>
        /// Drone mesh animator; its engage and fire triggers are sent only while its GameObject is
        /// itself active.
        /// </summary>
        public Animator DronemeshAnim;
        [SerializeField]
        UnityEvent enemyEquipWeapon;

        /// <summary>
        /// Chronos timeline from the manager's timelineWatch; ShieldCounter waits on it, so shield
        /// timing follows that clock's time scale while the other waits use Unity's scaled time.
        /// </summary>
        Timeline timeline;



        /// <summary>
        /// Hides the enemy and disables its collision, then, if allowed, starts the timer that
        /// restores it. Later calls do nothing until RegenerateCounter clears hasRegenerated, which
        /// never happens when canRegenerate was false.
        /// </summary>
        public void RegenerationProcess(bool canRegenerate)
        {
            if (hasRegenerated == false)
            {
                //If not visibile, continue
                GetComponent<MeshRenderer>().enabled = false;
                GetComponent<Collider>().enabled = false;
                if (canRegenerate == true)
                {
                    StartCoroutine(RegenerateCounter());

                }
                hasRegenerated = true;

            }
        }

        /// <summary>
        /// These four setters change the MeshRenderer and Collider directly and leave
        /// hasRegenerated alone; each needs both components on this object.
        /// </summary>
        public void RegenerateColliderOff()
        {
            //If not visibile, continue
            GetComponent<MeshRenderer>().enabled = false;
            GetComponent<Collider>().enabled = false;

        }
        public void RegenerateMeshRendererOff()
        {
            //If not visibile, continue
            GetComponent<MeshRenderer>().enabled = false;

        }
        public void RegenerateMeshRendererOn()
        {
            //If not visibile, continue
            GetComponent<MeshRenderer>().enabled = true;

        }
        public void RegenerateColliderOn()
        {
            GetComponent<MeshRenderer>().enabled = true;
            GetComponent<Collider>().enabled = true;

        }
        /// <summary>
        /// StartAttack runs on the parent drone every time; the engage trigger, the shot after
        /// telegraphTime and enemyEquipWeapon follow only while the drone mesh is active. OnDisable
        /// cancels a shot still pending.
        /// </summary>
        public void ForceAttack()
        {
            //Normally parentObject.GetComponent<DroneMovement>().ReturnToFlock(); but as a child of a bossable drone this might be danagerous.
            parentObject.GetComponent<DroneMovement>().StartAttack();
            if(DronemeshAnim.gameObject.activeSelf == true)
            {
                DronemeshAnim.SetTrigger("engage");
                Invoke("DoRangeAttack", telegraphTime);

                enemyEquipWeapon.Invoke();
            }
        }

        public void DoRangeAttack()
        {
            if (neverFire == true)
            {
                return;
            }


            // The projectile comes from the manager's pool at the emitter with no rotation; the
            // LookAt below gives it its heading.
            GameObject projectileInstance = Common.Singleton<CyborgGameplayManager>.Instance.enemyProjectilePool.Spawn(emitter.transform.position, Quaternion.identity);

            // Miss offsets in world units; index 0 aims straight at the player.
            float[] aimAtPlayerOffsetValues = { 0.0f, 0.05f, 0.40f,  0.70f };
            int randomValue = UnityEngine.Random.Range(0, aimAtPlayerOffsetValues.Length);
            Vector3 aimOffset;
            // Integer Random.Range excludes its maximum, so this yields 0 or 1, choosing an x or a
            // y offset. Example: randomValue 2 and randomBoolean 1 give (0, 0.40, 0), aiming 0.4
            // units above the player's position.
            int randomBoolean = UnityEngine.Random.Range(0, 2); ;
            switch (randomBoolean)
            {
                case 0:
                    aimOffset = new Vector3(aimAtPlayerOffsetValues[randomValue], 0, 0); //Very likely
                    break;
                case 1:
                    aimOffset = new Vector3(0, aimAtPlayerOffsetValues[randomValue], 0); //Very likely
                    break;
                case 2:
                    aimOffset = new Vector3(0, 0, aimAtPlayerOffsetValues[randomValue]); //unlikely
                    break;
                default:
                    aimOffset = new Vector3(0, 0, 0);
                    break;
            }

            // Overrides the roll so that every shot aims exactly at the player.
            if (shotControllerRef.alwaysAimForPlayer == true)
            {
                aimOffset = new Vector3(0, 0, 0);
            }

            Vector3 aimLocation = player.transform.position + aimOffset;

            // LookAt turns the projectile's forward axis toward the aim point, and that is the
            // axis CyborgEnemyProjectile moves along.
            projectileInstance.transform.LookAt(aimLocation); //Look at middle of player.



            if (DronemeshAnim.gameObject.activeSelf == true)
            {
                DronemeshAnim.SetTrigger("fire");
            }


            Common.Singleton<CyborgGameplayManager>.Instance.droneMuzzleFlashPool.Spawn(emitter.transform.position, Quaternion.identity);


        }

        /// <summary>
        /// Waits on the timeline, then sets shieldOn to shieldState and clears shieldCounterStarted
        /// so the next counter can start.
        /// </summary>
        IEnumerator ShieldCounter(float useDuration, bool shieldState)
        {
            yield return timeline.WaitForSeconds(useDuration);
            shieldOn = shieldState;
            shieldCounterStarted = false;

        }



        void Awake()
        {
            // The serialized timings, kept as the ranges each spawn rolls from.
            configuredShieldWaitBegin = shieldWaitBegin;
            configuredShieldDuration = shieldDuration;
        }

        void OnEnable()
        {
            // Needs a parent; its Animator, which may be null, receives the shield triggers in
            // Update.
            parentAnimator = transform.parent.gameObject.transform.GetComponent<Animator>();
            // Singletons are looked up once and kept across pooled re-enables.
            if(cyborgGameplaymanagerRef == null)
            {
                cyborgGameplaymanagerRef = Common.Singleton<CyborgGameplayManager>.Instance;
                weaponHolder = cyborgGameplaymanagerRef.weaponHolder;
            }


         
            if(timeline == null)
            {
                timeline = cyborgGameplaymanagerRef.timelineWatch.GetComponent<Timeline>();
            }





            // A counter stopped by the last disable never cleared its flag, so each enable starts
            // its own.
            shieldCounterStarted = false;
            // A permanent shield skips the shield rolls and ShieldEnabler entirely.
            if (forcePermanentShield == true)
            {
                shieldOn = true;
            }
            else
            {

                if (mightUseShield == true)
                {
                    shieldDestroyed = false;
                    // Range(0, 3) returns 0, 1 or 2; only 0 removes the shield.
                    chanceOfShieldUse = UnityEngine.Random.Range(0, 3);
                    if (chanceOfShieldUse == 0) //worst chance
                    {
                        shieldDestroyed = true;
                    }}


                if (randomWaitBegin == true)
                {
                    // Each enable rolls again from the serialized value.
                    shieldWaitBegin = UnityEngine.Random.Range(0.0f, configuredShieldWaitBegin);
                }

                // Example: a configured duration of 4 gives this spawn anywhere from 0 to 4
                // timeline seconds; at 0, Update never starts the off timer.
                if (randomDuration == true)
                {
                    shieldDuration = UnityEngine.Random.Range(0.0f, configuredShieldDuration);
                }



                // Starts the wait-begin timer only if the shield is off; a shield still on from an
                // earlier spawn is left for Update.
                ShieldEnabler();


            }

            // Looks up the player by the MainCamera tag, also for an enemy that never fires,
            // since the range check and the cleanup use it. That object must carry a CyborgPlayer.
            player = (GameObject.FindGameObjectWithTag("MainCamera")).GetComponent<CyborgPlayer>();
            if (player == null)
            {
                Debug.LogError("CyborgEnemy.cs: Start(): player is null");
            }


            // The fire loop needs the emitter as its raycast origin.
            if (emitter != null)
            {
                StartCoroutine(CheckForRangeAttack());
            }

            shotControllerRef = Common.Singleton<ShotController>.Instance;
            if (isANode == false)
            {
                shotControllerRef.enemyShooterList.Add(gameObject); //Add yourself to the list of enemies that can fire.
            }

            if (selfDestructTime > 0)
            {
                StartCoroutine(SelfDestruct());

            }

        }

        /// <summary>
        /// Starts the turn-on timer only when the wait is positive, the shield is off, no counter
        /// is running and the shield is not destroyed. Example: shieldWaitBegin 2 turns the shield
        /// on after 2 timeline seconds.
        /// </summary>
        void ShieldEnabler()
        {
            if (shieldWaitBegin > 0 && shieldOn == false && shieldCounterStarted == false && shieldDestroyed == false) //Start with ghost, No shield.
            {
                shieldCounterStarted = true;
                StartCoroutine(ShieldCounter(shieldWaitBegin, true));
            }

        }

        void Update()
        {
            if (shieldDestroyed == false)
            {
                // With repeat on, this runs every frame, so each time the off timer ends the
                // wait-begin timer starts again.
                if (shieldRepeat == true)
                {

                    ShieldEnabler();
                }


                // Starts the turn-off timer once the shield is on. For a permanent shield the flag
                // is still set, which keeps ShieldEnabler from starting further counters. Example
                // cycle with wait 2, duration 3 and repeat: off 2 s, on 3 s, off 2 s, on 3 s.
                if (shieldDuration > 0 && shieldOn == true && shieldCounterStarted == false) //Start with ghost, No shield.
                {
                    shieldCounterStarted = true;
                    if (forcePermanentShield == false)
                    {
                        StartCoroutine(ShieldCounter(shieldDuration, false));

                    }
                }
                // Triggers go out only while parentObject is active; if it is not, the latch stays
                // unset and the trigger is tried again next frame.
                if (parentAnimator != null)
                {
                    if (shieldTurnedOnOnce == false)
                    {
                        if (shieldOn == true)
                        {
                            if (parentObject.activeSelf == true)
                            {
                                parentAnimator.SetTrigger("shieldOn");
                                shieldTurnedOnOnce = true;
                                shieldTurnedOFFOnce = false;
                            }
                        }
                    }
                    if (shieldTurnedOFFOnce == false)
                    {
                        if (shieldOn == false)
                        {
                            if (parentObject.activeSelf == true)
                            {
                                parentAnimator.SetTrigger("shieldOff");
                                shieldTurnedOnOnce = false;
                                shieldTurnedOFFOnce = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // A destroyed shield is forced off and sends a single shieldOff if the on trigger
                // had been sent.
                shieldOn = false;
                if (shieldTurnedOnOnce == true)
                {
                    if (parentObject.activeSelf == true)
                    {
                        shieldTurnedOnOnce = false;
                        parentAnimator.SetTrigger("shieldOff");
                    }

                }
            }
        }

        IEnumerator SelfDestruct()
        {
            // Uses Unity's scaled time rather than the timeline.
            yield return new WaitForSeconds(selfDestructTime);
            parentObject.GetComponent<DroneMovement>().SelfDeSpawn();
        }


        void OnDisable()
        {
            // Drops a shot still pending from ForceAttack so it cannot fire after despawn.
            CancelInvoke("DoRangeAttack");

            // A regenerating enemy skips every step below: it stays in the lists, scores nothing
            // and does not despawn its parent.
            if (regenerationTime == 0)
            {
                if (isANode == false)
                {
                    // List.Remove does nothing when the object is absent; the Contains checks
                    // below guard the same way.
                    shotControllerRef.enemyShooterList.Remove(gameObject); //Remove self from list
                    if (shotControllerRef.enemiesInRange.Contains(gameObject) == true)
                    {
                        shotControllerRef.enemiesInRange.Remove(gameObject);
                    }

                    if (shotControllerRef.enemyShooterListInView.Contains(gameObject) == true)
                    {
                        shotControllerRef.enemyShooterListInView.Remove(gameObject);
                    }

                    if (shotControllerRef.enemyShooterListOutView.Contains(gameObject) == true)
                    {
                        shotControllerRef.enemyShooterListOutView.Remove(gameObject);
                    }

                  

                }

                if (dontUseEnemyList == false)
                {
                    player.RemoveMeleeEnemyFromList(this);
                }

                // Needs an EnemyHealth here. At zero or below it awards pointValue, spawns the
                // death effect at this position with the parent's rotation and stops the player's
                // weapon.
                if (GetComponent<EnemyHealth>().currentHealth <= 0)
                {
                    Common.Singleton<CyborgGameplayManager>.Instance.AddPointsToScore(pointValue);
                    Common.Singleton<CyborgGameplayManager>.Instance.deathObjectPool.Spawn(this.transform.position, parentObject.transform.rotation);

                    weaponHolder.GetComponent<CyborgWeapon>().interruptFireLimit = true;
                    weaponHolder.GetComponent<CyborgWeapon>().StopFiring();

                }


                // Runs on any disable without regeneration, not only on a kill.
                if (enableOnDeath != null)
                {
                    enableOnDeath.SetActive(true);
                }

                // Despawns the parent drone only when it has a DroneMovement, tested through
                // Unity's object-to-bool conversion.
                if ((parentObject != null) && (parentObject.GetComponent<DroneMovement>()))
                {
                    parentObject.GetComponent<DroneMovement>().SelfDeSpawn();
                }
            }
        }

        /// <summary>
        /// After regenerationTime seconds, restores full health. With an Animator on an active
        /// object, the regenerate trigger runs and the renderer and collider are left as they are;
        /// otherwise both are re-enabled here. Clearing hasRegenerated lets the next
        /// RegenerationProcess run.
        /// </summary>
        IEnumerator RegenerateCounter()
        {
            yield return new WaitForSeconds(regenerationTime); //Wait for X seconds and then respawn.
            gameObject.GetComponent<EnemyHealth>().currentHealth = gameObject.GetComponent<EnemyHealth>().startingHealth;

            if (gameObject.GetComponent<Animator>() && gameObject.activeSelf)
            {
                gameObject.GetComponent<Animator>().SetTrigger("regenerate");
            }
            else
            {
                gameObject.GetComponent<MeshRenderer>().enabled = true;
                gameObject.GetComponent<Collider>().enabled = true;
            }
            hasRegenerated = false;
        }


        /// <summary>
        /// Hits only a living player and only off cooldown; canAttack stays false for attackSpeed
        /// seconds.
        /// </summary>
        void MeleeAttack()
        {
            if (player.CurrentHp > 0)
            {
                if (canAttack == true)
                {
                    player.TakeDamage(damage);
                    canAttack = false;
                    Invoke("MeleeAttackCooldown", attackSpeed); //Have a buffer after the first attack.
                }
            }//Attack the player.
        }

        void MeleeAttackCooldown()
        {
            canAttack = true;
            if (inRange == true)
            {
                MeleeAttack();
            }//Attack the player.

        }



        IEnumerator CheckForRangeAttack()
        {

            // fireDelay and fireRate use Unity's scaled time, not the timeline. Example: fireDelay
            // 1, fireRate 3 and telegraphTime 0.2 give rolls at 1 s, 4 s and 7 s, and each shot
            // adds 0.2 s before the next 3 s wait.
            yield return new WaitForSeconds(fireDelay);
            while (enableFireRange == true)
            {
                float chanceOfFiring = UnityEngine.Random.Range(minRandomFirePercentage, maxRandomFirePercentage);
                if (chanceOfFiring < targetFireRandomPercent)
                {
                    RaycastHit hit;
                    //if raycast to player is successful
                    if (Physics.Raycast(emitter.position, player.transform.position - emitter.position, out hit, firingRange))
                    {

                        if (hit.collider != null)
                        {
                            //If its actually the player (Might not need to check this, since most things might be layermask, or might use something else)
                            if ((hit.collider.transform.root.gameObject) == player.gameObject)
                            {
                                if (this.gameObject.activeSelf == true)
                                {
                                    anim.SetTrigger("telegraph"); //Once wakes up, everytime they can attack is start coroutine, but set falsw once done.
                                }

                                yield return new WaitForSeconds(telegraphTime);
                                DoRangeAttack();

                            }
                        }

                    }
                }
                yield return new WaitForSeconds(fireRate);
            }
        }
    }


}
