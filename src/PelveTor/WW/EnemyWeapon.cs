/*
 * Deals melee damage to the player when the enemy's weapon trigger enters the player body,
 * counting the blockers it overlaps as it enters and leaves them. A hit counts only when the enemy
 * targets the player and EnemyAttack.CanDamage is true. When it counts, the punch sound plays.
 */
using UnityEngine;
using Common;
using PelveTor.WW;
using Common.Scripts.Audio;

namespace PelveTor.WW {
	/// <summary>
	/// Melee weapon trigger: hitShield counts the blockers the weapon overlaps, so a hit behind the
	/// shield is ignored even after the weapon has slid off another blocker, such as the bracer.
	/// </summary>
	public class EnemyWeapon : MonoBehaviour {

		public MasterAudioEvent masterAudioEvent;

		private Transform player, headset, crystal;
		public Transform fxSpawnPoint;

		private PlayerHealth playerHealth;
		private CrystalHealth crystalHealth;
		private PlayerAttack playerAttack;
		public EnemyMove enemyMove;
		public EnemyAttack enemyAttack;
		private WWEnemyManager wwEnemyManagerRef;

		public GameObject sparkFX; 	//spark FX on collision

		private int damage = 5;

		private int hitShield;

		private void Start () {
			wwEnemyManagerRef = Singleton<WWEnemyManager>.Instance;

			player = GameObject.FindGameObjectWithTag ("Player").transform;
			headset = GameObject.FindGameObjectWithTag("MainCamera").transform;
			playerHealth = player.GetComponentInChildren<PlayerHealth>();

			playerAttack = player.GetComponentInChildren<PlayerAttack> ();

			// This keeps the weapon's box from colliding with the sphere collider under the
			// headset.
			Physics.IgnoreCollision(GetComponent<BoxCollider>(), headset.GetComponentInChildren<SphereCollider>());

			damage = wwEnemyManagerRef.CurrDamage;
		}

		private void OnTriggerEnter (Collider col) {
			if(col.CompareTag("ShieldBlocker") || col.CompareTag("BracerBlocker") || col.CompareTag("BracerSwordBlocker")) {
				hitShield++;
			}

	        if(col.CompareTag("PlayerBody")) {
	          // A hit lands when no blocker is overlapped, or even with one overlapped when
	          // Block.Instance reports no active block.
	          if(hitShield == 0 || !Block.Instance.IsBlocking) {
	            if(enemyMove.CurrentTarget == EnemyTarget.Player) {
	            	if(enemyAttack.CanDamage) {
		              	playerHealth.takeDamage(damage);
		              	masterAudioEvent.Play("Parademon_Punch");
					}
	            }
 	          }
	        }
		}

	    private void OnTriggerExit (Collider col) {
	        if(col.CompareTag("ShieldBlocker") || col.CompareTag("BracerBlocker") || col.CompareTag("BracerSwordBlocker")) {
	            hitShield--;
	        }
	    }
	}
}
