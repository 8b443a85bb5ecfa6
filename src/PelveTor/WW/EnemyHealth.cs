using UnityEngine;
using DarkTonic.MasterAudio;
using LannoLor.Application.Pools;

namespace PelveTor.WW {

    /// <summary>
    /// Used to take damage from the player and check if it should begin the death process.
    /// </summary>
    public class EnemyHealth : MonoBehaviour
    {
        Chronos.Timeline timeline;

        private Common.Scripts.Audio.MasterAudioEvent masterAudioEvent;

        private EnemyAudioControl enemyAudioControl;

        private int maxHealth = 50;

        [HideInInspector]
        public int currentHealth;

        /// <summary>
        /// Bool on whether or not the enemy is dying.  This ensures the score isn't applied
        /// multiple times for the same kill and that the death process can only be called once.
        /// </summary>
        private bool dying = false;
        public bool Dying { get { return dying; } }

        TextMesh healthDisplay;

        WWManager wwManagerRef;
        ScoreManager scoreManagerRef;
        PlayerAttack playerAttack;
        WWEnemyManager wwEnemyManagerRef;

        SpawnManager spawnManagerRef;

        Animator anim;

        //Script for the 2nd half of the death animation
        public DissolveEnemy deathFXScript;

        //GameObjects that are activated during the 2nd half of the death animation.
        public GameObject deathFXMesh;
        public GameObject deathFXParticles;

        //Since new enemies are Instantiated from a pool, it needs to despawn after dying.
        public PoolMember poolMember;

        private Pool pelveTorPunchFXPool;
        public Transform hitFxPos;
        
        //Bool for whether or not the Parademon should do a flip when it dies.
        //Boosh and Punch damage yields a flip animation while Sword and Shield Dash 
        //makes it fall in the direction of the player.
        private bool hitByKnockback = false;

        //Random offset for when Boosh is used.
        private float randBooshOffset = 1.5f;
        
        //Enemy attack script on this unit
        private EnemyAttack enemyAttack;

        private System.Collections.IEnumerator healthCoroutine;

        private void OnEnable()
        {
            wwManagerRef = Common.Singleton<WWManager>.Instance;
            // Registers on every enable so pooled reuse keeps the manager's enemy list current;
            // OnDisable removes it.
            wwManagerRef.addEnemy(gameObject);

            dying = false;
            deathFXScript.enabled = false;
            deathFXMesh.SetActive(false);
            deathFXParticles.SetActive(false);
        }

        private void OnDisable()
        {
            wwManagerRef.removeEnemy(gameObject);

            // Health is restored on disable so a pooled enemy comes back at full health when it
            // spawns again.
            currentHealth = maxHealth;
            healthDisplay.text = currentHealth.ToString();

            deathFXScript.enabled = false;
            deathFXMesh.SetActive(false);
            deathFXParticles.SetActive(false);
            dying = false;
            // Stops any pending death coroutine so a despawned enemy can't despawn again when
            // reused.
            StopAllCoroutines();
        }

        // Use this for initialization
        void Start()
        {
            timeline = GetComponent<Chronos.Timeline>();
            masterAudioEvent = GetComponent<Common.Scripts.Audio.MasterAudioEvent>();
            enemyAudioControl = GetComponent<EnemyAudioControl>();
            anim = GetComponent<Animator>();

            //Singleton of WWEnemyManager
            wwEnemyManagerRef = Common.Singleton<WWEnemyManager>.Instance;

            // Max health is read once at Start; later changes on the enemy manager don't reach
            // pooled enemies already created.
            maxHealth = wwEnemyManagerRef.CurrMaxHealth;

            currentHealth = maxHealth;
            healthDisplay = GetComponentInChildren<TextMesh>();
            healthDisplay.text = currentHealth.ToString();

            //Singleton of Score Manager
            scoreManagerRef = Common.Singleton<ScoreManager>.Instance;

            //Singleton of Spawn Manager
            spawnManagerRef = Common.Singleton<SpawnManager>.Instance;

            //Main camera requires the PlayerAttack script on it.
            playerAttack = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerAttack>();

            enemyAttack = GetComponent<EnemyAttack>();

            pelveTorPunchFXPool = spawnManagerRef.PelveTorPunchFXPool;
        }

