/*
 * Drives the player's weapon: it picks one of the configured stat entries, runs a firing coroutine
 * that spawns pooled projectiles, cools heat down while no firing coroutine runs, and sizes an
 * aiming laser by raycast on each physics step. StartFiring, DwellFiring and TimedStopFiring begin
 * or schedule bursts. StopFiring ends them and arms the basic-blast and sonic cooldowns. The
 * weaponProcess field holds the one running firing or cooldown coroutine, so Update starts cooling
 * only when that slot is empty, and every new start clears the slot first. Coroutine waits use the
 * Chronos Timeline taken from the gameplay manager in Start.
 */
using LannoLor.Application.Input.ReticleSystem;
using System.Collections;
using System.Collections.Generic;
using Chronos;
using Common;
using UnityEngine;

using UnityEngine.Events;
using UnityEngine.UI;

namespace Cyborg
{
    public class CyborgWeapon : MonoBehaviour
    {
        /// <summary>
        /// Set when Update starts the heat cooldown, so the cooldown is not restarted every frame.
        /// StartFiring, StopFiring and FullWeaponVent clear it.
        /// </summary>
        [SerializeField]
        private bool isCoolDownActive;
        /// <summary>
        /// SwitchWeapon picks entries by position: entry 0 for the default case, 1 for Sonic, 2 for
        /// Electric and 3 for Heavy.
        /// </summary>
        [SerializeField]
        private List<CyborgWeaponStats> weapons = new List<CyborgWeaponStats>();
        private bool rocketActive = true;
        /// <summary>
        /// The setter recolours the player's weapon icon only while the heavy weapon is selected,
        /// and it runs even when the value does not change.
        /// </summary>
        public bool RocketActive
        {
            get { return rocketActive; }
            set
            {
                rocketActive = value;
                if (currentWeapon.weaponType == WeaponType.Heavy)
                {
                    CyborgPlayer.Instance.ChangeWeaponIconColor(rocketActive);
                }
            }
        }
        private bool weaponActive = true;
        /// <summary>
        /// The equality guard lets WeaponRotationSwitch run only on a real change. While the value
        /// is false, the firing loop idles without shooting.
        /// </summary>
        public bool WeaponActive
        {
            get { return weaponActive; }
            set
            {
                if (weaponActive == value) return;
                weaponActive = value;

                WeaponRotationSwitch(weaponActive);
            }
        }

        public float MaxLaserDistance = 2000;
       
        /// <summary>
        /// Seconds of timeline time after the last allowed heavy shot before rockets are switched
        /// back on.
        /// </summary>
        public float rocketCoolDown = 6f;
        public float BasicBlastFireRateIncrease = .01f;
        public float BasicBlastIncrease;
        /// <summary>
        /// BasicBlastCoolDown sets this flag. The next basic StartFiring consumes it and zeroes
        /// BasicBlastIncrease.
        /// </summary>
        public bool BasicBlastRecharge;
        public float BasicBlastFireMax = 1f;
        public float basicBlastCoolDown = 1.5f;
        /// <summary>
        /// While true, StopFiring does not schedule another BasicBlastCoolDown, so only one is
        /// pending at a time.
        /// </summary>
        public bool BasicBlastLock;
        [SerializeField]
        private UnityEngine.Transform emitter;

