/*
 * Turns the player's fists into a damaging trigger, but only between the DemiGoddess startPunching
 * and stopPunching events. Each enemy a fist enters while the player is not dashing is flagged as
 * knocked over, thrown with an impulse, damaged and scored as a punch.
 */
using UnityEngine;
using Common;
using PelveTor.WW;

namespace PelveTor.WW {
	public class Fists : MonoBehaviour {

		private EnemyHealth enemyHealth;
		private GameObject enemy;
		private DemiGoddess demiGoddessRef;
		private ScoreManager scoreManagerRef;
		private Dash dashRef;

		private Vector3 punchDirection = new Vector3();

		private int punchDamage = 50;

		void Start () {
			demiGoddessRef = Singleton<DemiGoddess>.Instance;
			punchDamage = Singleton<PlayerAttack>.Instance.punchDamage;

			GetComponent<SphereCollider>().enabled = false;

			scoreManagerRef = Singleton<ScoreManager>.Instance;
			dashRef = Singleton<Dash>.Instance;

			DemiGoddess.startPunching += startPunching;
			DemiGoddess.stopPunching += stopPunching;
		}

		/// <summary>
		/// The events are static, so they are unsubscribed here to stop handlers running on a
		/// destroyed object.
		/// </summary>
		void OnDestroy () {
			DemiGoddess.startPunching -= startPunching;
			DemiGoddess.stopPunching -= stopPunching;
		}

		void startPunching () {
			GetComponent<SphereCollider>().enabled = true;
		}

		void stopPunching () {
			GetComponent<SphereCollider>().enabled = false;
		}

		void OnTriggerEnter(Collider col) {	//Damage enemies on contact when player is punching.
			if(!dashRef.IsDashing) {
				if(col.gameObject.CompareTag("Enemy")) {
					enemy = col.gameObject;
					enemyHealth = enemy.GetComponent<EnemyHealth>();
					// Setting the flag directly makes EnemyMove.Update treat the enemy as falling
					// and watch for it to land.
					enemy.GetComponent<EnemyMove> ().KnockedOver = true;

					// Looking down clamps the upward part to 0, and Vector3.up is then added. For
					// example, a forward of (0.6, -0.8, 0) gives (0.6, 1, 0) and a forward of (0,
					// 0.5, 0.87) gives (0, 1.5, 0.87), before scaling by punchForce.
					float punchUp = Mathf.Clamp01(Camera.main.transform.forward.y);
					punchDirection = new Vector3(Camera.main.transform.forward.x, punchUp, Camera.main.transform.forward.z) + Vector3.up;
					enemy.GetComponent<Rigidbody>().AddForce(punchDirection * demiGoddessRef.punchForce, ForceMode.Impulse);

					doDamage();
				}
			}
		}

		private void doDamage() {
			enemyHealth.takeDamage(punchDamage, DamageType.punch);
			scoreManagerRef.updateScore(ScoreTypes.punch);
		}
	}
}
