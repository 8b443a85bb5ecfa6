/*
 * Applies sword damage in two ways. During a sword dash, struck enemies are impaled: knocked over
 * and carried as children of the sword until Dash.dashEnded, when they are released, launched,
 * damaged and scored. Otherwise, while PlayerAttack reports an attack, each touching enemy takes
 * sword damage at once and a hit is scored. Damage values are copied from PlayerAttack in Start,
 * after OnEnable has fetched it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Chronos;

namespace PelveTor.WW
{
	public class Sword : MonoBehaviour 
	{
		int damage = 25;
		int swordDashDamage = 25;

		EnemyHealth enemyHealth;
		GameObject enemy;
		PlayerAttack playerAttack;
		ScoreManager scoreManagerRef;
        WWManager wwManagerRef;
		Dash dashRef;

		List<GameObject> impaledEnemies = new List<GameObject>();

		void OnEnable()
		{
			Dash.dashEnded += DashEnded;
			scoreManagerRef = ScoreManager.Instance;
            wwManagerRef = WWManager.Instance;
			dashRef = Dash.Instance;
			playerAttack = PlayerAttack.Instance;
		}
		void OnDisable()
		{
			Dash.dashEnded -= DashEnded;
		}

		void Start()
		{
			damage = playerAttack.swordDamage;
			swordDashDamage = playerAttack.swordDashDamage;

		}

		void OnTriggerEnter(Collider col)
		{
            // The sword only deals damage in human form.
            if(wwManagerRef.CurrentForm == PlayerForm.human) {
                if (!col.isTrigger && col.gameObject.CompareTag("Enemy")) {
                    // While dashing with any type other than SwordDash, nothing happens here, not
                    // even a normal attack hit.
                    if (dashRef.IsDashing) {
                        if (dashRef.currentDashType == DashVar.SwordDash) {
                            enemy = col.gameObject;
                            // Each enemy is impaled and later paid out once per dash, however many
                            // times its collider re-enters.
                            if (!impaledEnemies.Contains(enemy)) {
                                impaledEnemies.Add(enemy);

                                enemy.GetComponent<EnemyMove>().KnockOver();
                                enemy.transform.SetParent(transform);


                            }
                        }
                    }
                    else if (playerAttack.IsAttacking) {
                        // Looked up on every hit, since doDamage uses this field for the enemy
                        // just struck.
                        enemyHealth = col.transform.GetComponent<EnemyHealth>();
                        enemy = col.gameObject;
                        doDamage();

                    }
                }
            }


		}

		void DashEnded()
		{
			if (dashRef.currentDashType == DashVar.SwordDash) 
			{

				foreach (var item in impaledEnemies) {
					// As with the shield, an impaled enemy destroyed mid-dash leaves a null entry,
					// which is skipped.
					if (item == null) continue;
					item.transform.SetParent (wwManagerRef.transform);

					item.GetComponent<EnemyMove> ().KnockOver ();
					// The launch follows the sword's own up axis, not world up.
					item.GetComponent<Rigidbody> ().AddForce (transform.up * 100, ForceMode.Impulse);
					item.GetComponent<EnemyHealth> ().takeDamage (swordDashDamage, DamageType.dash);

					scoreManagerRef.updateScore (ScoreTypes.swordDash);
				}

				impaledEnemies.Clear ();

			}	
		}


		void doDamage()
		{
			enemyHealth.takeDamage (damage, DamageType.sword);
			scoreManagerRef.updateScore(ScoreTypes.hit);
		}
	}


}