        /// <summary>
        /// Timeline seconds that TimedStopFiring waits before stopping.
        /// </summary>
        public float StopFiringTimer = .75f;
        //heat limit
        [SerializeField]
        private int maxHeatValue = 30;
        /// <summary>
        /// Heat removed per cooldown tick. Starting from 30 with a reduction of 2, the heat reaches
        /// exactly 0 after 15 ticks.
        /// </summary>
        [SerializeField]
        private int heatReductionValue = 2;
        //vent limit
        [SerializeField]
        private int maxVentValue = 10;
        [SerializeField]
        private int ventReductionValue = 1;
        /// <summary>
        /// Seconds between vent decrements. At 0.1 s and a reduction of 1, a vent value of 10
        /// drains in about one second.
        /// </summary>
        [SerializeField]
        private float ventCoolDownRate = .1f;
        //ui
        public Image OverHeatForeground;
        public Image VentForeground;
        public LineRenderer LaserLineRenderer;
        /// <summary>
        /// The object the laser currently ends on, or null when the laser runs its full length.
        /// </summary>
        public GameObject HitObject;
        /// <summary>
        /// Local-space end point (0, 0, MaxLaserDistance) for an unobstructed laser. It is built
        /// once in Start, so later changes to MaxLaserDistance do not affect it.
        /// </summary>
        private Vector3 maxLaserVector;
        //animation
        public Animator WeaponAnimator;
        public AudioSource WeaponSwitchAudio;
        //switch objects
        public GameObject BasicWeaponObj;
        public GameObject HeavyWeaponObj;
        public GameObject SonicWeaponObj;
        /// <summary>
        /// Heavy shots allowed before RocketCoolDown runs. rocketShots counts toward this limit and
        /// is reset only by that coroutine.
        /// </summary>
        public int RocketShotsMax;
        private int rocketShots;
        //sonic on/off
        public bool SonicActive = true;
        /// <summary>
        /// Kept as the IEnumerator so ClearWeaponProcess can stop it and mark the slot empty.
        /// </summary>
        private IEnumerator weaponProcess;
        /// <summary>
        /// The pending end of the last dwell burst; a new dwell burst or an interrupting stop
        /// cancels it.
        /// </summary>
        private Coroutine burstEndCountdown;
        /// <summary>
        /// Ends the firing loop, blocks StartFiring and shrinks the laser. It is cleared when heat
        /// cools to zero or on a full vent.
        /// </summary>
        [SerializeField]
        private bool overHeated;
        [SerializeField]
        private CyborgWeaponStats currentWeapon;
        [SerializeField]
        private CyborgWeaponStats levelWeapon;
        [SerializeField]
        private int currentHeatValue;
        /// <summary>
        /// Seconds between heat decrements. The cooldown re-reads it on each tick.
        /// </summary>
        [SerializeField]
        private float currentCoolDownRate;
        [SerializeField]
        private float normalCoolDownRate;
        [SerializeField]
        private float overHeatedCoolDownRate;
        //for vent
        [SerializeField]
        private int currentVenttValue;
        /// <summary>
        /// CheckToVent performs a full vent only while this is true. VentCoolDown clears it once
        /// the vent value drains.
        /// </summary>
        [SerializeField]
        private bool canVent;

        /// <summary>
        /// Half-width, in degrees, of the random pitch and yaw given to basic shots. Each basic
        /// StartFiring resets it and FireWeapon widens it.
        /// </summary>
        [SerializeField]
        private float currentSpreadAmount;

        [SerializeField]
        private UnityEvent playerStartFiring;
        [SerializeField]
        private UnityEvent playerStopFiring;

        //Chronos
        private Timeline timeline;
        /// <summary>
        /// Cached in Start. DwellFiring reads its pause flag.
        /// </summary>
        private CyborgGameplayManager cyborgGameplaymanagerRef;

        public bool interruptFireLimit;

