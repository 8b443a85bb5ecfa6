/*
 * Runs one pooled enemy through spawning, flying toward the headset, being knocked down and
 * getting back up. OnEnable resets its state, subscribes to the player-moved and player-died
 * events and starts setMovable, which turns on canMove and sets a navmesh destination after
 * waitToMove. KnockOver and WeakKnockOver switch off the agent and leave the body to physics.
 * Update then measures the fall and, once the body settles, either freezes a dying enemy or calls
 * EndKnockedOver, which schedules canMoveAgain. While upright, Update switches the agent off near
 * the player and back on farther away.
 */
using UnityEngine;
using PelveTor.WW;
using Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using Chronos;
using LannoLor.Application.Pools;

namespace PelveTor.WW {
	public class EnemyMove : MonoBehaviour {
		private Timeline timeline;

		private EnemyAudioControl enemyAudioControl;

		public EnemyGazeHandler enemyGazeHandler; 
		private Transform headset, player, crystal, crystalTarget;

		private Rigidbody rbd;
		private NavMeshAgent nav;
		private Animator anim;

		private EnemyAttack enemyAttack;
		private EnemyHealth enemyHealth;

		public GameObject spawnFX;

		private SpawnEnemy enemySpawnScript;

		public bool knockedOver;
		public bool KnockedOver {
			get { return knockedOver; }
			set { knockedOver = value; }
		}

		private float moveSpeed = 2f;
		public float waitToMove = 2.0f;

		private bool flyingThroughAir;

		int fallDamage = 30;
		private float fallHeightThreshold = 10f;
		/// <summary>
		/// These start at opposite extremes, so the first Update sample after a knockdown replaces
		/// both. For example, a body that rises from 1 to 13 and lands at 1.5 ends with max 13 and
		/// min 1, a 12-unit fall.
		/// </summary>
		private float maxFallY = -10000f;
		private float minFallY = 10000f;
    
		float playerDist;

		private SpawnManager spawnManagerRef;
		private WWEnemyManager wwEnemyManagerRef;

		private Vector3 enemyToPlayerVect, enemyToTargetVect, directionOrient;

		private float t;

		public EnemyType enemyType;

		private EnemyTarget currentTarget;
		public EnemyTarget CurrentTarget {
			get { return currentTarget; }
		}

		private bool canShoot;
		public bool CanShoot {
			get { return canShoot; }
		}

		private bool canMove;
		public bool CanMove {
			get { return canMove; }
		}

		private bool printFallHeight;

		public Material parademonMat;

		public PoolMember poolMember;

		IEnumerator healthCoroutine;
		IEnumerator moveCoroutine;
		/// <summary>
		/// Set by both knock-over methods so that a canMoveAgain still waiting from an earlier
		/// recovery skips its body instead of moving an enemy that is down again.
		/// </summary>
		bool canMoveAgainCancelled;

		private void OnEnable () {
      flyingThroughAir = false;
			WWEnemyManager.playerMoved += updateNavigation;
			PlayerHealth.playerDied += stopMoving;

			// Start also reads nav, so fetching it here matters: OnEnable runs before Start on the
			// first activation.
			wwEnemyManagerRef = Singleton<WWEnemyManager>.Instance;
			enemySpawnScript = this.GetComponentInChildren<SpawnEnemy> ();
			enemySpawnScript.enabled = true;
			spawnFX.SetActive(true);
      
			enemyAudioControl = GetComponent<EnemyAudioControl> ();
			timeline = GetComponentInParent<Timeline> ();

			//play spawn animation
			anim = GetComponent<Animator> ();

			anim.Play("Spawn");

			moveCoroutine = setMovable(waitToMove);
			StartCoroutine(moveCoroutine);

			knockedOver = false;
			canMove = false;
			// One that died while knocked over comes back from the pool with its fall timer, fall
			// extremes and animation speed reset.
			t = 0f;
			maxFallY = -10000f;
			minFallY = 10000f;
			anim.speed = 1f;

			nav = GetComponent<NavMeshAgent> ();
			nav.enabled = true;

			enemyGazeHandler.turnOnCollider();
		}

    	//fixes looping animation issue when spawning enemies too fast
		private void OnDisable () {
			WWEnemyManager.playerMoved -= updateNavigation;
			PlayerHealth.playerDied -= stopMoving;

		  	anim.Play("Spawn");
		}

