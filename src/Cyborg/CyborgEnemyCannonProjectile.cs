/*
 * Moves a cannon shot forward and spins it each frame, destroys it after life seconds, and on
 * trigger contact ignores enemies and the player's melee range, stops at a collider named
 * CyborgShield, and damages a CyborgPlayer.
 */
using UnityEngine;

namespace Cyborg
{
    public class CyborgEnemyCannonProjectile : MonoBehaviour
    {
        public float speed;
        public float life;
        public int damage;
        public float speedUpValue = 0.1f;
        public float maxSpeed = 2f;
        public float speedIncreaseTime = 0.1f;
        public Vector3 rotateProjectile;



        void Start()
        {
            Destroy(gameObject, life);           
        }

        // Update is called once per frame
        void Update()
        {
            // Distance is per frame and scaled by Time.timeScale rather than deltaTime: speed 0.5
            // at 60 fps covers 30 units a second, and a time scale of 0 freezes the shot.
            transform.Translate(0, 0, speed * Time.timeScale);
            transform.Rotate(rotateProjectile);

        }


        void OnTriggerEnter(Collider col)
        {
            var enemyParent = col.GetComponentInParent<CyborgEnemy>(); //if you are getting hit by an enemy, dont execute code.
            if(enemyParent != null || col.transform.root.name == "CyborgPlayerMeleeRange")
            {
                return;
            }

            if(col.name == "CyborgShield")
            {
                ImpactExplosion();
                return;
            }

            var player = col.GetComponentInParent<CyborgPlayer>();

            if (player != null)
            {
                player.TakeDamage(damage);
                ImpactExplosion();
            }
        }


        void ImpactExplosion()
        {
        }

        void SpeedIncrease()
        {
            if(speed < maxSpeed)
            {
                speed += speedUpValue;
            }
            
        }


    }

}
