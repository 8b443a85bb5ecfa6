/*
 * Flies a shot in a fixed straight line toward either the headset or the crystal's ShootingTarget,
 * chosen at Start from the firing enemy's CurrentTarget. Trigger hits decide what happens next. A
 * bracer turns the shot back toward where it started and raises its damage. A shield destroys it
 * unless it was already deflected. The player body or crystal takes damage only when that is the
 * shot's target. Only a deflected shot damages enemies. Every shot destroys itself after 10
 * seconds if it hits nothing.
 */
using UnityEngine;
using PelveTor.WW;
using Common;

namespace PelveTor.WW {
	public class EnemyProjectile : MonoBehaviour {

		private PlayerHealth playerHealth;
		private CrystalHealth crystalHealth;
		private EnemyMove enemyMove;
		private WWEnemyManager wwEnemyManagerRef;

		private Transform player, headset, crystalTarget;

		public GameObject sparkFX;

		private int damage = 10;

		private float moveSpeed = 0.5f;

		private Vector3 initForward, startPosition;

		private EnemyTarget currentTarget;

		private bool hitShield, deflected;

		private void Start () {
			headset = GameObject.FindGameObjectWithTag("MainCamera").transform;
			player = GameObject.FindGameObjectWithTag ("Player").transform;
			crystalTarget = GameObject.FindGameObjectWithTag("Crystal").transform.Find("ShootingTarget");

			crystalHealth = GameObject.FindGameObjectWithTag("Crystal").GetComponent<CrystalHealth>();
			playerHealth = player.GetComponentInChildren<PlayerHealth>();

			enemyMove = transform.root.GetComponent<EnemyMove>();
			// The target is read once, so a shot keeps its course even if the enemy later changes
			// target.
			currentTarget = enemyMove.CurrentTarget;

			wwEnemyManagerRef = Singleton<WWEnemyManager>.Instance;
			damage = wwEnemyManagerRef.CurrProjectileDamage;
			moveSpeed = wwEnemyManagerRef.CurrProjectileSpeed;
			startPosition = transform.position;

			switch(currentTarget) {
				case(EnemyTarget.Player):
					initForward = Vector3.Normalize (headset.position - this.transform.position);
					break;
				case(EnemyTarget.Crystal):
					initForward = Vector3.Normalize (crystalTarget.position - this.transform.position);
					break;
			}

			// Detaching has to come after the transform.root lookup above. It also stops the shot
			// from following the enemy as it moves.
			this.transform.parent = null;

			Destroy(this.gameObject, 10f);
		}

		private void OnTriggerEnter (Collider col) {
			//hit bracers
			//deflect back
			if(col.CompareTag("BracerBlocker") || col.CompareTag("BracerSwordBlocker")) {
				print("HIT BRACER");
				deflected = true;
				// After this, a deflected shot deals 100000 damage to any enemy it enters.
				damage = 100000;
        
				//check if FX is defined
				if (sparkFX) {
					GameObject spawnedFX = (GameObject)Instantiate(sparkFX, transform.position, Quaternion.identity);
					Destroy(spawnedFX, 0.75f);
				}
				// change direction to move back towards the start position
				initForward = Vector3.Normalize(startPosition - this.transform.position);
			}
			//hit shield but no bracers
			//destroy self
			else if(col.CompareTag("ShieldBlocker")) {
				// A shot that is already deflected passes through the shield so it can keep
				// heading back.
				if(!deflected) {
					hitShield = true;
				//check if FX is defined
					if (sparkFX) {
						GameObject spawnedFX = (GameObject)Instantiate(sparkFX, transform.position, Quaternion.identity);
						Destroy(spawnedFX, 0.75f);
					}
					Destroy(this.gameObject);
				}
			}
			//hit player without shield or deflection
			//damage and destroy self
			else if(col.CompareTag("PlayerBody")) {
				print ("hit player");
				// Destroy only takes effect at the end of the frame, so these flags keep another
				// trigger reached in the same step from also damaging the player.
				if (!hitShield && !deflected && currentTarget == EnemyTarget.Player) {
					hitShield = false;
					playerHealth.takeDamage(damage);
					Destroy(this.gameObject);
				} 
			}

			// This check is a separate if, so it runs whatever the branches above decided.
			if(col.CompareTag ("CrystalBody")) {
				print ("hit crystal");
				if (currentTarget == EnemyTarget.Crystal) {
					crystalHealth.takeDamage (damage);
					Destroy(this.gameObject);
				}
			}

			//hit an enemy and deflected = true
			if(col.CompareTag("Enemy") && deflected) {
				col.GetComponent<EnemyHealth>().takeDamage(damage, DamageType.none);
				Destroy(this.gameObject);
			}
		}

		private void Update () {
			if (this.gameObject) {
				// The shot moves moveSpeed units along initForward each frame.
				this.transform.position += (initForward * moveSpeed);
			}
		}
	}
}
