/*
 * During a shield dash, enemies touched by the shield are knocked over and parented to it so they
 * travel with the player; when the dash ends they are released, knocked back, damaged and scored.
 * hitEnemies links the two steps and keeps each enemy handled once per dash.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Chronos;

namespace PelveTor.WW
{
	public class ShieldDash : MonoBehaviour 
	{
		int shieldDashDamage = 10;
		public float upwardsForceAmount = 1;
		public float dashForce = 50;
		GameObject enemy;
		ScoreManager scoreManagerRef;
		Dash dashRef;

		List<GameObject> hitEnemies = new List<GameObject>();

		void OnEnable()
		{
			Dash.dashEnded += shieldDashEnded;
			scoreManagerRef = ScoreManager.Instance;
			dashRef = Dash.Instance;
		}
		void OnDisable()
		{
			Dash.dashEnded -= shieldDashEnded;
		}

		void Start()
		{
			shieldDashDamage = PlayerAttack.Instance.shieldDashDamage;

		}

		void OnTriggerEnter(Collider col)
		{
			if (!col.isTrigger && col.gameObject.CompareTag ("Enemy") && dashRef.IsDashing && dashRef.currentDashType == DashVar.ShieldDash) 
			{
				enemy = col.gameObject;

                if(!hitEnemies.Contains(enemy))
                {
                    hitEnemies.Add(enemy);
                    enemy.GetComponent<EnemyMove>().KnockOver();
                    enemy.transform.SetParent(transform);

                }



			}
		}

		void shieldDashEnded()
		{
			if (dashRef.currentDashType == DashVar.ShieldDash) 
			{

                foreach (var item in hitEnemies)
                {
                    if (item != null)
                    {
                        item.transform.SetParent(scoreManagerRef.transform);


                        Vector3 localPosition = item.transform.position - transform.root.position;
                    // The push is the horizontal offset from the player root plus
                    // upwardsForceAmount on y, not normalised, so farther enemies fly harder: an
                    // offset of (3, 1, 4) with upward 1 gives (3, 1, 4), and with dashForce 50 an
                    // impulse of (150, 50, 200).
                    Vector3 newV = Vector3.Scale(localPosition, new Vector3(1, 0, 1));
                    Vector3 finalV = newV + new Vector3(0, upwardsForceAmount, 0);

						item.GetComponent<EnemyMove> ().KnockOver ();
					item.GetComponent<Rigidbody> ().AddForce (finalV * (dashForce), ForceMode.Impulse);
					item.GetComponent<EnemyHealth> ().takeDamage (shieldDashDamage, DamageType.shield);

						scoreManagerRef.updateScore (ScoreTypes.shieldDash);
                    }

                }

                // Emptied so the next shield dash starts with no carried enemies.
                hitEnemies.Clear();


			}	
		}
	}

}
