using UnityEngine;
using LannoLor.Application.Pools;
using Common;

namespace Cyborg
{
	public class CyborgProjectile : MonoBehaviour
	{
		public float speed;
		
		public float life;
		
		public WeaponType wType;
		public int damage;
		public Vector3 rotateProjectile;

		[SerializeField]
		private PoolMember poolMember;
		
		public string ignoreTag = string.Empty;
		
		//Virtual function for override
		public virtual void ApplyProjectileValues(WeaponType weaponType, int dmg)
		{
			wType = weaponType;
			damage = dmg;
		}
		
		protected void OnEnable()
		{
			// Despawns after life seconds unless a hit despawns it first.
			Invoke("SelfDeSpawn", life);
		}

		void OnDisable()
		{
			// Cancels the pending timer so a pooled projectile that is spawned again doesn't
			// inherit the old one.
			CancelInvoke("SelfDeSpawn");
		}
		
		protected void Update()
		{
			// Moves speed units per frame, not per second.
			transform.Translate(0,0,speed);
			transform.Rotate(rotateProjectile);
		}
		
		protected virtual void OnTriggerEnter(Collider col)
		{
			//If we hit anything other than the player OR the player (PlayerRange collider) self destruct this object
			if (col.gameObject.tag != ignoreTag) {
				EnemyHealth enemyHealth = col.GetComponent<EnemyHealth>(); //non shield health enemies for the OnlyVR version
				EnemyShieldHealth shieldHealth = col.GetComponent<EnemyShieldHealth>(); //shield health enemies for the Surivie/Releaseversion
				CyborgInteractableObject coIO = col.GetComponent<CyborgInteractableObject>();
				if (col.transform.parent != null && col.transform.parent.parent != null) {
					// Cannons are found on the collider's grandparent; hits on "cannon_door_anim"
					// do no cannon damage.
					CyborgEnemyCannon coEC = col.transform.parent.parent.GetComponent<CyborgEnemyCannon>();
					if (coEC != null && col.name != "cannon_door_anim") {
						coEC.TakeDamage(damage);
					}
				}
				if(enemyHealth != null) {
					enemyHealth.takeDamage(damage);
				}
				if(shieldHealth != null) {
					shieldHealth.takeDamage(damage);
				}
				if (coIO != null) {
					coIO.OnHit(damage);
				}
				// Any trigger not tagged ignoreTag consumes the shot, even with nothing to damage.
				SelfDeSpawn();
			}
		}

		private void SelfDeSpawn()
		{
			// Guards against a second despawn when a hit and the timer both fire.
			if (this.gameObject.activeSelf) {
				poolMember.Pool.DeSpawn(poolMember);
			}
		}
		
		void OnCollisionEnter(Collision collision)
		{
			//This should help keep project from thinking it loads into the player
			//Since you can't fire while in shield OR change tilt
			if (collision.gameObject.tag == ignoreTag) {
				Physics.IgnoreCollision(collision.gameObject.GetComponent<Collider>(), GetComponent<Collider>());
			}
			
			// An impact effect spawns on every collision, including with ignoreTag objects.
			Singleton<CyborgGameplayManager>.Instance.hitImpactPoolPlayerProjectile.Spawn(transform.position, Quaternion.identity);
			
		}
	}
}
