/*
 * Runs the boss encounter through the phases announced by PhaseChangeEvent. GameBeginEvent
 * supplies the main camera as the player. From then on a loop checks every 0.15 timeline seconds
 * whether the player is ahead of the boss and which module type the boss's waypoint is in. The
 * phase coroutines steer the boss by passing target distances to BossMovement, switch weak spots
 * through BossHitSpotControl, and react to numberOfHitsOnBoss, which BossDamage raises through
 * BossDamaged. A stun event pulls the boss in for a set time and then restores its distance.
 * Results leave as BossAIPhaseGoalsEvent and EndDemoSequenceEvent, and a computed efficiency value
 * is written to the game manager's SelravexScore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Chronos;
using Elralia.Environment;

namespace Elralia.Boss
{
    public class BossAI : MonoBehaviour
    {
        public ElraliaGameManager elraliaGameManager;

        [SerializeField]
        private Timeline timeline;

        public GameObject inFrontObj;

        // Which module the player is currently on
        public ModuleType currentModType;

        // A bool to check if the player has fallen behind
        [HideInInspector]
        public bool playerGotInFront;

        /// <summary>
        /// Falls back to the WaypointFollow on this object in Awake when none is assigned.
        /// </summary>
        public WaypointFollow waypointFollow;


        BossMovement bossMovement;
        BossHitSpotControl bossHitSpotControl;
        BossAnimationControl bossAnimControl;
        BossAttack bossAttack;

        Transform playerTransform;
        Transform thisTransform;

        int currentPhase;
        /// <summary>
        /// The distance from the player that Init and the phase-two attack loop ask BossMovement to
        /// hold.
        /// </summary>
        float defaultDistToPlayer = 440;

        float resetSpeed;

        bool playerInRange;

		// A method of tracking the number of times the player has scored a hit on the boss
		public int numberOfHitsOnBoss;

        /// <summary>
        /// Set by the first stun event and cleared by endStun. Stun events that arrive while it is
        /// set are ignored.
        /// </summary>
        bool bossHasBeenStunned = false;

        /// <summary>
        /// Phase one's time limit in timeline seconds. Reaching it ends the phase with a score
        /// scaled by the hits scored.
        /// </summary>
        private float maxGameTime = 90;

        bool phaseTwoBossAttackStarted = false;


        /// <summary>
        /// Built once in Awake and started by HandlePhaseChange when phase 1 or 2 begins.
        /// </summary>
        IEnumerator phaseOneCoroutine;
        IEnumerator phaseTwoCoroutine;

        /// <summary>
        /// Phase two retreats to this distance plus 100 when the player has not scored two hits.
        /// </summary>
        public float escapeDistance = 2000;

        private EventsSystem.BossTargetHitEvent bossHitEventSend;
        /// <summary>
        /// One event instance is reused for every phase-goal raise. SendPhaseGoalUpdate overwrites
        /// its phase field before each raise.
        /// </summary>
        private EventsSystem.BossAIPhaseGoalsEvent bossPhaseEventSend;

        // Use this for initialization
        void Awake()
        {
            thisTransform = transform;
            if(waypointFollow == null)
            {
                waypointFollow = GetComponent<WaypointFollow>();
            }
            


            bossHitSpotControl = GetComponent<BossHitSpotControl>();

            bossAttack = GetComponent<BossAttack>();

            bossMovement = GetComponent<BossMovement>();

            bossAnimControl = GetComponent<BossAnimationControl>();

            // Creating the enumerators runs none of their body yet. The body runs only once
            // StartCoroutine is called.
            phaseOneCoroutine = PhaseOneActions();
            phaseTwoCoroutine = PhaseTwoActions();

            bossPhaseEventSend = new EventsSystem.BossAIPhaseGoalsEvent(0);

            Init();
        }

        void Init()
        {
            if (bossHitSpotControl)
            {
                bossHitSpotControl.PhaseOneWeakSpots(false);
                bossHitSpotControl.PhaseTwoWeakSpots(false);
                bossHitSpotControl.PhaseThreeWeakSpots(false);
            }


            // Init uses bossMovement without a null check, so it depends on the GetComponent call
            // above finding BossMovement.
            bossMovement.setTargetDistance(defaultDistToPlayer, 1.5f, 10, 1, 10);
        }


        void GameBegun(EventsSystem.GameBeginEvent ev)
        {
            // playerTransform stays null until this runs, and CheckPlayerInFront dereferences it,
            // so the polling loop may only start here.
            playerTransform = Camera.main.transform;

            
            StartCoroutine(UpdateLoop());
        }

        IEnumerator UpdateLoop()
        {
            // The loop ends once the component is disabled or its object deactivated. Only a later
            // GameBeginEvent starts it again.
            while (isActiveAndEnabled)
            {
                CheckPlayerInFront();
                // Read from BossMovement's waypoint follower. Phase two waits on this value to
                // reach an Open module.
                currentModType = bossMovement.waypointFollow.currentWaypoint.moduleType;

                yield return timeline.WaitForSeconds(0.15f);
            }



            yield return null;
        }


        #region Events
        /// <summary>
        /// Listeners are added and removed in pairs, so a disabled boss neither reacts to phase or
        /// stun events nor stays registered.
        /// </summary>
        void OnEnable()
        {
            EventsSystem.EventsJunction.instance.AddListener<EventsSystem.GameBeginEvent>(GameBegun);
            EventsSystem.EventsJunction.instance.AddListener<EventsSystem.PhaseChangeEvent>(HandlePhaseChange);
            EventsSystem.EventsJunction.instance.AddListener<EventsSystem.BossStunEffectEvent>(HandleBossStunEffect);
        }


        void OnDisable()
        {
            EventsSystem.EventsJunction.instance.RemoveListener<EventsSystem.GameBeginEvent>(GameBegun);
            EventsSystem.EventsJunction.instance.RemoveListener<EventsSystem.PhaseChangeEvent>(HandlePhaseChange);
            EventsSystem.EventsJunction.instance.RemoveListener<EventsSystem.BossStunEffectEvent>(HandleBossStunEffect);

        }

        /// <summary>
        /// Only phases 1 and 2 start a coroutine. Any change of currentPhase away from 1 also ends
        /// phase one's loop on its next pass.
        /// </summary>
        void HandlePhaseChange(EventsSystem.PhaseChangeEvent ev)
        {
            currentPhase = ev.currentPhase;
            switch (currentPhase)
            {
                case 1:
                    StartCoroutine(phaseOneCoroutine);
                    break;
                case 2:
                    StartCoroutine(phaseTwoCoroutine);
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }
        }



        void HandleBossStunEffect(EventsSystem.BossStunEffectEvent ev)
        {
            if (!bossHasBeenStunned)
            {
                bossHasBeenStunned = true;
                StartCoroutine(BossStunned(ev.timeStun));
            }
        }
        #endregion

        /// <summary>
        /// Sends the number of the phase whose goal was completed.
        /// </summary>
        void SendPhaseGoalUpdate(int phase)
        {
            bossPhaseEventSend.bossPhaseCompleted = phase;
            EventsSystem.EventsJunction.instance.Raise<EventsSystem.BossAIPhaseGoalsEvent>(bossPhaseEventSend);
        }


        /// <summary>
        /// Counts only hits whose event reports isKilled, and each one adds exactly one to the
        /// count that the phase loops compare against.
        /// </summary>
        public void BossDamaged(EventsSystem.BossTargetHitEvent ev)
        {
            // check if boss boss killed
            if (ev.isKilled)
            {
                numberOfHitsOnBoss++;
            }

        }

        /// <summary>
        /// If endStun has already cleared the flag before the wait ends, e.g. through the
        /// phase-three loop, the distance saved here is not restored.
        /// </summary>
        IEnumerator BossStunned(float stunTime)
        {
            // The distance kept before the stun is taken back when it ends, so a phase waiting for
            // it goes on.
            float distanceBeforeStun = bossMovement.targetDistance;
            if (bossHasBeenStunned)
            {
                beginStun();
            }

            yield return timeline.WaitForSeconds(stunTime);
            if (bossHasBeenStunned)
            {
                endStun();
                bossMovement.setTargetDistance(distanceBeforeStun, 2.5f, 10, 1, 10);
            }

            yield return null;
        }

        public void beginStun()
        {
            bossMovement.BossStunned(true, 80);
            bossAnimControl.BossStunned();
            // While stunned, the creature closes in to 200 units. BossStunned restores the distance
            // when the stun ends.
            bossMovement.setTargetDistance(200, 1.5f, 10, 1, 10);
        }

        /// <summary>
        /// Clearing the flag lets the next BossStunEffectEvent stun the boss again.
        /// </summary>
        public void endStun()
        {
            bossMovement.BossStunned(false, 0);
            bossAnimControl.BossStunnedDone();
            bossHasBeenStunned = false;
        }

        /// <summary>
        /// InverseTransformPoint gives the player's position in the boss's local space, where z
        /// &lt; 0 means behind the boss's forward axis. For example, a local z of -30 returns false
        /// and hides inFrontObj, while a z of exactly 0 counts as in front.
        /// </summary>
        bool CheckPlayerInFront()
        {
            if (thisTransform.InverseTransformPoint(playerTransform.position).z < 0)
            {
                if (inFrontObj)
                {
                    inFrontObj.SetActive(false);
                }

                playerGotInFront = false;
                return false;
            }
            else
            {
                if (inFrontObj)
                {
                    inFrontObj.SetActive(true);
                }

                playerGotInFront = true;
                return true;
            }
        }



        /// <summary>
        /// chaseDelta is (550 - 175) / 30 = 12.5 units per second. After 8 timeline seconds with no
        /// hits, the weak spots switch on. The boss backs off to 550 and waits there, and then
        /// closes in by 12.5 * deltaTime per frame until it reaches 175 after 30 s. Each hit that
        /// brings the count up to chaseLoop sends it back to 550 and moves chaseLoop up by one.
        /// </summary>
        IEnumerator PhaseOneActions()
        {
            bool weakspotsActive = false;
            float chaseStartDistance = 550;
            float chaseEndDistance = 175;
            float chaseDuration = 30;
            float chaseTargetDistance = chaseStartDistance;
            float chaseDelta = (chaseStartDistance - chaseEndDistance) / chaseDuration;
            int chaseLoop = 0;

            // The loop exits only when a PhaseChangeEvent moves currentPhase off 1. Until then the
            // scoring branches below run again on every frame.
            while (currentPhase == 1)
            {

                if (timeline.time > 8 && !weakspotsActive && numberOfHitsOnBoss == 0)
                {
                    weakspotsActive = true;

                    if (bossHitSpotControl)
                    {
                        bossHitSpotControl.PhaseOneWeakSpots(true);
                    }

                    bossMovement.setTargetDistance(chaseTargetDistance, 2.5f, 10, 1, 10);

                    // Waits one frame at a time until the boss is at least chaseTargetDistance
                    // away, so the closing-in only starts from the full distance.
                    while (bossMovement.distanceToPlayer < chaseTargetDistance)
                    {
                        yield return null;
                    }

                    chaseLoop = 1;
                }

                // Closes in while the hit count lags chaseLoop, e.g. chaseLoop 1 with 0 hits.
                // MoveTowards stops at chaseEndDistance and never overshoots it.
                if (chaseLoop > 0 && chaseLoop != numberOfHitsOnBoss)
                {
                    chaseTargetDistance = Mathf.MoveTowards(chaseTargetDistance, chaseEndDistance, (chaseDelta * timeline.deltaTime));

                    bossMovement.setTargetDistance(chaseTargetDistance, 2.5f, 10, 1, 10);
                }

                if (chaseLoop > 0 && numberOfHitsOnBoss == chaseLoop)
                {
                    chaseTargetDistance = chaseStartDistance;

                    bossMovement.setTargetDistance(chaseTargetDistance, 2.5f, 10, 1, 10);

                    while (bossMovement.distanceToPlayer < chaseTargetDistance)
                    {
                        yield return null;
                    }

                    chaseLoop++;
                }

                if (numberOfHitsOnBoss == 2)
                {
                    chaseLoop = 0;
                    // Efficiency = worstCompletionTime / elapsed * 100. For example, 30 / 24 * 100
                    // gives 125 and 30 / 60 * 100 gives 50.
                    elraliaGameManager.GetScore<Common.Scripts.Game.SelravexScore>().EfficiencyValue = (int)(ElraliaGameManager.worstCompletionTime / timeline.time * 100);
                    SendPhaseGoalUpdate(1);
                }
                else
                {
                    if (timeline.time >= maxGameTime)
                    {
                        chaseLoop = 0;
                        // The hit factor scales the score, e.g. one hit at 90 s gives 30 / 90 *
                        // 100 * 0.5 = 16.67, which the cast truncates to 16. Zero hits give 0.
                        elraliaGameManager.GetScore<Common.Scripts.Game.SelravexScore>().EfficiencyValue = (int)(ElraliaGameManager.worstCompletionTime / timeline.time * 100 * (numberOfHitsOnBoss / 2f));
                        SendPhaseGoalUpdate(1);
                    }

                }

                yield return null;
            }

            yield return null;
        }


        /// <summary>
        /// With two hits, the boss waits for an Open module and 3 more seconds, retreats to 1050,
        /// turns to face along the player's view and then moves at the camera. Otherwise it
        /// retreats to escapeDistance + 100 (2100 by default) at once. In both cases
        /// EndDemoSequenceEvent(0) is raised before the boss waits to reach the distance.
        /// </summary>
        IEnumerator PhaseTwoActions()
        {
            // stop any tail projectiles
            if (bossAttack.tailElectricity.isPlaying)
            {
                bossAttack.tailElectricity.Stop();
            }

            float hideDistance = 850;


            if (numberOfHitsOnBoss == 2)
            {
                hideDistance = 1050;
            }
            else
            {
                hideDistance = escapeDistance + 100;
            }

            if (numberOfHitsOnBoss == 2)
            {
                // currentModType only changes when UpdateLoop polls, every 0.15 s, so this wait
                // ends on the first frame after a poll that finds an Open module.
                while (currentModType != ModuleType.Open)
                {
                    yield return new WaitForEndOfFrame();
                }

                yield return timeline.WaitForSeconds(3f);

                bossMovement.setTargetDistance(hideDistance, 2.5f, 10, 1, 10);
            }
            else
            {
                bossMovement.setTargetDistance(hideDistance, 2.5f, 10, 1, 10);
            }

            // Should trigger start end demo sequence for UI
            EventsSystem.EventsJunction.instance.Raise<EventsSystem.EndDemoSequenceEvent>(new EventsSystem.EndDemoSequenceEvent(0));

            while (bossMovement.distanceToPlayer < hideDistance)
            {
                yield return new WaitForEndOfFrame();
            }

            if (numberOfHitsOnBoss == 2)
            {

                // Disabling BossMovement stops its per-frame updates while this coroutine moves
                // the transform directly.
                bossMovement.enabled = false;

                // Aims the boss along the player's forward, so it faces the same way the player
                // looks.
                transform.LookAt(transform.position + playerTransform.forward * 2f);

                bossAnimControl.TurnToPlayer();

                yield return timeline.WaitForSeconds(2.5f);

                //This should fire before it takes out the boss
                EventsSystem.EventsJunction.instance.Raise<EventsSystem.EndDemoSequenceEvent>(new EventsSystem.EndDemoSequenceEvent(1));

                float t = 0;
                float dur = 3f;
                while (t < dur)
                {
                    // Each frame moves the boss a share, deltaTime * positionSlerpMult / 4, of the
                    // way toward a point 50 units along world z from the camera. The target is
                    // recomputed every frame, so it follows the camera for the 3 s.
                    transform.position = Vector3.Slerp(transform.position, Camera.main.transform.position + new Vector3(0f, 0f, 50f), timeline.deltaTime * (bossMovement.positionSlerpMult / 4f));
                    t += timeline.deltaTime;
                    yield return new WaitForEndOfFrame();
                }

            }
            else
            {
                // Should Show and start end demo with " mission failed "
                EventsSystem.EventsJunction.instance.Raise<EventsSystem.EndDemoSequenceEvent>(new EventsSystem.EndDemoSequenceEvent(2));
            }

            yield return null;


        }


        void tbcCam()
        {
            Camera.main.enabled = false;

            // Finds the camera by the GameObject name "EndCam", and it switches rendering over
            // from the main camera.
            Camera cam = GameObject.Find("EndCam").GetComponent<Camera>();
            cam.enabled = true;
        }

        /// <summary>
        /// The first Branching module sets loop to 1 and the distance to 300. While fewer than five
        /// hits have been scored and hits lag loop, the tail effect restarts whenever it has
        /// stopped. Each hit that brings the count up to loop ends any stun, resets the distance to
        /// 300 and moves loop up by one.
        /// </summary>
        IEnumerator PhaseThreeActions()
        {
            int loop = 0;

            // Turn on the fins
            if (bossHitSpotControl)
            {
                bossHitSpotControl.PhaseThreeWeakSpots(true);
            }

            while (currentPhase == 3)
            {
                if (waypointFollow.moduleType == ModuleType.Branching && loop == 0)
                {
                    loop++;

                    bossMovement.setTargetDistance(300, 2.75f, 10, 1, 10);
                }

                if (loop > 0 && loop > numberOfHitsOnBoss && numberOfHitsOnBoss < 5 && bossAttack.tailElectricity.isStopped)
                {
                    bossAttack.tailElectricity.Play();
                }

                if (loop > 0 && numberOfHitsOnBoss == loop && numberOfHitsOnBoss < 5)
                {
                   
                    endStun();
                    
                    bossMovement.setTargetDistance(300, 2.75f, 10, 1, 10);
                    loop++;
                }


                yield return null;
            }

            yield return null;
        }

		IEnumerator PhaseFourActions()
        {
            // Waits frame by frame until BossMovement reports that its current target distance has
            // been reached.
            while (!bossMovement.distanceReached)
            {
                yield return null;
            }

            bossMovement.setTargetDistance(defaultDistToPlayer, 1.2f, 10, 1, 10);

            yield return null;
        }



        /// <summary>
        /// One round takes 1 + 1 + 4 + 3 = 9 timeline seconds. The weak spots are off for the
        /// 4-second attack window and hittable for the 3 seconds that follow.
        /// </summary>
        IEnumerator PhaseTwoBossAttack()
        {
			//This is the coroutine for when the Boss attacks with the Fish
			while (isActiveAndEnabled)
            {
				//Wait for 1 second
                yield return timeline.WaitForSeconds(1f);
                //Tell BossAnimControl to open the mouth
				bossAnimControl.OpenMouth();
				//Tell BossMove to move the Boss to the default distance in front of the Player
				bossMovement.setTargetDistance(defaultDistToPlayer, 1.2f, 10, 1, 10);

				//Wait for one More Second
				yield return timeline.WaitForSeconds(1f);

				//If there are Weak Spots;
				if (bossHitSpotControl)
				{
					bossHitSpotControl.PhaseTwoWeakSpots(false);
					bossAnimControl.CloseEyes();
				}

				//If in an open module, then attack with Slime
				//Else attack with Sharks
				if (waypointFollow.moduleType == ModuleType.Open)
				{
					if (bossAttack)
					{
						bossAttack.PhaseTwoGooProjectiles(true);
					}
				}
				else
				{
					if (bossAttack)
					{
						bossAttack.PhaseTwoAttackProjectiles(true);
					}
				}

				//Wait four more seconds, and the animation events in the attack event will trigger the attack;
				yield return timeline.WaitForSeconds(4f);

				bossMovement.setTargetDistance(defaultDistToPlayer, 1.1f, 10, 1, 10);

				if (bossAttack)
				{
					bossAttack.PhaseTwoAttackProjectiles(false);
					bossAttack.PhaseTwoGooProjectiles(false);
				}

				if (bossHitSpotControl)
				{
					bossHitSpotControl.PhaseTwoWeakSpots(true);
				}

				//CLOSE AND OPEN EYES AND MOUTHS FOR ANIMATIONS
				bossAnimControl.OpenEyes();
				bossAnimControl.CloseMouth();

				//WAIT 3 SECONDS SO PLAYER CAN SHOOT STRAIGHT AWAY TO STUN
				yield return timeline.WaitForSeconds(3f);


			}

			yield return null;
        }



		//NOT USING
        IEnumerator PhaseThreeBossAttack()
        {
            bossMovement.setTargetDistance(defaultDistToPlayer, 1.2f, 10, 1, 10);

            yield return null;
        }

		//NOT USING
        IEnumerator BossDefeated()
        {
            yield return null;
        }






    }
}
