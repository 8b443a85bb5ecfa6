using UnityEngine;

namespace PelveTor.WW {

    /// <summary>
    /// Class used for attacking or de-activing the attack of a Parademon unit.
    /// It is activated once a Parademon enters the PlayerAttackCollider area to represent
    /// being close enough to attack.
    /// </summary>
    public class EnemyAttack : MonoBehaviour
    {
        Chronos.Timeline timeline;

        private Common.Scripts.Audio.MasterAudioEvent masterAudioEvent;

        private EnemyAudioControl enemyAudioControl;

        private PlayerHealth playerHealth;

        private GameObject player;
        private GameObject playerEnemyAttackCollider;

        private EnemyMove enemyMove;

        private EnemyHealth enemyHealth;

        Animator anim;

        //How much damage the enemy will deal
        private int currDamage = 10;

        //How fast the enemy animations play
        private float currAttackSpeed = 1.0f;

        private bool inRange;

        /// <summary>
        /// Projectile prefab used for Goblin enemies.
        /// </summary>
        GameObject projectile;

        /// <summary>
        /// Boolean for whether or not an enemy can attack.  This is used so that there is a
        /// slight cooldown after each attack before another can commence.
        /// </summary>
        private bool canAttack = true;

        /// <summary>
        /// Boolean for whether or not an enemy will do damage.  This is used so that
        /// not all enemies can constantly do damage.
        /// </summary>
        private bool canDamage;

        public int CurrDamage { get { return currDamage; } }
        public float CurrAttackSpeed { get { return currAttackSpeed; } }

        public bool CanDamage { get { return canDamage; } }

        WWEnemyManager wwEnemyManagerRef;

        private System.Collections.IEnumerator attackCoroutine;

        private bool attackCancelled = false;

        private void OnEnable()
        {
            //Subscribes the cancelEnemyAttack function to player death
            PlayerHealth.playerDied += new PlayerHealth.WWDeadEvent(cancelAttack);
        }

        private void OnDisable()
        {
            PlayerHealth.playerDied -= new PlayerHealth.WWDeadEvent(cancelAttack);
        }

        // Use this for initialization
        void Start()
        {
            // Unlike most scripts here, the timeline is read from this object, not from a parent.
            timeline = GetComponent<Chronos.Timeline>();

            enemyAudioControl = GetComponent<EnemyAudioControl>();

            player = GameObject.FindGameObjectWithTag("MainCamera");
            playerEnemyAttackCollider = GameObject.FindGameObjectWithTag("PlayerEnemyAttackCollider");

            playerHealth = player.GetComponent<PlayerHealth>();
            enemyMove = GetComponent<EnemyMove>();
            enemyHealth = GetComponent<EnemyHealth>();

            anim = GetComponent<Animator>();

            //Singleton of WWEnemyManager
            wwEnemyManagerRef = Common.Singleton<WWEnemyManager>.Instance;

            // The speed and damage are read once at Start, so later changes on the enemy manager
            // do not reach live enemies.
            currAttackSpeed = wwEnemyManagerRef.CurrAttackSpeed;
            currDamage = wwEnemyManagerRef.CurrDamage;
        }

        private void OnTriggerEnter(Collider col)
        {
            //If you are a parademon:
            if (!playerHealth.dead && enemyMove.enemyType == EnemyType.Melee && col.gameObject == playerEnemyAttackCollider && enemyMove.CurrentTarget == EnemyTarget.Player && !enemyHealth.Dying)
            {
                inRange = true;
                // canAttack is reset on entry so an enemy that left mid-cooldown can attack again.
                canAttack = true;
                attack();
            }
        }

        private void OnTriggerExit(Collider col)
        {
            if (!playerHealth.dead && enemyMove.enemyType == EnemyType.Melee && col.gameObject == playerEnemyAttackCollider && enemyMove.CurrentTarget == EnemyTarget.Player)
            {
                inRange = false;
                // The attack animation speed is restored so the hover plays at normal rate.
                anim.speed = 1.0f;

                //Go back to hover loop
                if (!enemyMove.KnockedOver && !enemyHealth.Dying)
                {
                    cancelAttack();
                    anim.Play("JumpHover");
                    enemyAudioControl.PlayAudioTakeFlight();
                    enemyAudioControl.PlayAudioHoverLoop();
                }
                
            }
        }

        /// <summary>
        /// Can only attack if alive, a parademon, targeting the player and
        /// not on attack cooldown.
        /// </summary>
        private void attack()
        {
            //If you are a parademon:
            if (enemyMove.enemyType == EnemyType.Melee && enemyMove.CurrentTarget == EnemyTarget.Player && playerHealth.currentHealth > 0 && canAttack)
            {
                doAttack();
            }
        }

        /// <summary>
        /// Perform the first action for an attack: play the landing animation and
        /// wait 1.5 seconds in a coroutine.  Afterwards, finishes the attack animation
        /// and begins a cooldown before the next attack can be performed.
        /// </summary>
        private void doAttack()
        {
            anim.Play("Landing");
            enemyAudioControl.StopAudioHoverLoop();
            // An earlier attack's landing or cooldown wait is stopped, and the flag cleared, so
            // only this new attack goes on.
            if (attackCoroutine != null)
            {
                StopCoroutine(attackCoroutine);
            }
            attackCancelled = false;
            attackCoroutine = loopAttack(1.5f);
            StartCoroutine(attackCoroutine);
        }

        public void cancelAttack()
        {
            // The running coroutines are not stopped; they see this flag after their wait and end
            // without acting.
            attackCancelled = true;
            anim.speed = 1.0f;
            canAttack = false;
            canDamage = false;
        }

        /// <summary>
        /// Waits for the enemy to finish it's landing animation.
        /// As long as it hasn't been cancelled from the attack will come out and
        /// we then begin a cooldown based on how fast the enemy attack animation speed is
        /// being played.  Once cooldown is finished we can begin the attack again.
        /// </summary>
        /// <param name="waitTime"></param>
        /// <returns></returns>
        private System.Collections.IEnumerator loopAttack(float waitTime)
        {
            // The wait is 1.5 seconds for the landing on first contact and zero on repeat loops.
            yield return timeline.WaitForSeconds(waitTime);

            if (!attackCancelled)
            {
                anim.speed = currAttackSpeed;
                anim.Play("Attack");
                canAttack = false;
                // canDamage stays true through the 2 second cooldown, the window in which this
                // enemy can hurt the player.
                canDamage = true;
                attackCoroutine = attackCooldown();
                StartCoroutine(attackCoroutine);
            }
        }

        private System.Collections.IEnumerator attackCooldown()
        {
            yield return timeline.WaitForSeconds(2.0f);
            if (!attackCancelled && enemyMove.enemyType == EnemyType.Melee)
            {
                canDamage = false;
                canAttack = true;

                //If we stayed in range the whole time, continue going in the loop
                if (inRange)
                {
                    attackCoroutine = loopAttack(0);
                    StartCoroutine(attackCoroutine);
                }
            }
        }
    }
}
