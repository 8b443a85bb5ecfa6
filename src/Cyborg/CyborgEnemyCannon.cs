/*
 * Runs a repeating attack cycle for one cannon on the gameplay manager's Chronos timeline. Start
 * sets health, fetches the timeline and, with startCannonOnStart, raises openPanel. While
 * manualAttack is off, Update sees openPanel, lowers it and starts OpenPanelAndFire through
 * PrepareForAttack; the coroutine raises openPanel again after closing, so the cycle repeats. With
 * manualAttack set, a cycle runs only when PrepareForAttack is called from elsewhere.
 * cannonProcess holds the running coroutine, so a restart or a death stops it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Chronos;

namespace Cyborg
{
    /// <summary>
    /// Wall cannon. It waits, opens, telegraphs, fires and closes on a timeline-timed cycle, and it dies
    /// when its health runs out.
    /// </summary>
    public class CyborgEnemyCannon : MonoBehaviour
    {
        /// <summary>
        /// Cycle timings in timeline seconds. Example: waitToOpen 2, telegraph 0.5, waitToAttack
        /// 0.5, stayOpen 2: open at 2 s, telegraph at 2.5 s, fire at 3 s, close at 5 s; without
        /// manualAttack the next cycle starts a frame later, so shots land about 5 s apart.
        /// </summary>
        public float telegraphTime = 0.5f;
        public float waitToAttack = 0.5f;
        public Animator anim;
        public int pointValue = 100;
        public float waitToOpenTime = 2.00f;
        public float stayOpenTime = 2.00f;
        public AudioSource indicatorSound;
        public AudioSource doorOpenSound;
        public AudioSource doorCloseSound;
        public Transform emitter;
        public GameObject projectilePrefab;
        public GameObject muzzleFlashPrefab;
        public GameObject deathEnable;
        public GameObject disableObject;
        public int maxHealth = 600;
        public int currentHealth;
        public bool isAlive = true;
        /// <summary>
        /// Only this raises openPanel before any cycle has run; otherwise the automatic loop begins
        /// after the first PrepareForAttack call.
        /// </summary>
        public bool startCannonOnStart;
        public bool manualAttack;

        IEnumerator cannonProcess = null;
        bool openPanel;
        CyborgGameplayManager cyborgGameplaymanagerRef;
        Timeline timeline;

        /// <summary>
        /// Health only drops while positive. At zero or below with deathEnable set, the cycle
        /// stops, Death runs 0.1 s later and isAlive turns false; without deathEnable the cannon
        /// keeps firing. Example: 600 health and three 250 hits go 350, 100, -150, which kills it.
        /// </summary>
        public void TakeDamage(int amount)
        {
            if (currentHealth > 0)
            {
                currentHealth -= amount;
            }

            if (currentHealth <= 0)
            {
                if (deathEnable != null)
                {
                    ClearCannonProcess();
                    Invoke("Death", 0.1f);
                    isAlive = false;
                }
            }
        }
        /// <summary>
        /// Needs both deathEnable and disableObject assigned.
        /// </summary>
        public void Death()
        {
            deathEnable.SetActive(true);
            disableObject.SetActive(false);
        }





        /// <summary>
        /// Restarts the cycle from its first wait; a dead cannon ignores the call. Start must have
        /// run, because the coroutine's first step uses the timeline.
        /// </summary>
        public void PrepareForAttack()
        {
            if (isAlive == true)
            {
                ClearCannonProcess();
                cannonProcess = OpenPanelAndFire();
                StartCoroutine(cannonProcess);


                return;
            }
        }



        /// <summary>
        /// Instantiates new copies rather than pooling; the projectile takes the emitter's
        /// rotation, which sets its flight direction.
        /// </summary>
        public void DoRangeAttack()
        {
            Instantiate(projectilePrefab, emitter.position, emitter.rotation);
            Instantiate(muzzleFlashPrefab, emitter.position, emitter.rotation);
        }

        // Start is called before the first frame update
        void Start()
        {
            // Health is set here, so damage taken before Start applies to the Inspector value.
            currentHealth = maxHealth;
            if (startCannonOnStart == true)
            {
                openPanel = true;
            }

            cyborgGameplaymanagerRef = Common.Singleton<CyborgGameplayManager>.Instance;

            timeline = cyborgGameplaymanagerRef.timelineWatch.GetComponent<Timeline>();
        }

        // Update is called once per frame
        void Update()
        {

            if (manualAttack == false)
            {
                if (openPanel == true)
                {
                    if (isAlive == true)
                    {
                        // Lowered first so the next frame does not start a second cycle.
                        openPanel = false;

                        ClearCannonProcess();
                        PrepareForAttack();
                    }


                }
            }

        }

        void ClearCannonProcess()
        {
            if (cannonProcess != null)
            {
                StopCoroutine(cannonProcess);
                cannonProcess = null;
            }
        }
        IEnumerator OpenPanelAndFire()
        {
            yield return timeline.WaitForSeconds(waitToOpenTime);

            if (doorOpenSound != null)
            {
                doorOpenSound.Play();
            }
            anim.SetTrigger("cannonOpen");
            yield return timeline.WaitForSeconds(telegraphTime);
            if (indicatorSound != null)
            {
                indicatorSound.Play();
            }

            anim.SetTrigger("telegraph");
            yield return timeline.WaitForSeconds(waitToAttack);
            DoRangeAttack();
            yield return timeline.WaitForSeconds(stayOpenTime);
            if (doorCloseSound != null)
            {
                doorCloseSound.Play();
            }

            anim.SetTrigger("cannonClose");
            // Raising the flag hands control back to Update for the next cycle.
            openPanel = true;
        }
    }
}
