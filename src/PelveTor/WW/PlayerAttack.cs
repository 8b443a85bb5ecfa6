/*
 * Singleton that chooses which of three player animation objects is active and tracks living
 * enemies inside its trigger. Enemies entering the trigger start the sword attack, and the last
 * one leaving, or an empty enemy list from WWManager, returns the player to Idle. A dash starting
 * switches to the dash animation. A dash ending restores the sword collider and, after 0.5 s,
 * attacks if enemies are still near and the player is in human form. A new wave resets the
 * animation and clears the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Scripts.Audio;
using Chronos;

namespace PelveTor.WW {
	public class PlayerAttack : Singleton<PlayerAttack> {

		private Timeline timeline;

		public MasterAudioEvent masterAudioEvent;

		private WWManager wwManagerRef;
		private Dash dashRef;
		/// <summary>
		/// Holds each enemy once, and only enemies that were not dying when they entered.
		/// </summary>
		private List<GameObject> nearbyEnemies = new List<GameObject>();
		public DemiGoddess demiGoddessRef;
		public PlayerHealth playerHealth;

		private EnemyHealth enemyHealth;
		private GameObject enemy;

		private bool hasBooshed;
		private bool isAttacking;
		public bool IsAttacking {
			get { return isAttacking; }
		}
		private bool isBlocking;
		public bool IsBlocking {
			get { return isBlocking; }
		}
		private Vector3 adjustedEnemyPos, adjustedPlayerPos, dirToEnemy, camDirAdjusted;
		private float angleToEnemy;

		//Animation controllers
		public GameObject IdleAttackGO;
		public GameObject SwordDashGO;
		public GameObject ShieldDashGO;

		public CapsuleCollider swordCollider;
		private Animator idleAttackAnim;
		private Animator swordDashAnim;
		private Animator shieldDashAnim;

		public float attackSpeed = 1f;

		public int swordDamage = 25;
		public int swordDashDamage = 25;
		public int shieldDashDamage = 15;
		public int booshDamage = 50;
		public int punchDamage = 35;

		private bool atleastOneNearby;

		private IEnumerator playerAttackCoroutine;

		void OnEnable () {
			WWManager.enemiesUpdated += checkIfEnemiesRemain;
			DemiGoddess.stopAllAnims += stopAnims;

			Dash.swordDash += swordDashing;
			Dash.shieldDash += shieldDashing;
			Dash.dashEnded += checkSurrounding;

			SpawnManager.newWave += resetForNewWave;
		}

		void OnDisable () {
			WWManager.enemiesUpdated -= checkIfEnemiesRemain;
			DemiGoddess.stopAllAnims -= stopAnims;

			Dash.swordDash -= swordDashing;
			Dash.shieldDash -= shieldDashing;
			Dash.dashEnded -= checkSurrounding;

			SpawnManager.newWave -= resetForNewWave;
		}

		void Start () {
			timeline = GetComponentInParent<Timeline>();
			idleAttackAnim = IdleAttackGO.GetComponentInChildren<Animator>();
			swordDashAnim = SwordDashGO.GetComponentInChildren<Animator>();
			shieldDashAnim = ShieldDashGO.GetComponentInChildren<Animator>();

			setAnimation(AnimTypes.Idle);

			wwManagerRef = Singleton<WWManager>.Instance;
			dashRef = Singleton<Dash>.Instance;
		}

		public void setAnimation(AnimTypes animType) {
      		// Once the player is dead or Boosh has been played, every call is ignored, and nothing
      		// in this class clears hasBooshed.
      		if(!playerHealth.dead && !hasBooshed) {
				switch (animType) {
					case (AnimTypes.Idle):
						//enable idle
						SwordDashGO.SetActive(false);
						ShieldDashGO.SetActive(false);
						IdleAttackGO.SetActive(true);
						idleAttackAnim.Play("Idle");
						break;
					case (AnimTypes.Attack):
						isAttacking = true;

						//enable idle
						SwordDashGO.SetActive(false);
						ShieldDashGO.SetActive(false);
						IdleAttackGO.SetActive(true);
						idleAttackAnim.Play("Attack");
						//play sword audio
						masterAudioEvent.Play("WW_Sword_Attack");
						break;
					case (AnimTypes.SwordDash):
						//turn on anim
						IdleAttackGO.SetActive(false);
						ShieldDashGO.SetActive(false);
						SwordDashGO.SetActive(true);
						swordDashAnim.Play("SwordDash");
						break;
					case (AnimTypes.ShieldDash):
						// The shield dash turns off the sword collider and marks blocking.
						// checkSurrounding undoes both when the dash ends.
						isBlocking = true;
						swordCollider.enabled = false;
		
						//turn on anim
						IdleAttackGO.SetActive(false);
						SwordDashGO.SetActive(false);
						ShieldDashGO.SetActive(true);
						shieldDashAnim.Play("ShieldDash");
						break;
		          	case (AnimTypes.Boosh):
						hasBooshed = true;

		            	//disable all animation objects
		           		IdleAttackGO.SetActive(false);
						SwordDashGO.SetActive(false);
						ShieldDashGO.SetActive(false);
		            	break;
					}
			}
		}

		void swordDashing () {
			setAnimation(AnimTypes.SwordDash);
		}

		void shieldDashing () {
			setAnimation(AnimTypes.ShieldDash);
		}

		void checkSurrounding () {
			playerAttackCoroutine = checkSurroundingAttackDelay();
			StartCoroutine(playerAttackCoroutine);
			swordCollider.enabled = true;
			isBlocking = false;
		}

		IEnumerator checkSurroundingAttackDelay () {
			yield return timeline.WaitForSeconds(0.5f);

			// Checking after the delay means an attack starts only if enemies are still nearby by
			// then.
			if(nearbyEnemies.Count != 0 && wwManagerRef.CurrentForm == PlayerForm.human) {
				setAnimation(AnimTypes.Attack);
			}
		}

		void OnTriggerEnter (Collider col) {
			// Dying enemies are ignored both on entry and on exit; checkIfEnemiesNearby is the
			// separate way to drop a specific enemy from the list.
			if(col.gameObject.CompareTag("Enemy") && !col.gameObject.GetComponent<EnemyHealth>().Dying) {
				if(!nearbyEnemies.Contains(col.gameObject)) {
					nearbyEnemies.Add(col.gameObject);
				}
		        // While dashing, blocking or transforming, the enemy is recorded but no attack
		        // starts; the post-dash check picks it up later.
		        if(!dashRef.IsDashing && !isBlocking && !demiGoddessRef.IsTransforming && wwManagerRef.CurrentForm == PlayerForm.human) {
					setAnimation(AnimTypes.Attack);
				}
			}
		}

		void OnTriggerExit (Collider col) {
	    	if(col.gameObject.CompareTag("Enemy") && !col.gameObject.GetComponent<EnemyHealth>().Dying) {
				if(nearbyEnemies.Contains(col.gameObject)) {
					nearbyEnemies.Remove(col.gameObject);
				}
	      		if(nearbyEnemies.Count == 0) {
					if(!dashRef.IsDashing) {
						if(!isBlocking && !demiGoddessRef.IsTransforming) {
			            	stopAnims();
			          	}
					} else {
						masterAudioEvent.Play("WW_Stop_Audio");
						isAttacking = false;
		          }
	      		}
	     	}
		}

	    /// <summary>
	    /// This handles the WWManager enemiesUpdated event and returns to Idle once no enemies are
	    /// left at all.
	    /// </summary>
	    public void checkIfEnemiesRemain (List<GameObject> enemies) {
	    	if(enemies.Count == 0) {
			    if(!isBlocking && !demiGoddessRef.IsTransforming) {
		        	stopAnims();
		    	}
		    }
	    }

	    public void checkIfEnemiesNearby (GameObject enemy) {
	      if(nearbyEnemies.Contains(enemy)) {
	        nearbyEnemies.Remove(enemy);
	        if(nearbyEnemies.Count == 0) {
			    if(!isBlocking && !demiGoddessRef.IsTransforming) {
		        	stopAnims();
		    	}
	        }
	      }
	    }

		private void stopAnims () {
			masterAudioEvent.Play("WW_Stop_Audio");
			isAttacking = false;
			// This repeats the transform check for callers such as DemiGoddess.stopAllAnims that
			// reach it without checking first.
			if(!demiGoddessRef.IsTransforming) {
				setAnimation(AnimTypes.Idle);
			}
		}

		/// <summary>
		/// The wave number is not used; every new wave resets the same way.
		/// </summary>
		private void resetForNewWave (int i) {
			stopAnims();
			nearbyEnemies.Clear();
		}
	}
}