		private void Start () {
			spawnManagerRef = Singleton<SpawnManager>.Instance;
			wwEnemyManagerRef = Singleton<WWEnemyManager>.Instance;

			headset = Camera.main.transform;

			player = GameObject.FindGameObjectWithTag ("Player").transform;
			currentTarget = EnemyTarget.Player;

			// Stops the enemy's capsule from physically pushing against the player's collider.
			Physics.IgnoreCollision(this.GetComponent<CapsuleCollider>(), player.GetComponent<Collider>());

			rbd = GetComponent<Rigidbody>();
			enemyAttack = GetComponent<EnemyAttack>();
			enemyHealth = GetComponent<EnemyHealth>();

			moveSpeed = wwEnemyManagerRef.CurrMoveSpeed;
			nav.speed = moveSpeed;

			fallDamage = wwEnemyManagerRef.fallDamage;
			fallHeightThreshold = wwEnemyManagerRef.fallHeightThreshold;
			printFallHeight = wwEnemyManagerRef.printFallHeight;

			// Only melee enemies face the headset at Start; every type is turned to face it again
			// in setMovable.
			switch (enemyType) {
				case EnemyType.Melee:
					directionOrient = new Vector3(headset.position.x, transform.position.y, headset.position.z);
					transform.LookAt (directionOrient);
					break;
			}
		}

		/// <summary>
		/// The first short wait moves the first read of headset to after Start, which assigns it
		/// when the enemy is first activated.
		/// </summary>
		IEnumerator setMovable(float waitTime) {
			yield return timeline.WaitForSeconds(0.05f);

			directionOrient = new Vector3(headset.position.x, transform.position.y, headset.position.z);
			transform.LookAt (directionOrient);

			//play spawn noise
			enemyAudioControl.PlayAudioSpawn();

			yield return timeline.WaitForSeconds (waitTime);
			enemySpawnScript.enabled = false;
			spawnFX.SetActive(false);

			canMove = true;
			// canMove must be set before this call, because updateNavigation does nothing while it
			// is false.
			updateNavigation ();

			//play take flight anim
			anim.Play("JumpHover");

			//play flight noise
			enemyAudioControl.PlayAudioTakeFlight();
			enemyAudioControl.PlayAudioHoverLoop();

			GetComponentInChildren<SkinnedMeshRenderer> ().sharedMaterial = parademonMat;
		}

		/// <summary>
		/// Started by EndKnockedOver with 1.5 seconds, so movement returns once the stand-up
		/// crossfade has had time to play.
		/// </summary>
		IEnumerator canMoveAgain(float waitTime) {
			yield return timeline.WaitForSeconds (waitTime);
			if(!canMoveAgainCancelled) {
				enemyGazeHandler.turnOnCollider();

				canMove = true;
				updateNavigation ();

				//restart flying noise
				enemyAudioControl.PlayAudioTakeFlight();
				enemyAudioControl.PlayAudioHoverLoop();
			}
			yield break;
		}

		/// <summary>
		/// canMove is cleared first, so the updateNavigation call that follows sets no destination.
		/// </summary>
		void stopMoving () {
			canMove = false;
			nav.enabled = false;
			updateNavigation ();
		}

		void Die() {
			poolMember.Pool.DeSpawn(poolMember);
		}

		public void KnockOver() {
			enemyGazeHandler.turnOffCollider();

			knockedOver = true;
			canMoveAgainCancelled = true;

			//disable movement and attacking
			nav.enabled = false;
			canMove = false;
			canShoot = false;

			//stop looping noise
			enemyAudioControl.StopAudioHoverLoop();

		    // Only rotation stays frozen, so the punch or shot force can throw the body through
		    // the air.
		    rbd.constraints = RigidbodyConstraints.FreezeRotation;

			//play getting shot anim
			if(!flyingThroughAir) {
				flyingThroughAir = true;
				enemyAttack.cancelAttack();
        		// The random delay, up to EnemyFlybackAnimOffset, keeps several enemies hit at
        		// once from playing the flyback in lockstep.
        		moveCoroutine = randFlyback(Random.Range(0f, wwEnemyManagerRef.EnemyFlybackAnimOffset));
        		StartCoroutine(moveCoroutine);
      		}
		}

		/// <summary>
		/// Unlike KnockOver, this version plays its animation at once and has no flyingThroughAir
		/// guard.
		/// </summary>
		public void WeakKnockOver() {
			enemyGazeHandler.turnOffCollider();

			knockedOver = true;
			canMoveAgainCancelled = true;

			//disable movement and attacking
			nav.enabled = false;
			canMove = false;
			canShoot = false;

			//stop looping noise
			enemyAudioControl.StopAudioHoverLoop();

			//play getting shot anim
			anim.Play("WeakFlyback");
			enemyAudioControl.PlayAudioKnockedDown();

		    rbd.constraints = RigidbodyConstraints.FreezeRotation;
			enemyAttack.cancelAttack();
		}