        #region PublicMethods
        /// <summary>
        /// Shows the matching weapon model and picks the stats entry by fixed index. The Electric
        /// case changes only the stats and leaves the model objects as they were. The muzzle
        /// follows the chosen entry's weaponType. A firing coroutine that is already running picks
        /// up the new currentWeapon on its next pass.
        /// </summary>
        public void SwitchWeapon(WeaponType wType)
        {
            switch (wType)
            {
                case WeaponType.Sonic:
                    BasicWeaponObj.SetActive(false);
                    HeavyWeaponObj.SetActive(false);
                    SonicWeaponObj.SetActive(true);
                    currentWeapon = weapons[1];
                    break;
                case WeaponType.Electric:
                    currentWeapon = weapons[2];
                    break;
                case WeaponType.Heavy:
                    SonicWeaponObj.SetActive(false);
                    BasicWeaponObj.SetActive(false);
                    HeavyWeaponObj.SetActive(true);
                    currentWeapon = weapons[3];
                    break;
                default:
                    HeavyWeaponObj.SetActive(false);
                    SonicWeaponObj.SetActive(false);
                    BasicWeaponObj.SetActive(true);
                    currentWeapon = weapons[0];
                    break;

            }

            Singleton<CyborgMuzzleChange>.Instance.SwitchMuzzle(currentWeapon.weaponType);

            if (WeaponSwitchAudio != null)
            {
                WeaponSwitchAudio.Play();
            }
        }

        /// <summary>
        /// Spawns a projectile from the pool at the emitter's pose and loads it with the current
        /// weapon's type and damage. Spread applies only when the projectile's own wType is Basic.
        /// </summary>
        public void FireWeapon()
        {
            GameObject projectile = Singleton<CyborgGameplayManager>.Instance.playerProjectilePool.Spawn(emitter.transform.position, emitter.transform.rotation);

            CyborgProjectile cyborgProjectile = projectile.GetComponent<CyborgProjectile>();
            if (cyborgProjectile != null)
            {
                cyborgProjectile.ApplyProjectileValues(currentWeapon.weaponType, currentWeapon.damageValue);
            }
            if (cyborgProjectile != null && cyborgProjectile.wType == WeaponType.Basic)
            {
                // Spread grows by one step per shot while it is below the maximum. With a rate of
                // 0.5 and a maximum of 2, spreads run 0.5, 1, 1.5, 2 and then stay at 2.
                if (currentSpreadAmount < currentWeapon.maxRadialSpread)
                {
                    currentSpreadAmount += currentWeapon.spreadIncreasRate;
                }
                cyborgProjectile.transform.Rotate(Random.Range(-currentSpreadAmount, currentSpreadAmount), Random.Range(-currentSpreadAmount, currentSpreadAmount), 0);
            }

        }

        /// <summary>
        /// While the game is paused, only the pending stops are cancelled and nothing starts.
        /// </summary>
        public void DwellFiring()
        {

            // Cancels a pending Invoke of StopFiring and the earlier burst's countdown so an
            // earlier scheduled stop does not cut this burst short.
            CancelInvoke("StopFiring");
            if (burstEndCountdown != null) StopCoroutine(burstEndCountdown);

            if (!cyborgGameplaymanagerRef.isPaused)
            {
                StartFiring();
                // Dwell firing is a fixed burst: StopFiring runs 2.25 seconds of timeline time
                // later. Each call starts its own countdown in place of the earlier one.
                burstEndCountdown = StartCoroutine(BurstEndCountdown());
            }
        }

        private IEnumerator BurstEndCountdown()
        {
            yield return timeline.WaitForSeconds(2.25f);

            StopFiring();
        }

        /// <summary>
        /// The toggle object is shown before the early returns, so an overheated or rocket-less
        /// start still shows it until StopFiring hides it.
        /// </summary>
        public void StartFiring()
        {
            if (currentWeapon.toggleObject != null)
            {
                currentWeapon.toggleObject.SetActive(true);
            }


            // When overheated, the cooldown rate is left untouched, so the overheated rate chosen
            // by Update stays in effect.
            if (overHeated) return;


            currentCoolDownRate = normalCoolDownRate;

            if (currentWeapon.weaponType == WeaponType.Heavy && !RocketActive) return;

            if (currentWeapon.weaponType == WeaponType.Basic)
            {
                if (BasicBlastRecharge)
                {
                    BasicBlastRecharge = false;
                    BasicBlastIncrease = 0;
                }

                currentSpreadAmount = 0;
            }

            // Clearing the slot also stops a running heat cooldown, so heat does not drop while
            // firing. isCoolDownActive is reset so Update can start cooling once this loop is
            // cleared.
            if (weaponProcess != null) ClearWeaponProcess();
            isCoolDownActive = false;
            weaponProcess = StartFiringWeapon();
            StartCoroutine(weaponProcess);

            WeaponAnimator.SetTrigger("shoot");

            playerStartFiring.Invoke();
        }

