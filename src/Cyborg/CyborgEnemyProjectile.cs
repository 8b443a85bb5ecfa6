/*
 * Drives a pooled enemy shot. Each enable caches the gameplay manager and its Chronos timeline
 * once, starts a life timer on that timeline, registers with the player's projectile list, takes
 * the player's off-screen indicator and enables the collider after a short timeline delay. Update
 * moves the shot along its forward axis by speed times the timeline's time scale each frame. A
 * trigger hit or the life timer returns it to its pool; OnDisable stops the timers, unregisters
 * it, removes its indicator and turns the collider off for the next spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Chronos;
using LannoLor.Application.Pools;

namespace Cyborg
{

    public class CyborgEnemyProjectile : MonoBehaviour
    {
        public float speed;
        public string ignoreTag;

        CyborgGameplayManager cyborgGameplaymanagerRef;
        Timeline timeline;
        public float speedUpValue = 0.1f;
        public float maxSpeed = 2f;
        public float speedIncreaseTime = 0.1f;
        public float life;
        public int damage;
        public Vector3 rotateProjectile;
        public Greyman.OffScreenIndicator oSIndicator;
        public Collider colliderActivate;
        public float colliderActiTime = 0.1f;
        [SerializeField]
        private PoolMember poolMember;

        [SerializeField]
        UnityEvent collidePlayerProjectile;

        GameObject cyborgWeapon;

        private void OnEnable()
        {
            if (cyborgGameplaymanagerRef == null)
            {
                cyborgGameplaymanagerRef = Common.Singleton<CyborgGameplayManager>.Instance;
                timeline = cyborgGameplaymanagerRef.timelineWatch.GetComponent<Timeline>();
            }

            StartCoroutine(SelfDestruct());
            CyborgPlayer.Instance.AddEnemyProjectileToList(this);
            oSIndicator = CyborgPlayer.Instance.OSIndicator;

            StartCoroutine(colliderActivator());
        }

        IEnumerator SelfDestruct()
        {
            yield return timeline.WaitForSeconds(life);
            SelfDeSpawn();
        }

        private void SelfDeSpawn()
        {
            // Only an active projectile goes back to its pool, so a hit and a timer ending close
            // together despawn it once.
            if(gameObject.activeSelf == true)
            {
                poolMember.Pool.DeSpawn(poolMember);
            }
        }

    
            void Update()
        {
            transform.Translate(0, 0, speed* timeline.timeScale);
            transform.Rotate(rotateProjectile);

        }


        void OnTriggerEnter(Collider col)
        {
            var enemyParent = col.GetComponentInParent<CyborgEnemy>(); //if you are getting hit by an enemy, dont execute code.
            if (enemyParent != null || col.transform.root.name == "CyborgPlayerMeleeRange")
            {
                return;
            }


            // Colliders carrying ignoreTag are passed through with no impact effect.
            if (col.CompareTag(ignoreTag))
            {
                return;
            }

            var player = col.GetComponentInParent<CyborgPlayer>();
            if (player != null)
            {
                player.TakeDamage(damage);
            }
          
            // Every hit that gets this far spawns an impact and despawns the shot, whether or not
            // it struck the player.
            Common.Singleton<CyborgGameplayManager>.Instance.hitImpactPoolEnemyProjectile.Spawn(transform.position, Quaternion.identity);

            // Matches the instantiated beam's clone name exactly.
            if(col.gameObject.name == "CyborgBeam(Clone)")
            {
                collidePlayerProjectile.Invoke();
            }



            SelfDeSpawn();
        }


        private void OnDisable()
        {
            StopAllCoroutines();
            CyborgPlayer.Instance.RemoveEnemyProjectileFromList(this);
            if (oSIndicator)
            {
                oSIndicator.RemoveIndicator(transform);
            }
            

            // The collider starts each spawn disabled; colliderActivator turns it on
            // colliderActiTime timeline seconds after enable, so the shot registers no hits during
            // that first window.
            colliderActivate.enabled = false;


        }

        void SpeedIncrease()
        {
            if (speed < maxSpeed)
            {
                speed += speedUpValue;
            }

        }

        IEnumerator colliderActivator()
        {
            yield return timeline.WaitForSeconds(colliderActiTime);
            colliderActivate.enabled = true;
        }


    }
}