		void EndKnockedOver() {
			knockedOver = false;
			nav.enabled = true;

			flyingThroughAir = false;

			// The position stays frozen, so the body does not drift while the stand-up plays.
			rbd.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;

			enemyAttack.cancelAttack();

	      	enemyAudioControl.PlayAudioKnockedDown();
	      	anim.CrossFade("Standup", 0.5f);

			canMoveAgainCancelled = false;
			moveCoroutine = canMoveAgain(1.5f);
			StartCoroutine(moveCoroutine);

			// Clearing the timer and the fall extremes makes the next knockdown measure its own
			// fall only.
			t = 0f;

			if(printFallHeight) {
				print("fall height: " + (maxFallY - minFallY));
			}

			maxFallY = -10000f;
			minFallY = 10000f;
		}

		/// <summary>
		/// This is the playerMoved handler, so the destination follows the headset. directionOrient
		/// is flattened to the enemy's own height, so LookAt only turns the enemy around its
		/// vertical axis.
		/// </summary>
		void updateNavigation () {
			if (canMove == true && enemyHealth.Dying == false) {
				directionOrient = new Vector3(headset.position.x, transform.position.y, headset.position.z);

			    // SetDestination needs an enabled agent placed on the navmesh, and while knocked
			    // over or stopped near the player the agent is off.
			    if (nav.enabled && nav.isOnNavMesh) {
			      nav.speed = moveSpeed;
			      nav.SetDestination (headset.position);
			      transform.LookAt (directionOrient);
			    }
			}
		}

		private void Update () {
			if(knockedOver) {
				//track fall height
				maxFallY = transform.position.y > maxFallY ? transform.position.y : maxFallY;
				minFallY = transform.position.y < minFallY ? transform.position.y : minFallY;

				t += timeline.deltaTime;

				// For 0.25 s after the knockdown the body is not checked, so it has time to leave
				// the ground before a still velocity can count as landed.
				if(t >= 0.25f) {
					// The fall ends when nearlyEqual matches the velocity to zero within
					// EnemyStandUpSpeed, when the body's up axis has tipped to 0.025 or lower, or
					// when 1.25 s have passed, whichever happens first.
					if(HelperClass.nearlyEqual(rbd.velocity, Vector3.zero, wwEnemyManagerRef.EnemyStandUpSpeed) || transform.up.y <= 0.025f || t >= 1.25f) {
						// With a threshold of 10, the 12-unit example fall above deals fallDamage,
						// and a 9-unit fall deals nothing.
						if((maxFallY - minFallY) > fallHeightThreshold) {
							enemyHealth.takeDamage(fallDamage, DamageType.none);
						}
						//resets timer and reenables movement after knockover
						if(enemyHealth.Dying) {
							// A dying enemy stays locked where it fell and does not get up; its
							// state is reset by OnEnable when the pool reuses it.
							rbd.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
						} else {
							EndKnockedOver();
						}
					}
				}
			} else if(canMove == true && enemyHealth.Dying == false) {
				//stop moving if within a given dist of player
				playerDist = Vector3.Distance(transform.position, new Vector3(headset.position.x, player.position.y, headset.position.z));
				// The two distances work as a band: the agent stops at or inside
				// enemyStoppingDistance and starts again only at or beyond enemyMovingDistance.
				// Between them, its current state holds.
				if(playerDist <= wwEnemyManagerRef.enemyStoppingDistance) {
					if(nav.enabled == true) {
						nav.enabled = false;
						directionOrient = new Vector3(headset.position.x, transform.position.y, headset.position.z);
						transform.LookAt (directionOrient);
						rbd.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
					}
				} else if(playerDist >= wwEnemyManagerRef.enemyMovingDistance && nav.enabled == false) {
					nav.enabled = true;
					// Clearing all constraints lets the rigidbody move again now that the agent is
					// steering.
					rbd.constraints = RigidbodyConstraints.None;
				}

			}
		}

		/// <summary>
		/// The random animation speed of 0.8 to 1.2 applies only when spawnManagerRef.readyForBoosh
		/// is set; otherwise the speed stays as it was.
		/// </summary>
		IEnumerator randFlyback(float waitTime) {
			yield return timeline.WaitForSeconds (waitTime);
			if(spawnManagerRef.readyForBoosh) {
				anim.speed = Random.Range(0.8f, 1.2f);
			}
			anim.CrossFade("Flyback", 0.25f);
		}
	}
}