        /// <summary>
        /// Leaves weaponProcess null, so on the next frame Update begins cooling if heat remains.
        /// </summary>
        public void StopFiring()
        {

            WeaponAnimator.SetTrigger("stop");

            if (currentWeapon.toggleObject != null)
            {
                currentWeapon.toggleObject.SetActive(false);
            }

            ClearWeaponProcess();

            isCoolDownActive = false;

            // The lock keeps repeated stops from queueing extra Invokes. Invoke runs on Unity's
            // time, not on the Chronos timeline.
            if (currentWeapon.weaponType == WeaponType.Basic && !BasicBlastLock)
            {
                BasicBlastLock = true;

                Invoke("BasicBlastCoolDown", basicBlastCoolDown);
            }

            // After stopping, sonic shots stay off for fireRate seconds.
            if (currentWeapon.weaponType == WeaponType.Sonic && SonicActive)
            {
                SonicActive = false;
                Invoke("SonicCoolDown", currentWeapon.fireRate);
            }


            playerStopFiring.Invoke();

            // interruptFireLimit cancels a pending StopFiring Invoke and the dwell burst's
            // countdown once, then clears itself.
            if (interruptFireLimit)
            {
                CancelInvoke("StopFiring");
                if (burstEndCountdown != null) StopCoroutine(burstEndCountdown);
                interruptFireLimit = false;
            }
        }

        /// <summary>
        /// Only the Over state schedules a stop. Other states do nothing, and they do not cancel a
        /// stop that is already scheduled.
        /// </summary>
        public void TimedStopFiring(Reticle.State inboundState)
        {
            if (inboundState == Reticle.State.Over)
            {
           
                StartCoroutine(CountdownStopFiring(inboundState));
            }
        }
   
        #endregion

        /// <summary>
        /// Calls are ignored unless canVent is true.
        /// </summary>
        public void CheckToVent()
        {
            if (canVent)
            {
                FullWeaponVent();
            }
        }

        /// <summary>
        /// Returns null instead of throwing for an index outside the list.
        /// </summary>
        public CyborgWeaponStats GetWeaponAtIndex(int index)
        {
            if (index >= 0 && index < weapons.Count)
            {
                return weapons[index];
            }
            return null;
        }

        #region MonoMethods

        /// <summary>
        /// Entry 0 is the starting weapon.
        /// </summary>
        private void Awake()
        {
            if (weapons != null && weapons[1] != null)
            {
                currentWeapon = weapons[0];
            }
        }

        /// <summary>
        /// Missing references are logged rather than thrown.
        /// </summary>
        private void Start()
        {
            if (emitter == null)
            {
                Debug.LogError("CyborgWeapon.cs: Start(): emitter is null");
            }
            if (OverHeatForeground == null)
            {
                Debug.LogError("CyborgWeapon.cs: Start(): overHeatForeground is null");
            }
            if (VentForeground == null)
            {
                Debug.LogError("CyborgWeapon.cs: Start(): ventForeground is null");
            }
            maxLaserVector = new Vector3(0, 0, MaxLaserDistance);

            if (LaserLineRenderer == null)
            {
                Debug.LogError("CyborgWeapon.cs: Start(): laserLineRenderer is null");
            }
            else
            {
                // The laser uses local space with its first point at the renderer's origin, so
                // FixedUpdate only has to move the second point along z.
                LaserLineRenderer.useWorldSpace = false;
                LaserLineRenderer.positionCount = 2;
                LaserLineRenderer.SetPosition(0, Vector3.zero);
                LaserLineRenderer.SetPosition(1, maxLaserVector);
                HitObject = null;
            }

            currentCoolDownRate = normalCoolDownRate;

            // The field already starts true, so the setter's equality guard returns at once.
            WeaponActive = true;

            cyborgGameplaymanagerRef = Common.Singleton<CyborgGameplayManager>.Instance;
            // Every coroutine wait in this class uses this timeline.
            timeline = cyborgGameplaymanagerRef.timelineWatch.GetComponent<Timeline>();
        }