        public void takeDamage(int amount, DamageType dmgType)
        {
            // Damage against zero health is ignored, so hits on a dying enemy play no sound or
            // effect.
            if (currentHealth > 0)
            {
                currentHealth = currentHealth - amount;
                // The clamp keeps health from 0 to maxHealth. Example: 50 minus 80 shows 0, and a
                // negative amount can't heal past max.
                currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);
                healthDisplay.text = currentHealth.ToString();

                masterAudioEvent.Play("Parademon_Take_Damage");

                //Different damage types have different hit effects.
                //Boosh and punch will yield the knockback effect, sword and shield dash
                //will just do damage.
                switch(dmgType)
                {
                    case DamageType.sword:
                        // Sword hits leave hitByKnockback false, so a sword kill pushes the body
                        // instead of playing the flyback animation.
                        hitByKnockback = false;
                        pelveTorPunchFXPool.Spawn(hitFxPos.position, hitFxPos.rotation);
                        masterAudioEvent.Play("WW_Sword_Hit");
                        break;
                    case DamageType.boosh:
                        hitByKnockback = true;
                        break;
                    case DamageType.punch:
                        hitByKnockback = true;
                        pelveTorPunchFXPool.Spawn(hitFxPos.position, hitFxPos.rotation);
                        break;
                    case DamageType.dash:
                        hitByKnockback = true;
                        masterAudioEvent.Play("WW_Sword_Hit");
                        break;
                    case DamageType.shield:
                        hitByKnockback = false;
                        pelveTorPunchFXPool.Spawn(hitFxPos.position, hitFxPos.rotation);
                        masterAudioEvent.Play("WW_Shield_Hit");
                        break;
                    case DamageType.none:
                        hitByKnockback = false;
                        break;
                }

                if (currentHealth <= 0)
                {
                    // The dying flag makes the death steps and the kill score run only once per
                    // life.
                    if (!dying)
                    {
                        dying = true;

                        //Check all enemies within the punch radius and reset their reticle timers
                        playerAttack.checkIfEnemiesNearby(gameObject);

                        //If I was punching while attacking:
                        enemyAttack.cancelAttack();

                        masterAudioEvent.Play("WW_Parademon_Death");
                        enemyAudioControl.StopAudioHoverLoop();

                        //Only do this if it isn't boosh or punch.
                        if (!hitByKnockback)
                        {
                            Vector3 dist = transform.position - Camera.main.transform.position;
                            // Height is removed and the vector normalised, so the push is a flat
                            // unit direction scaled by 80.
                            Vector3 newDist = Vector3.Scale(dist, new Vector3(1.0f, 0.0f, 1.0f));
                            newDist.Normalize();
                            Vector3 forceDir = newDist;

                            GetComponent<EnemyMove>().WeakKnockOver();

                            //Push parademon towards the player upon death
                            GetComponent<Rigidbody>().AddForce(forceDir * 80.0f, ForceMode.Impulse);
                        }
                        else
                        {
                            anim.CrossFade("Flyback", .25f);
                        }

                        //Disable enemy collider once death is ensured.
                        GetComponentInChildren<EnemyGazeDestroyer>().turnOffCollider();

                        scoreManagerRef.updateScore(ScoreTypes.kill);

                        //Randomize how long it takes for the parademon to start it's death animation after being hit by boosh.
                        if (spawnManagerRef.readyForBoosh)
                        {
                            // Blast kills start dissolving after a random 1 to 1.75 seconds so
                            // they don't all vanish together.
                            randBooshOffset = Random.Range(1.0f, 1.75f);
                            healthCoroutine = beginDeath(randBooshOffset);
                            StartCoroutine(healthCoroutine);
                        }
                        else
                        {
                            healthCoroutine = beginDeath(1);
                            StartCoroutine(healthCoroutine);
                        }
                    }
                }
            }
        }

        public System.Collections.IEnumerator beginDeath(float waitTime)
        {
            //If hit by punch, let it play a bit before fully dissolving the object.
            yield return timeline.WaitForSeconds(waitTime);
            masterAudioEvent.Play("WW_Parademon_Derez");
            //Script for the second stage death that makes it raise up and dissolve
            deathFXScript.enabled = true;

            //GO's that need to by enabled for the near death dissolve.
            deathFXMesh.SetActive(true);
            deathFXParticles.SetActive(true);

            healthCoroutine = Die();
            // The despawn runs inside this coroutine, so stopping it before then leaves the enemy
            // undespawned.
            yield return StartCoroutine(healthCoroutine);
        }

        private System.Collections.IEnumerator Die()
        {
            yield return timeline.WaitForSeconds(1.0f);
            // Despawning disables the object, and OnDisable then resets health and the death
            // effects for reuse.
            poolMember.Pool.DeSpawn(poolMember);
        }
    }
}
