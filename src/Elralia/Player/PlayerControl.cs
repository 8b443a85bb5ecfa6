/*
 * Drives the player's swimming, melee strike, charge and dash attack through a Unity Rigidbody,
 * steering each physics step by the headset camera's forward direction and roll. FixedUpdate is
 * the hub. Once a GameBeginEvent has supplied the camera, and while no respawn is running, it
 * advances the strike, dash, knockback and fog-flash timers, picks a target speed from the state
 * flags, eases the actual speed toward it and writes the velocity. Dash targeting runs through the
 * static DashTarget events and a raycast lock-on that arms a homing dash. Collisions and triggers
 * break rocks, scrape walls, respawn the player, apply knockback and register hits. The flags
 * charging, dashing, striking and knockedBack are shared by all these paths; other code usually
 * ends a dash by calling knockBack or by setting dashTimeT to dashDuration.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elralia.Boss;
using Elralia.Environment;
using Elralia.EventsSystem;
using Elralia.FX;
using Elralia.Player;
using Chronos;
using Common.Time;
using LannoLor.Application.Pools;
using LannoLor.Common;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Scripting;
using Common.Scripts.Game;

namespace Elralia.Player
{
    public class PlayerControl : MonoBehaviour
    {
        /// <summary>
        /// Scene manager that supplies the reticle whose Target decides a deferred retarget, the
        /// score set in the outro, the clock controller, the pause flag and GameQuit.
        /// </summary>
        [SerializeField, UsedImplicitly]
        private ElraliaGameManager elraliaGameManager;

        /// <summary>
        /// Speed that the easing in updateActualSpeed aims for, paired with deltaMult as its rate;
        /// both are set only through setTargetSpeed.
        /// </summary>
        private float targetSpeed;
        /// <summary>
        /// Eased speed, already multiplied by the level's phase speed; swimming turns it into
        /// velocity and updateLevelController publishes it.
        /// </summary>
        public float actualSpeed;
        private float deltaMult;
        /// <summary>
        /// Each mode pairs a speed with a delta multiplier, and the multiplier times deltaTime is
        /// the SmoothStep t in updateActualSpeed, which SmoothStep clamps to 1; at a 0.02 s step,
        /// normalDeltaMult 20 gives t = 0.4 while knockbackDeltaMult 100 gives 2, clamped to 1,
        /// which lands on the target in one step.
        /// </summary>
        private float normalSpeed = 1f;
        private float normalDeltaMult = 20f;
        /// <summary>
        /// Every StartDashing call overwrites these with that dash's speed and rate.
        /// </summary>
        private float dashingSpeed = 4f;
        private float dashingDeltaMult = 20f;
        private float chargingSpeed = 1.5f;
        private float chargingDeltaMult = 10f;
        private float knockbackDeltaMult = 100;
        public bool simulateGearVR;
        private bool buttonDown;
        public float strikeDuration = 0.5f;
        private float strikeDurationT;
        [HideInInspector]
        public bool striking;
        private float buttonDownTimeT;
        private float dashTimeT;
        [HideInInspector]
        public bool dashing;
        /// <summary>
        /// Defaults for dashes started by OnDashGo; boost events pass their own duration, speed and
        /// rate instead.
        /// </summary>
        private static float DefaultDashDuration = 3f;
        private float dashDuration = DefaultDashDuration;
        private static float DefaultDashSpeed = 4f;
        private static float DefaultDashDeltaMult = 10f;
        private float chargeTimeT;
        public float chargeTime = 0.4f;
        [HideInInspector]
        public bool charging;

        /// <summary>
        /// Lock-on state: CheckForSlowMoDashTarget sets dashTargetFound and dashTargetXForm,
        /// FixedUpdate counts dashLookAtTimer while charging, and after dashLockTime seconds the
        /// target is locked, which lets swimming home in on it during a dash; ResetDashTarget
        /// clears all four.
        /// </summary>
        private bool dashTargetFound;
        private Transform dashTargetXForm;
        private float dashLookAtTimer;
        private float dashLockTime = 1f;
        private bool dashTargetLocked;
        /// <summary>
        /// Lock-on needs the boss within 200 units, but the lock breaks only beyond 250, so
        /// hovering near the limit does not make the target flicker.
        /// </summary>
        public float targetLockOnDistance = 200f;
        public float targetBreakDistance = 250f;
        public GameObject dashRamFXPrefab;
        /// <summary>
        /// Set when a strike rams an ObstacleRam and cleared again at the end of the same
        /// OnTriggerEnter call.
        /// </summary>
        private bool obstacleRammed;
        private bool bossStunned;
        private bool knockedBack;
        public float knockBackSpeedTarget;
        public float targetHitKnockbackTime;
        public float hurtKnockbackTime;
        public float obstacleKnockbackTime;
        /// <summary>
        /// Remaining knockback time; knockBack adds to it, so overlapping hits extend the knockback
        /// instead of restarting it.
        /// </summary>
        private float knockBackTimeT;
        private Collision collisionObject;
        private Vector3 collisionAdjust;
        private Vector3 moveVector;
        private Vector3 lastMoveVector;
        public float headTiltDeadzone = 15f;
        public float headTiltMultiplier = 0.03f;
        public bool lockCameraToCenter = true;
        [SerializeField]
        private GameObject cameraRecenter;
        /// <summary>
        /// Converts speed to velocity: a speed of 1 at phase speed 1 gives 50 units per second.
        /// </summary>
        private float velocityMultiplier = 50f;
        private float HMDSideTiltZ;
        private Rigidbody playerRigid;
        [SerializeField]
        private Animator armsAnimator;
        /// <summary>
        /// swipeNrT picks the swipe clip in updateStriking; swipeNr + 1 is the number of values it
        /// wraps through.
        /// </summary>
        private int swipeNrT;
        private int swipeNr = 1;
        private float armsAnimSpeed = 1f;
        public ArmsProceduralAnimation armsProceduralAnimation;
        
        
        //FX
        public Color hitFXFogColor;
        public float hitFXFogDensity;
        /// <summary>
        /// Captured when a fog flash starts; hitFXUpdate fades back to these values.
        /// </summary>
        private Color originalFogColor;
        private float originalFogDensity;
        public float hitFXTime = 1f;
        /// <summary>
        /// Countdown of the fog flash; its ratio to hitFXTime sets how far the fog has returned to
        /// normal.
        /// </summary>
        private float hitFXTimeT;
        public Pool enemyHitFXPool;

        public ParticleSystem particleFXStrikeHit;
        public ParticleSystem particleFXDashHit;
        public ParticleSystem particleFXDash;
        public ParticleSystem particleFXTridentLock;
        public ParticleSystem particleFXWallScrape;
        public ParticleSystem particleFXRockDash;
        public ParticleSystem particleFXElectricDamage;

        public GameObject tridentObject;
        private Material tridentMat;
        private Color tridentColor;

        public LevelController AM_LevelControl_Ref;
        public SlowDown slowDown;
        public TextMesh textMeshDebug;
        public Transform bossCharacter;
        public Transform bossindicator;
        public ReticleFX aimReticle;
        public float raycastMult = 3f;
        private Transform camTransform;
        private Vector3 camForward;
        private Vector3 angleTo;
        private PlayerWasHitEvent playerHitEvent;
        /// <summary>
        /// Pending WaitForDashThenCheckTarget coroutine, kept so that a newer target or an abort
        /// can stop it; at most one is kept running.
        /// </summary>
        private Coroutine waitDashEnd;

        private bool aboveBelowboss;

        [SerializeField]
        private PlayerResetController resetController;
        /// <summary>
        /// Either flag makes FixedUpdate return early: isResetting during the respawn fade, and
        /// gameBegun until GameBeginEvent arrives.
        /// </summary>
        private bool isResetting;
        private bool gameBegun;

        [SerializeField]
        private FullScreenFader screenFader;
        [SerializeField]
        private Timeline timeline;

        /// <summary>
        /// Camera raycaster for pointer events; it is switched off during dashes and knockback and
        /// switched back on when they end.
        /// </summary>
        [SerializeField]
        private PhysicsRaycaster cameraRaycaster;

        [SerializeField]
        private UnityEvent gameStartEvent;
        [SerializeField]
        // Invoked as we begin a dash move
        private UnityEvent playerDashing;
        [SerializeField]
        private UnityEvent tailHitPlayer;

        private void Awake()
        {
            // Fallback lookups by name and type; GameObject.Find returns null when no active
            // object has that name, so the GetComponent call after it would then throw.
            if (AM_LevelControl_Ref == null)
            {
                AM_LevelControl_Ref = GameObject.Find("AM_LevelController").GetComponent<LevelController>();
            }
            if (bossCharacter == null)
            {
                BossAI bossAI = FindObjectOfType<BossAI>();
                bossCharacter = bossAI.transform;
            }
            playerRigid = GetComponent<Rigidbody>();
            // Physics may not rotate the body or move it vertically; swimming sets the yaw itself,
            // and all motion stays in the horizontal plane.
            playerRigid.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;

            if (cameraRecenter == null)
            {
                cameraRecenter = GameObject.Find("CameraRecenter");
            }
            if (armsAnimator == null)
            {
                armsAnimator = GameObject.Find("SK_ElraliaArms").GetComponent<Animator>();
            }
            if (!simulateGearVR)
            {
            }

            // SendPlayerHitEvent reuses this one event object and overwrites its fields before
            // each raise.
            playerHitEvent = new PlayerWasHitEvent(string.Empty, false, false);

            if (tridentObject != null)
            {
                // Separate material copy whose _Emission updateCharging tints; the starting
                // emission is saved so the tint can fade back to it.
                tridentMat = new Material(tridentObject.GetComponent<Renderer>().material);
                tridentObject.GetComponent<Renderer>().material = tridentMat;
                tridentColor = tridentMat.GetColor("_Emission");
            }

            idle();
        }

        private void pressButton()
        {
            buttonDown = true;
        }

        private void releaseButton()
        {
            buttonDown = false;
        }

        /// <summary>
        /// Picks the target speed from the flags on each step, with charging taking precedence over
        /// dashing. Normal speed applies only when no mode and no knockback is active, so the speed
        /// set by knockBack stays in force during knockback. Once the demo is complete, any
        /// non-dashing state eases to 0 at half the normal rate (10).
        /// </summary>
        private void updateSpeeds()
        {
            if (charging)
            {
                setTargetSpeed(chargingSpeed, chargingDeltaMult);
            }
            else if (dashing)
            {
                setTargetSpeed(dashingSpeed, dashingDeltaMult);
            }
            if (!dashing && !charging && !knockedBack && !ElraliaGameManager.isDemoComplete)
            {
                setTargetSpeed(normalSpeed, normalDeltaMult);
            }
            else if (ElraliaGameManager.isDemoComplete && !dashing)
            {
                setTargetSpeed(0, normalDeltaMult / 2f);
            }
        }

        /// <summary>
        /// Resets the strike timer and slows the player to chargingSpeed (1.5 by default);
        /// CheckForSlowMoDashTarget acquires targets only while charging is set.
        /// </summary>
        private void startCharging()
        {
            strikeDurationT = 0f;
            charging = true;
            armsAnimator.SetBool("charging", true);
            setTargetSpeed(chargingSpeed, chargingDeltaMult);
        }

        private void updateCharging()
        {
            // Without a trident there is no emission to tint.
            if (tridentMat == null)
            {
                return;
            }
            if (charging)
            {
                // Each step moves the emission toward orange by a fraction of deltaTime × 3;
                // without charging it fades back at the faster rate 4 toward the saved color.
                tridentMat.SetColor("_Emission", Color.Lerp(tridentMat.GetColor("_Emission"), new Color(0.8f, 0.5f, 0.2f, 1f), timeline.deltaTime * 3f));
            }
            else
            {
                tridentMat.SetColor("_Emission", Color.Lerp(tridentMat.GetColor("_Emission"), tridentColor, timeline.deltaTime * 4f));
            }
        }

        /// <summary>
        /// Ends charging and dashing in favor of a strike and clears both animator bools so the
        /// swipe clip can play.
        /// </summary>
        private void startStriking()
        {
            strikeDurationT = 0f;
            if (strikeDurationT == 0f)
            {
                // The two increments and the Repeat combine so that swipeNrT alternates between 0
                // and 1 (0 becomes 1, 1 becomes 0), and successive strikes alternate the swipe
                // clips.
                swipeNrT++;
                swipeNrT = (int)Mathf.Repeat(swipeNrT++, swipeNr + 1);
            }
            charging = false;
            dashing = false;
            striking = true;
            armsAnimator.SetBool("dashing", false);
            armsAnimator.SetBool("charging", false);
        }

        private void updateStriking()
        {
            if (striking)
            {
                // The strike clock advances by timeline.deltaTime divided by Time.timeScale, so a
                // global slowdown does not stretch the swing; at Time.timeScale 0.5 each step
                // counts double.
                strikeDurationT += timeline.deltaTime * (1f/Time.timeScale);
                // The clip is scrubbed by hand: 0.25 s into a 0.5 s strike, normalT is 0.5 and the
                // clip plays at its halfway point.
                float normalT = Mathf.Clamp01(strikeDurationT / strikeDuration);
                switch (swipeNrT)
                {
                    case 0:
                        armsAnimator.Play("AQ_melee_Swipe", -1, normalT);
                        break;
                    case 1:
                        armsAnimator.Play("AQ_melee_SwipeB", -1, normalT);
                        break;
                    default:
                        armsAnimator.Play("AQ_melee_Swipe", -1, normalT);
                        break;
                }
                if (strikeDurationT >= strikeDuration)
                {
                    striking = false;
                    strikeDurationT = 0f;
                }
            }
        }

        private void StartDashing(float duration, float dashSpeed, float dashDelta)
        {
            // A dash cannot start during knockback; this guard covers both boost events and
            // OnDashGo.
            if (knockedBack) return;
            
            charging = false;
            striking = false;
            dashing = true;
            dashingSpeed = dashSpeed;
            dashingDeltaMult = dashDelta;

            dashDuration = duration;
            dashTimeT = 0f;

            // Camera pointer raycasts stay off for the whole dash; updateDashing turns them back
            // on.
            cameraRaycaster.enabled = false;

            if (particleFXDash.isStopped)
            {
                particleFXDash.Play();
            }

            armsAnimator.SetBool("dashing", true);
            armsAnimator.SetBool("charging", false);
            playerDashing.Invoke();
        }

        private void updateDashing()
        {
            if (dashing)
            {
                // The dash clock uses fixedDeltaTime times the timeline's timeScale and is clamped
                // to dashDuration, so the default 3 s dash at a timeScale of 0.5 takes 6 s of
                // fixed time.
                dashTimeT = Mathf.Clamp(dashTimeT + timeline.fixedDeltaTime * timeline.timeScale, 0, dashDuration);
            }
            // Ends the dash when its time is used up, or when another path cleared dashing while
            // the timer was running; setting dashTimeT to dashDuration, as the triggers do, ends
            // it on the next step.
            if (dashTimeT >= dashDuration || (dashTimeT > 0 && !dashing))
            {
                particleFXDash.Stop();
                particleFXDash.Clear();
                ResetDashTarget();
                aimReticle.noTarget();
                dashing = false;
                dashTimeT = 0f;
                cameraRaycaster.enabled = true;
                armsAnimator.SetBool("dashing", false);
            }
        }

        /// <summary>
        /// Polls once per frame until the dash ends, then retargets only if the reticle still
        /// points at this target, so a target the player looked away from is dropped.
        /// </summary>
        private IEnumerator WaitForDashThenCheckTarget(DashTarget target)
        {
            while (dashing)
            {
                yield return new WaitForEndOfFrame();
            }
            if (target.gameObject == elraliaGameManager.Reticle.Target)
            {
                OnDashTargeted(target);
            }
            waitDashEnd = null;
        }

        private void setTargetSpeed(float speed, float dMult)
        {
            targetSpeed = speed;
            deltaMult = dMult;
        }

        /// <summary>
        /// Starts SlowDown only when it is not already active, so repeated calls do not restart it.
        /// </summary>
        public void triggerSlowDown()
        {
            if (!slowDown.active)
            {
                slowDown.startSlowDown();
            }
        }

        /// <summary>
        /// Cancels charging and dashing, adds duration to the remaining knockback time and sets the
        /// knockback speed and rate; knockbackUpdate restores normal speed once the time runs out.
        /// The triggers pass 10% of the current speed with rate 100, so the player drops to that
        /// speed in a single 0.02 s step.
        /// </summary>
        public void knockBack(float duration, float speed, float dMult)
        {
            knockedBack = true;
            charging = false;
            dashing = false;
            armsAnimator.SetBool("dashing", false);
            armsAnimator.SetBool("charging", false);
            knockBackTimeT += duration;
            cameraRaycaster.enabled = false;
            particleFXDash.Stop();
            particleFXDash.Clear();
            setTargetSpeed(speed, dMult);
            ResetDashTarget();
        }

        /// <summary>
        /// Clears every lock-on field and the arms' look target; the reticle is not reset here, so
        /// callers follow up with aimReticle.noTarget.
        /// </summary>
        private void ResetDashTarget()
        {
            dashTargetFound = false;
            dashTargetLocked = false;
            dashTargetXForm = null;
            dashLookAtTimer = 0f;
            if (armsProceduralAnimation != null)
            {
                armsProceduralAnimation.currentTarget = null;
            }
        }

        private void idle()
        {
            armsAnimator.Play("AQ_Idle", -1, 0f);
        }

        /// <summary>
        /// Starts the flash only when none is running, so the saved originals are the scene's own
        /// fog and never a flash in progress; a second hit during a flash changes nothing.
        /// </summary>
        private void hitFX(float duration, Color fogColor, float density)
        {
            if (!hitFxActive)
            {
                hitFxActive = true;
                hitFXTimeT = duration;
                hitFXFogColor = fogColor;
                hitFXFogDensity = density;
                originalFogColor = RenderSettings.fogColor;
                originalFogDensity = RenderSettings.fogDensity;
            }
        }

        /// <summary>
        /// Order matters: speed eases toward the target that updateSpeeds picked on the previous
        /// step, and the strike, dash and knockback timers advance before updateSpeeds reads their
        /// flags and swimming writes the velocity.
        /// </summary>
        private void FixedUpdate()
        {
            if (isResetting || !gameBegun)
            {
                return;
            }

            updateActualSpeed();
            updateCharging();
            updateStriking();
            updateDashing();
            knockbackUpdate();
            updateSpeeds();
            swimming();
            hitFXUpdate();
            updateLevelController();
            // Dividing by Time.timeScale keeps the arms at real-time pace during slowdowns; at
            // Time.timeScale 0.25 the animator speed is 4.
            armsAnimator.speed = armsAnimSpeed * (1f/Time.timeScale);
            if (charging)
            {
                aimReticle.inRange();
                // Lock-on progresses only while charging: the timer fills the reticle's lock
                // indicator from 0 to 1 over dashLockTime, and keeping the target found for that
                // long locks it.
                if (dashTargetFound)
                {
                    dashLookAtTimer += timeline.deltaTime * (1f / Time.timeScale);
                    aimReticle.lockingOn(Mathf.Clamp01(dashLookAtTimer / dashLockTime));
                    if (dashLookAtTimer >= dashLockTime && !dashTargetLocked)
                    {
                        dashTargetLocked = true;
                    }
                }
                if (dashTargetLocked)
                {
                    aimReticle.locked();
                }
            }

            // Runs on every step, not only while charging, because it also breaks an existing
            // lock; acquiring a new target still requires charging.
            CheckForSlowMoDashTarget();
            if (dashing && !dashTargetFound)
            {
                aimReticle.noTargetDash();
            }

            if (lockCameraToCenter)
            {
                lockCamera();
            }
        }

        private void evaluateButton()
        {
            if (buttonDown)
            {
                if (!dashing)
                {
                    if (!particleFXTridentLock.isPlaying)
                    {
                        particleFXTridentLock.Play();
                    }
                    if (buttonDownTimeT > chargeTime)
                    {
                        startCharging();
                    }
                }
                buttonDownTimeT += timeline.deltaTime * (1f / Time.timeScale);
            }
            else
            {
                if (particleFXTridentLock.isPlaying)
                {
                    particleFXTridentLock.Stop();
                }

                // Check if the button was released just after being pressed (we weren't holding it for
                // long enough to charge up the attack)
                if (buttonDownTimeT > 0)
                {
                    if (buttonDownTimeT < chargeTime)
                    {
                        startStriking();
                        if (!dashTargetLocked || !dashTargetFound)
                        {
                            // We weren't able to activate the dash attack since we didn't target the boss
                            // explicitly; reset the dash target to allow the player to dash freely
                            ResetDashTarget();
                        }
                    }
                    if (buttonDownTimeT > chargeTime && !dashing)
                    {
                        StartDashing(DefaultDashDuration, DefaultDashSpeed, DefaultDashDeltaMult);
                    }
                }

                buttonDownTimeT = 0f;
            }
        }

        /// <summary>
        /// Compares against the current dash target: returns true when the camera forward is within
        /// 30 degrees of the direction from the player to dashTargetXForm, which callers check for
        /// null first.
        /// </summary>
        private bool CheckLookingAtBoss()
        {
            Vector3 camToBoss = dashTargetXForm.position - this.transform.position;
            float angleCheck = Vector3.Angle(camForward, camToBoss);
            if (Mathf.Abs(angleCheck) < 30f)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A squared distance of 6000 is about 77.5 units; comparing squared values avoids a square
        /// root.
        /// </summary>
        private bool PlayerCloseToBoss()
        {
            Vector3 playerToBoss = bossCharacter.position - this.transform.position;
            float distanceCheck = playerToBoss.sqrMagnitude;
            if (distanceCheck > 6000f)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// useCamForward is the heading that swimming actually uses; previousCamForward is
        /// refreshed from it at the end of OnCollisionEnter.
        /// </summary>
        private Vector3 previousCamForward;
        private Vector3 useCamForward;

        private void swimming()
        {
            camForward = camTransform.forward;
            // Near the boss and not dashing, the heading is 80% of the current camera forward
            // blended with 20% of previousCamForward.
            if (PlayerCloseToBoss() && !dashing)
            {
                useCamForward = Vector3.Lerp(previousCamForward, camForward, 0.8f);
            }
            else
            {
                useCamForward = camForward;
            }
            // A locked dash homes straight at the target, but only while the camera stays within
            // 30 degrees of it; looking away falls back to the camera heading.
            if (dashing && dashTargetXForm != null && CheckLookingAtBoss() && dashTargetLocked)
            {
                angleTo = (dashTargetXForm.position - this.transform.position).normalized;
                moveVector = angleTo * actualSpeed;
            }
            else
            {
                moveVector = useCamForward * actualSpeed;
            }
                // Velocity is set directly on each step rather than through forces; the vertical
                // part of the heading does not move the body because its Y position is frozen.
                playerRigid.velocity = moveVector * velocityMultiplier;
                // Pitch factor: 180 - |180 - x| turns the pitch into 0 to 180 degrees in either
                // direction, so a level head gives 1, a 45 degree pitch gives 0.5 and a 90 degree
                // pitch gives 0, which weakens turning while the player looks steeply up or down.
                float cameraHeadTiltDamp = 1f - ((180f - Mathf.Abs(180f - Camera.main.transform.localRotation.eulerAngles.x)) / 90f);
                // Maps the roll angle z (0 to 360) to a signed value with its sign flipped, e.g. z
                // = 10 gives -10 and z = 350 gives 10.
                HMDSideTiltZ = 180f - Mathf.Repeat(camTransform.localRotation.eulerAngles.z + 180f, 360f);
                // Roll within headTiltDeadzone (15) is ignored and the excess keeps its sign, so
                // 25 degrees becomes 10.
                float cameraHeadTilt = Mathf.Max(0f, Mathf.Abs(HMDSideTiltZ) - headTiltDeadzone) * Mathf.Sign(HMDSideTiltZ);
                // Yaw turns by tilt × pitch factor × headTiltMultiplier on each fixed step: 10
                // degrees of net roll with a level head turns the player 0.3 degrees per step.
                transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + cameraHeadTilt * cameraHeadTiltDamp * headTiltMultiplier, transform.rotation.eulerAngles.z);
        }

        private void lockCamera()
        {
            // Offsets cameraRecenter by the negated camera local position, which cancels the
            // camera's local translation when the camera sits under it.
            cameraRecenter.transform.localPosition = camTransform.localPosition * -1f;
        }

        private void updateActualSpeed()
        {
            if (!dashing)
            {
                // Outside a dash the speed eases toward a target also multiplied by the timeline's
                // timeScale, so slow-down slows swimming. Dashes skip this, so they keep full speed
                // during slow motion.
                actualSpeed = Mathf.SmoothStep(actualSpeed, targetSpeed * AM_LevelControl_Ref.currentPhaseSpeed * timeline.timeScale, timeline.deltaTime * deltaMult);
            }
            else
            {
                // Dash example: dashingSpeed 4 at phase speed 1 eases toward 4 whatever the
                // timeline's timeScale is.
                actualSpeed = Mathf.SmoothStep(actualSpeed, targetSpeed * AM_LevelControl_Ref.currentPhaseSpeed, timeline.deltaTime * deltaMult);
            }
        }

        private void CheckForSlowMoDashTarget()
        {
            RaycastHit hit;
            // Acquiring a target needs a ray along the camera heading that hits a DashTarget while
            // charging, with the boss, not the target, within targetLockOnDistance.
            if (dashTargetXForm == null && Physics.Raycast(transform.position, camForward, out hit))
            {
                DashTarget dt = hit.collider.GetComponent<DashTarget>();
                if (dt && Vector3.Distance(transform.position, bossCharacter.transform.position) < targetLockOnDistance && charging)
                {
                    dashTargetXForm = dt.transform;
                    dashTargetFound = true;
                    aimReticle.targetFound(dashTargetXForm);
                }
            }
            if (dashTargetXForm != null)
            {
                // A wall between the player and the target breaks the lock; the test casts toward
                // the target and checks the layer of the first thing hit.
                if (Physics.Raycast(transform.position, (dashTargetXForm.position - transform.position).normalized, out hit) && hit.collider.gameObject.layer == LayerMask.NameToLayer(ElraliaGameManager.WallLayerName))
                {
                    aimReticle.noTarget();
                    ResetDashTarget();
                }
            }
            if (dashTargetXForm != null)
            {
                // The lock also breaks when the camera looks more than about 37 degrees away (a
                // dot product below 0.8), measured from the camera's grandparent position.
                if (Vector3.Dot(Camera.main.transform.forward, (dashTargetXForm.position - Camera.main.transform.parent.parent.position).normalized) < 0.8f)
                {
                    aimReticle.noTarget();
                    ResetDashTarget();
                }
            }
            // Beyond targetBreakDistance, the wider of the two distance limits, the lock breaks.
            if (dashTargetXForm != null && Vector3.Distance(transform.position, bossCharacter.transform.position) > targetBreakDistance)
            {
                aimReticle.noTarget();
                ResetDashTarget();
            }
            // On every step the arms look at the found target.
            if (dashTargetFound && armsProceduralAnimation != null)
            {
                armsProceduralAnimation.currentTarget = dashTargetXForm.gameObject;
            }
        }

        private void knockbackUpdate()
        {
            // Knockback ends only when the timer reads exactly 0, and this check runs before the
            // decrement, so knockback lasts one more step after the time runs out; a knockback
            // added in between keeps it going.
            if (knockedBack && knockBackTimeT == 0)
            {
                knockBackSpeedTarget = 0;
                knockBackTimeT = 0;
                knockedBack = false;
                setTargetSpeed(normalSpeed, normalDeltaMult);
                cameraRaycaster.enabled = true;
            }
            // Counts down by timeline.deltaTime and is floored at 0, so the equality check above
            // is eventually reached.
            knockBackTimeT = Mathf.Max(knockBackTimeT - timeline.deltaTime, 0);
        }

        /// <summary>
        /// Publishes the speed, position and knockback state to the level controller on every step.
        /// </summary>
        private void updateLevelController()
        {
            AM_LevelControl_Ref.elraliaSpeed = actualSpeed;
            AM_LevelControl_Ref.elraliaPos = transform.position;
            AM_LevelControl_Ref.elraliaKnockedBack = knockedBack;
        }

        private void hitFXUpdate()
        {
            // With the default hitFXTime of 1, a 0.5 s flash starts dampHit at 0.5, so the fog
            // begins halfway between the flash color and the original and reaches the original
            // when the timer hits 0; the step after that clears hitFxActive.
            if (hitFXTimeT > 0f)
            {
                hitFXTimeT = Mathf.Max(hitFXTimeT - timeline.deltaTime * (1f / Time.timeScale), 0f);
                float dampHit = hitFXTimeT / hitFXTime;
                RenderSettings.fogColor = Color.Lerp(hitFXFogColor, originalFogColor, 1f - dampHit);
                RenderSettings.fogDensity = Mathf.SmoothStep(hitFXFogDensity, originalFogDensity, 1f - dampHit);
                // The background follows the fog color so the clear color matches the fog.
                Camera.main.backgroundColor = RenderSettings.fogColor;
            }
            else
            {
                hitFxActive = false;
            }
        }

        /// <summary>
        /// Respawn: fades out, waits for the fade time plus 0.15 s, moves to the last saved
        /// position, fades in, and clears isResetting halfway through the fade-in, which lets
        /// FixedUpdate run again.
        /// </summary>
        private IEnumerator PlayerResetRoutine()
        {
            screenFader.FadeOut(null);
            yield return timeline.WaitForSeconds(screenFader.fadeDuration + 0.15f);
            transform.position = resetController.lastSavedPosition;
            screenFader.FadeIn(null);
            yield return timeline.WaitForSeconds(screenFader.fadeDuration / 2f);
            isResetting = false;
        }

        /// <summary>
        /// OnDisable mirrors each subscription one to one; the DashTarget events are static, so
        /// without the removal they would keep calling this component after it is disabled.
        /// </summary>
        private void OnEnable()
        {
            EventsJunction.instance.AddListener<BossStunEffectEvent>(HandleBossStunEffect);
            EventsJunction.instance.AddListener<BoostPlayerEvent>(HandleSpeedBoost);

            DashTarget.OnTargeted += OnDashTargeted;
            DashTarget.OnHit += OnDashGo;
            DashTarget.OnExit += OnDashAborted;

            EventsJunction.instance.AddListener<EndDemoSequenceEvent>(HandleDemoSequenceComplete);
            EventsJunction.instance.AddListener<GameBeginEvent>(HandleGameBegun);
        }

        private void OnDisable()
        {
            EventsJunction.instance.RemoveListener<BossStunEffectEvent>(HandleBossStunEffect);
            EventsJunction.instance.RemoveListener<BoostPlayerEvent>(HandleSpeedBoost);

            DashTarget.OnTargeted -= OnDashTargeted;
            DashTarget.OnHit -= OnDashGo;
            DashTarget.OnExit -= OnDashAborted;

            EventsJunction.instance.RemoveListener<EndDemoSequenceEvent>(HandleDemoSequenceComplete);
            EventsJunction.instance.RemoveListener<GameBeginEvent>(HandleGameBegun);
        }

        private void HandleSpeedBoost(BoostPlayerEvent ev)
        {
            StartDashing(ev.dashDuration, ev.dashSpeed, ev.dashDeltaMult);
        }

        private void HandleBossStunEffect(BossStunEffectEvent ev)
        {
            // Stun events are ignored while a stun timer runs; bossStunned stays set for the
            // event's timeStun seconds on the timeline.
            if (!bossStunned)
            {
                StartCoroutine(StunEffectTimer(ev.timeStun));
            }
        }

        private IEnumerator StunEffectTimer(float timer)
        {
            bossStunned = true;
            yield return timeline.WaitForSeconds(timer);
            bossStunned = false;
        }

        /// <summary>
        /// Called when the demo game begins; starts idle movement and allows FixedUpdate to begin execution
        /// </summary>
        private void HandleGameBegun(GameBeginEvent ev)
        {
            // camTransform is first assigned here and swimming reads it, which is why FixedUpdate
            // waits for gameBegun; the reticle is parented to the camera with worldPositionStays
            // false, so it keeps its local offset.
            camTransform = Camera.main.transform;
            elraliaGameManager.Reticle.transform.SetParent(camTransform, false);
            setTargetSpeed(normalSpeed, normalDeltaMult);
            gameBegun = true;
            gameStartEvent.Invoke();
        }

        private void HandleDemoSequenceComplete(EndDemoSequenceEvent ev)
        {
            // Any other sequence step is ignored.
            switch (ev.sequenceStep)
            {
                case 0:
                    // The player has hit the boss and the boss is about to enter its Nega-Stun state
                    ElraliaGameManager.isDemoComplete = true;
                    break;
                case 1:
                    // The boss has nega-stunned and the Nega-Stun animation is completed; start playing 
                    // outro sequence       
                    StartCoroutine(OutroSequence(true));
                    break;
                case 2:
                    // The boss has gained strength and damaged you; its health is now full and it is time
                    // to end the outro sequence
                    StartCoroutine(OutroSequence(false));
                    break;
            }
        }

        private IEnumerator OutroSequence(bool didWin)
        {
            elraliaGameManager.GetScore<SelravexScore>().Win = didWin;

            if (didWin)
            {
                // On a win, setting chargingSpeed to 0 before startCharging makes the charge pose
                // hold the player still; the field stays 0 afterwards.
                chargingSpeed = 0f;
                playerRigid.velocity = Vector3.zero;

                startCharging();
                yield return timeline.WaitForSeconds(0.15f);
            }
            
            SelravexClockController clock = elraliaGameManager.ApplicationManager.TimeManager.GetClockController<SelravexClockController>();
            // The level clock drops to a quarter speed for the final 2.5 s wait, which is measured
            // on this component's timeline, before the game quits.
            clock.LevelClock.localTimeScale = 0.25f;
            
            yield return timeline.WaitForSeconds(2.5f);
            elraliaGameManager.GameQuit();
        }

        private void OnDashTargeted(DashTarget target)
        {
            // Check if the dash target was targeted through a regular action, it could be that we're still
            // dashing when this callback occurs; schedule another execution of this method for when we're
            // done dashing

            if (knockedBack)
            {
                return;
            }

            if (dashing)
            {
                // Only one deferred check may run at a time; a newer target replaces the pending
                // one.
                if (waitDashEnd != null)
                {
                    StopCoroutine(waitDashEnd);
                }
                waitDashEnd = StartCoroutine(WaitForDashThenCheckTarget(target));
            }
            else
            {
                // Outside a dash, targeting starts the charge, which lets the lock-on in
                // FixedUpdate proceed.
                startCharging();
            }
        }

        /// <summary>
        /// Ignored during knockback or while a dash is already running; otherwise starts a dash
        /// with the default 3 s duration, speed 4 and rate 10.
        /// </summary>
        private void OnDashGo(DashTarget target)
        {
            if (knockedBack)
            {
                return;
            }

            if (dashing)
            {
                return;
            }

            StartDashing(DefaultDashDuration, DefaultDashSpeed, DefaultDashDeltaMult);
        }

        /// <summary>
        /// Aborts only outside a dash: it cancels any pending deferred retarget and returns the
        /// player to the idle animation, normal speed and an empty reticle.
        /// </summary>
        private void OnDashAborted(DashTarget target)
        {
            if (dashing)
            {
                return;
            }

            if (waitDashEnd != null)
            {
                StopCoroutine(waitDashEnd);
                waitDashEnd = null;
            }

            ResetDashTarget();
            aimReticle.noTarget();
            charging = false;
            dashing = false;
            armsAnimator.SetBool("charging", false);
            armsAnimator.SetBool("dashing", false);
            dashTimeT = 0f;

            idle();
            setTargetSpeed(normalSpeed, normalDeltaMult);
        }

        
        private void OnCollisionEnter(Collision collision)
        {
            // Collisions do nothing once the demo is complete.
            if (ElraliaGameManager.isDemoComplete)
            {
                return;
            }
            
            if (dashing)
            {
                DashTarget dashTargeted = collision.collider.gameObject.GetComponent<DashTarget>();
                // Only a dash target whose collider is enabled counts, and it gives a 0.35 s
                // slow-motion impact.
                if (dashTargeted != null && dashTargeted.GetComponent<Collider>().enabled)
                {
                    // Add a short duration, low fade slo-mo effect - like an "impact"
                    slowDown.startCustomSlowDown(0.35f, 2.5f, false);
                }
            }
            if (collision.collider.gameObject.layer == LayerMask.NameToLayer(ElraliaGameManager.WallLayerName) || collision.collider.gameObject.layer == LayerMask.NameToLayer(ElraliaGameManager.ObstacleLayerName))
            {
                BreakableRock breakable = collision.collider.gameObject.GetComponent<BreakableRock>();
                if (breakable != null)
                {
                    breakable.gameObject.SetActive(false);
                    particleFXRockDash.Play();
                }
                // By C# precedence this reads (breakable && !striking && !dashing) || no
                // breakable, so a rock hit while striking or dashing is simply shattered and the
                // player carries on.
                if (breakable != null && !striking && !dashing || breakable == null)
                {
                    // Reflects the heading off the contact normal; the angle between the reversed
                    // heading and the reflection is twice the angle of incidence, so 90 degrees or
                    // more means the wall was met at 45 degrees or more from its normal. At 60
                    // degrees from the normal the angle is 120 and the player scrapes along; at 30
                    // degrees it is 60 and the player is reset.
                    Vector3 reflectVector = Vector3.Reflect(camForward * Mathf.Max(actualSpeed, 1f), collision.contacts[0].normal);
                    float reflectionAngle = Vector3.Angle(-camForward, reflectVector);
                    if (reflectionAngle >= 90f || breakable != null)
                    {
                        if (breakable != null)
                        {
                            // A rock met outside a strike or dash triggers a strike and stops the
                            // player.
                            startStriking();
                            actualSpeed = 0;
                        }
                        else
                        {
                            particleFXWallScrape.Play();
                            particleFXWallScrape.transform.rotation = Quaternion.LookRotation(collision.contacts[0].normal);
                        }
                    }
                    else
                    {
                        // A near head-on wall hit freezes FixedUpdate through isResetting and
                        // starts the respawn fade unless the game is paused.
                        isResetting = true;
                        actualSpeed = 0;
                        moveVector = Vector3.zero;
                        if (!elraliaGameManager.IsPaused)
                        {
                            StartCoroutine(PlayerResetRoutine());
                        }
                    }
                }
            }
            else
            {
                // Any contact outside the wall and obstacle layers stops the scrape effect.
                particleFXWallScrape.Stop();
            }

            // Saves the heading that the next near-boss blend in swimming starts from.
            previousCamForward = useCamForward;
        }

        /// <summary>
        /// True while a fog flash runs; it keeps hitFX from restarting the flash.
        /// </summary>
        private bool hitFxActive;

        private void OnTriggerEnter(Collider collision)
        {
            if (ElraliaGameManager.isDemoComplete)
            {
                return;
            }
            
            // Damage-layer contacts are ignored during knockback, which gives a short immunity
            // after each hit.
            if (collision.gameObject.layer == LayerMask.NameToLayer(ElraliaGameManager.DamageLayerName) && !knockedBack)
            {
                BossProjectileControl bPCtrl;
                bPCtrl = collision.gameObject.GetComponent<BossProjectileControl>();
                HomingFishControl hFCtrl = collision.gameObject.GetComponent<HomingFishControl>();
                // Projectiles and homing fish are destroyed on contact, whether or not the player
                // was attacking.
                if (bPCtrl != null)
                {
                    bPCtrl.kill();
                }
                if (hFCtrl != null)
                {
                    hFCtrl.kill();
                }
                if (bPCtrl != null || hFCtrl != null)
                {
                    // During a strike, a hit plays the strike effect and raises the hit event with
                    // wasStriking true and wasDashing false; the method's parameters, not the
                    // fields, fill the event.
                    if (striking)
                    {
                        particleFXStrikeHit.Play();
                        SendPlayerHitEvent(ElraliaGameManager.DamageLayerName, false, true);
                    }
                    if (dashing)
                    {
                        particleFXDashHit.Play();
                    }
                }
                ObstacleRam ramObstacle;
                ramObstacle = collision.gameObject.GetComponent<ObstacleRam>();
                // A strike into an ObstacleRam stuns the boss through it, adds a 0.5 s slow-motion
                // impact, and sets dashTimeT to dashDuration so any running dash ends on the next
                // updateDashing.
                if (striking && (bool)ramObstacle)
                {
                    particleFXDashHit.Play();
                    particleFXRockDash.Play();

                    slowDown.startCustomSlowDown(0.5f, 2.5f, false);

                    print("ROCKS!!!!");
                    Debug.Log(" -----------   DASH RAM Obstacle !! Calling on ObstacleRam now !-- ");
                    ramObstacle.PlayerStunsBoss();
                    if (dashRamFXPrefab != null)
                    {
                        Instantiate(dashRamFXPrefab, transform);
                    }
                    obstacleRammed = true;
                    dashTimeT = dashDuration;
                }
                else if (!striking && !obstacleRammed)
                {
                    // Outside a strike, any damage-layer contact hurts: a 0.5 s red fog flash and
                    // a knockback at 10% of the current speed.
                    hitFX(0.5f, new Color(1f, 0f, 0f, 1f), 0.5f);
                    knockBack(obstacleKnockbackTime, actualSpeed * 0.1f, knockbackDeltaMult);
                    ResetDashTarget();
                    aimReticle.noTarget();
                }
            }
            // Any boss-layer contact hurts outside knockback, and only the tail adds the electric
            // effect; the flash color has a red value of 2, above the usual 0 to 1 range.
            if (collision.gameObject.layer == LayerMask.NameToLayer(ElraliaGameManager.BossLayerName) && !knockedBack)
            {
                TailCollider bossTail = collision.gameObject.GetComponent<TailCollider>();
                if (bossTail != null)
                {
                    if (particleFXElectricDamage.isStopped)
                    {
                        particleFXElectricDamage.Play();
                    }
                }
                hitFX(0.5f, new Color(2f, 0f, 0f, 1f), 0.5f);
                knockBack(hurtKnockbackTime, actualSpeed * 0.1f, knockbackDeltaMult);
                tailHitPlayer.Invoke();
                // Forces the current dash to end on the next step.
                dashTimeT = dashDuration;
                ResetDashTarget();
                aimReticle.noTarget();
            }
            // Target-layer hits are handled even during knockback.
            if (collision.gameObject.layer == LayerMask.NameToLayer(ElraliaGameManager.TargetLayerName))
            {
                ResetDashTarget();
                aimReticle.noTarget();
                HittableBase target = collision.gameObject.GetComponent<HittableBase>();
                if (target != null)
                {
                    target.Hit();
                    if (particleFXDashHit.isStopped)
                    {
                        particleFXDashHit.Play();
                    }
                    dashing = false;
                    // Knockback with speed 0 halts the player for targetHitKnockbackTime; dashing
                    // was cleared just before, so updateDashing cleans up the dash.
                    knockBack(targetHitKnockbackTime, 0, knockbackDeltaMult);

                    // The hit effect spawns at the pool object's own position and rotation rather
                    // than at the contact point, and returns to the pool after 0.5 s.
                    GameObject hitFX = enemyHitFXPool.Spawn(enemyHitFXPool.transform.TransformPoint(Vector3.zero), enemyHitFXPool.transform.rotation);
                    StartCoroutine(DespawnHitFX(hitFX, 0.5f));
                }
            }
            // Clears the ram flag at the end of every trigger call.
            obstacleRammed = false;
        }

        /// <summary>
        /// Uses Unity's WaitForSeconds, so this delay follows Time.timeScale rather than the
        /// timeline.
        /// </summary>
        private IEnumerator DespawnHitFX(GameObject fx, float time)
        {
            yield return new WaitForSeconds(time);
            enemyHitFXPool.DeSpawn(fx.GetComponent<PoolMember>());
        }

        public void PlayerHitRamObstacle()
        {
            Debug.Log("PlayerHitRamObstacle called on Player");
        }

        /// <summary>
        /// Overwrites the fields of the single event object created in Awake and raises it through
        /// EventsJunction.
        /// </summary>
        private void SendPlayerHitEvent(string layerName, bool dashing, bool striking)
        {
            playerHitEvent.hitLayerName = layerName;
            playerHitEvent.wasDashing = dashing;
            playerHitEvent.wasStriking = striking;
            EventsJunction.instance.Raise(playerHitEvent);
        }
    }
}