        /// <summary>
        /// weaponProcess is not cleared when the cooldown coroutine ends, so a later cooldown first
        /// needs StartFiring, StopFiring or a vent to empty the slot and reset the flag.
        /// </summary>
        private void Update()
        {
            if (weaponProcess == null && currentHeatValue > 0 && !isCoolDownActive)
            {
                isCoolDownActive = true;
                // Overheated heat drains at overHeatedCoolDownRate. Otherwise the normal rate
                // applies.
                currentCoolDownRate = overHeated ? overHeatedCoolDownRate : normalCoolDownRate;
                ClearWeaponProcess();
                weaponProcess = StartWeaponCoolDown();
                StartCoroutine(weaponProcess);
            }

        }

        private void FixedUpdate()
        {
            if (LaserLineRenderer != null)
            {
                // While overheated the laser shrinks to zero length. Otherwise it ends at the
                // first collider hit within 500 units, or runs its full length past empty space.
                if (!overHeated)
                {
                    RaycastHit hit;

                    // Does the ray intersect any objects
                    if (Physics.Raycast(LaserLineRenderer.transform.position, LaserLineRenderer.transform.forward, out hit,
                         500))
                    {
                        if (hit.collider != null)
                        {
                            LaserLineRenderer.SetPosition(1, new Vector3(0, 0, hit.distance));
                            HitObject = hit.collider.gameObject;
                        }
                        else
                        {
                            LaserLineRenderer.SetPosition(1, maxLaserVector);
                            HitObject = null;
                        }
                    }
                    else
                    {
                        LaserLineRenderer.SetPosition(1, maxLaserVector);
                        HitObject = null;
                    }
                }
                else
                {
                    // HitObject keeps its last value while overheated.
                    LaserLineRenderer.SetPosition(1, Vector3.zero);
                }
            }

        }

        private void OnDestroy()
        {
            ClearWeaponProcess();
        }

        #endregion

        #region privateCoroutines

        /// <summary>
        /// The state tested after the wait is the one captured when the stop was scheduled.
        /// </summary>
        private IEnumerator CountdownStopFiring(Reticle.State inboundState)
        {
            yield return timeline.WaitForSeconds(StopFiringTimer);

            if (inboundState == Reticle.State.Over)
            {
                StopFiring();
            }
        }

        /// <summary>
        /// Resets heat, vent, the overheat flag and both gauges, stops any running coroutine and
        /// restores the laser to full length. Heat is 0 afterwards, so Update starts no cooldown.
        /// </summary>
        private void FullWeaponVent()
        {
            ClearWeaponProcess();
            currentHeatValue = 0;
            currentVenttValue = 0;
            OverHeatForeground.fillAmount = 0;
            VentForeground.fillAmount = 0;
            LaserLineRenderer.SetPosition(1, maxLaserVector);
            HitObject = null;
            overHeated = false;
            canVent = false;
            isCoolDownActive = false;
        }

        /// <summary>
        /// Does nothing when the slot is empty. Nulling the field is what lets Update start
        /// cooling.
        /// </summary>
        private void ClearWeaponProcess()
        {
            if (weaponProcess != null)
            {
                StopCoroutine(weaponProcess);
                weaponProcess = null;
            }
        }

        private void WeaponRotationSwitch(bool isActive)
        {
        }

