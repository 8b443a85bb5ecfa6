/*
 * Tracks shield hit points, either its own or those on mainObject. Damage counts only when the
 * shield is not invincible and the CyborgEnemy's shieldOn is true. Each counted hit plays the
 * shieldDamaged trigger on the parent's Animator.
 */
using UnityEngine;

namespace Cyborg
{
	public class EnemyShieldHealth : MonoBehaviour
	{
		public GameObject mainObject;
		public int StartingHealth = 100;
		public int currentHealth;
		public bool invincible;
		GameObject usingObject;
		EnemyShieldHealth componentRef;

		// Applies damage to this enemy's shield
		public void takeDamage(int amount)
		{
			if ((componentRef.invincible == false) && (usingObject.GetComponent<CyborgEnemy>().shieldOn == true))
			{
				// shield hit anim
				UnityEngine.Animator shieldHitAnim = usingObject.transform.parent.GetComponent<Animator>();
				shieldHitAnim.SetTrigger("shieldDamaged");
				
				// shieldDestroyed is set only by a hit that arrives after health has reached zero.
				// For example, with 100 health and 50 damage per hit, the third hit flags it.
				if (componentRef.currentHealth > 0)
				{
					componentRef.currentHealth -= amount;
				}
				else
				{
					usingObject.GetComponent<CyborgEnemy>().shieldDestroyed = true;
					componentRef.currentHealth = 0;
				}
			}
		}
		
		// Use this for initialization
		void Start()
		{
			if (mainObject == null)
			{
				usingObject = this.gameObject;
			}
			else
			{
				usingObject = mainObject;
			}
			componentRef = usingObject.GetComponent<EnemyShieldHealth>();
			usingObject.GetComponent<EnemyShieldHealth>().currentHealth = usingObject.GetComponent<EnemyShieldHealth>().StartingHealth;
			currentHealth = componentRef.StartingHealth;
		}
	}
}