        private IEnumerator StartFiringWeapon()
        {


            // Runs until overHeated turns true or the coroutine is stopped. Each pass fires at
            // most one shot (none while the weapon is inactive), then waits fireRate seconds.
            // The trailing yield null keeps the loop from spinning within one frame when no
            // weapon can fire.
            while (!overHeated)
            {
                if (!WeaponActive)
                {
                    yield return null;
                    continue;
                }
                // The shot that reaches RocketShotsMax still fires, and then rockets switch off.
                // With a maximum of 3, shots 1, 2 and 3 fire, and the cooldown starts at shot 3.
                if (currentWeapon.weaponType == WeaponType.Heavy && RocketActive)
                {
                    rocketShots++;
                    if (rocketShots >= RocketShotsMax)
                    {
                        RocketActive = false;
                        StartCoroutine(RocketCoolDown());
                    }
                    FireWeapon();
                    yield return timeline.WaitForSeconds(currentWeapon.fireRate);
                }
                else if (currentWeapon.weaponType == WeaponType.Basic)
                {
                    FireWeapon();
                    yield return timeline.WaitForSeconds(currentWeapon.fireRate);
                }
                else if (currentWeapon.weaponType == WeaponType.Sonic && SonicActive)
                {
                    FireWeapon();
                    yield return timeline.WaitForSeconds(currentWeapon.fireRate);
                }

                yield return null;
            }
        }

        /// <summary>
        /// Switching rockets back on through the property also recolours the icon if the heavy
        /// weapon is selected.
        /// </summary>
        private IEnumerator RocketCoolDown()
        {
            yield return timeline.WaitForSeconds(rocketCoolDown);

            rocketShots = 0;
            RocketActive = true;

        }

        private void BasicBlastCoolDown()
        {
            BasicBlastLock = false;
            BasicBlastRecharge = true;
        }

        private void SonicCoolDown()
        {
            SonicActive = true;
        }

        /// <summary>
        /// Each tick waits, removes heatReductionValue and updates the gauge. Starting from heat 7
        /// with a reduction of 2 and a maximum of 30, the fills are 5/30, 3/30, 1/30 and then 0 at
        /// the clamp, which also clears overHeated.
        /// </summary>
        private IEnumerator StartWeaponCoolDown()
        {
            while (currentHeatValue > 0)
            {
                yield return timeline.WaitForSeconds(currentCoolDownRate);
                currentHeatValue -= heatReductionValue;
                if (currentHeatValue <= 0)
                {
                    currentHeatValue = 0;
                    OverHeatForeground.fillAmount = 0;
                    overHeated = false;
                    yield return null;
                }
                else
                {
                    // Multiplying by 1f forces float division. Integer division would give 0 for
                    // any heat below the maximum.
                    OverHeatForeground.fillAmount = currentHeatValue / (maxHeatValue * 1f);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Follows the same tick pattern for the vent gauge. Reaching zero clears canVent, so
        /// CheckToVent stops venting.
        /// </summary>
        private IEnumerator VentCoolDown()
        {
            while (currentVenttValue > 0)
            {
                yield return timeline.WaitForSeconds(ventCoolDownRate);
                currentVenttValue -= ventReductionValue;
                if (currentVenttValue <= 0)
                {
                    currentVenttValue = 0;
                    VentForeground.fillAmount = 0;
                    canVent = false;
                    yield return null;
                }
                else
                {
                    VentForeground.fillAmount = currentVenttValue / (maxVentValue * 1f);
                    yield return null;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Per-weapon settings edited in the inspector. fireRate is the number of seconds between
    /// shots, and for sonic it is also the lockout after stopping.
    /// </summary>
    [System.Serializable]
    public class CyborgWeaponStats
    {
        public string name;
        public WeaponType weaponType;
        public int damageValue;
        public int overHeatValue;
        public GameObject projectilePrefab;
        public float fireRate;
        public GameObject muzzleFlashPrefab;
        public AudioSource muzzleSound;
        public float spreadIncreasRate;
        public float maxRadialSpread;
        public GameObject toggleObject;
    }
   
}
