/*
 * Singleton that holds enemy tuning and shared live state. Start copies the base stats into the
 * current values, scales the player stop and resume distances, keeps each resume distance above
 * its stop distance, finds the Player-tagged object and polls its position every 0.1 s. When the
 * player has moved at least one unit since the last broadcast, the static playerMoved event fires.
 * Enemies read their current stats through the properties, which updateDifficulty rescales. The
 * manager also mirrors the enemies near the crystal from CrystalHealth's event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelveTor.WW {
    public class WWEnemyManager : Common.Singleton<WWEnemyManager> {
        public PelveTorManager wwManagerRef;

        [Tooltip("Check this box to print the fall height of enemies. Useful for dialing in fall damage.")]

        public bool printFallHeight;

        /// <summary>
        /// Found by tag in Start. If no object carries the Player tag, reading .transform throws
        /// there.
        /// </summary>
        Transform player;

        /// <summary>
        /// Position at the last broadcast, not at the last poll. It starts at the origin, so the
        /// first poll fires when the player is a unit or more from the origin.
        /// </summary>
        Vector3 lastPlayerPos;
        /// <summary>
        /// Distance from lastPlayerPos measured at the latest poll, exposed through
        /// PlayerMoveDifference.
        /// </summary>
        float playerMoveDifference;

        /// <summary>
        /// Holds the count and list from CrystalHealth's latest update. The list reference is taken
        /// as is, not rebuilt.
        /// </summary>
        public NearbyCrystalEnemy nearbyEnemies;

        /// <summary>
        /// Start multiplies this and the next value by 2.5, so the defaults 1 and 1.5 become 2.5
        /// and 3.75 in play.
        /// </summary>
        [Tooltip("The enemy will stop moving towards the player when it is this far from the player.")]
        public float enemyStoppingDistance = 1f;
        [Tooltip("The enemy will start moving again towards the player when its this far from the player.")]
        public float enemyMovingDistance = 1.5f;

        [Tooltip("The enemy will stop moving towards the crystal when its this far from the crystal.")]
        public float crystalStoppingDistance = 1.25f;
        [Tooltip("The enemy will start moving again towards the crystal when its this far from the crystal.")]
        public float crystalMovingDistance = 1.75f;
        [Tooltip("The enemy will start moving towards the player if they are within this distance")]
        public float meleePlayerTargetDistance = 7f;

        [Tooltip("Base Enemy Health")]
        public int baseHealth = 50;
        [Tooltip("Base Enemy Movement Speed")]
        public float baseMoveSpeed = 2f;

        [Tooltip("Base Enemy Attack Damage (Melee)")]
        public int baseDamage = 5;
        [Tooltip("Base Enemy Attack Speed (Melee)")]
        public float baseAttackSpeed = 1f;

        [Tooltip("Base Projectile Speed")]
        public float baseProjectileSpeed = .2f;
        [Tooltip("Base Projectile Damage")]
        public int baseProjectileDamage = 10;
        [Tooltip("Base Projectile Fire Rate")]
        public float baseProjectileFireRate = 3f;

        [Tooltip("The maximum number of melee enemies allowed around the Crystal.")]
        public int maxCrystalEnemies = 5;
        [Tooltip("This only applies to shooters. Chance for the shooter to target the player on spawn.")]
        public int targetPlayerChance = 70;
        [Tooltip("When the player is near the crystal, this is the chance that the enemy (if it's a shooter) will change and target the player instead.")]
        public int switchToPlayerChance = 30;

        [Tooltip("When an enemy has been knocked over, stand back up after the enemy has slowed to this speed.")]
        public float enemyStandUpSpeed = 0.03f;
        [Tooltip("When an enemy is knocked airborne, a random offset up to this number can be added to their anim time so that multiple enemies don't move uniformly. Should be kept below 1.")]
        public float enemyFlybackAnimOffset = 0.75f;
        [Tooltip("Amount of damage taken when an enemy has fallen past the fall height threshold.")]
        public int fallDamage = 35;
        [Tooltip("If an enemy falls this far, they will take fall damage.")]
        public float fallHeightThreshold = 12f;

        /// <summary>
        /// These start at the base defaults, are overwritten from the base fields in Start, and are
        /// then rescaled by updateDifficulty.
        /// </summary>
        int maxHealth = 50;
        int currDamage = 5;
        float currAttackSpeed = 1f;
        float currProjectileSpeed = 0.2f;
        int currProjectileDamage = 10;
        float currProjectileFireRate = 3f;

        public float PlayerMoveDifference { get { return playerMoveDifference; } }
        public int CurrMaxHealth { get { return maxHealth; } }
        /// <summary>
        /// Move speed returns the base value directly; updateDifficulty does not scale it, nor
        /// projectile speed or fire rate.
        /// </summary>
        public float CurrMoveSpeed { get { return baseMoveSpeed; } }
        public int CurrDamage { get { return currDamage; } }
        public float CurrAttackSpeed { get { return currAttackSpeed; } }
        public float CurrProjectileSpeed { get { return currProjectileSpeed; } }
        public int CurrProjectileDamage { get { return currProjectileDamage; } }
        public float CurrProjectileFireRate { get { return currProjectileFireRate; } }
        public float EnemyStandUpSpeed { get { return enemyStandUpSpeed; } }
        public float EnemyFlybackAnimOffset { get { return enemyFlybackAnimOffset; } }

        public delegate void WWEnemyEvent();
        /// <summary>
        /// Static event, so every subscriber shares one invocation list. checkPlayerMove raises it
        /// with a plain Invoke.
        /// </summary>
        public static event WWEnemyEvent playerMoved;

        private void OnEnable()
        {
            // OnEnable runs before Start begins polling, so the first Invoke already has a
            // handler.
            playerMoved += emptySubscribe;
        }

        void Start() {
            // The scaling happens before the gap check below, so that check compares the scaled
            // values.
            enemyStoppingDistance *= 2.5f;
            enemyMovingDistance *= 2.5f;

            maxHealth = baseHealth;
            currDamage = baseDamage;
            currAttackSpeed = baseAttackSpeed;
            currProjectileSpeed = baseProjectileSpeed;
            currProjectileDamage = baseProjectileDamage;
            currProjectileFireRate = baseProjectileFireRate;

            player = GameObject.FindGameObjectWithTag("Player").transform;

            // Polls by method name ten times a second, starting immediately.
            InvokeRepeating("checkPlayerMove", 0f, 0.1f);

            // If the stop distance is not below the resume distance, resume becomes stop plus 0.5.
            // For example, stop 5 and resume 4 gives resume 5.5.
            if (enemyStoppingDistance >= enemyMovingDistance)
            {
                enemyMovingDistance = enemyStoppingDistance + .5f;
            }

            if (crystalStoppingDistance >= crystalMovingDistance)
            {
                crystalMovingDistance = crystalStoppingDistance + .5f;
            }

            // Subscribed here and removed in OnDestroy.
            CrystalHealth.enemiesNearCrystalUpdated += enemiesNearCrystalUpdated;

            // Starts with an empty list until CrystalHealth first reports.
            nearbyEnemies.enemies = new List<Transform>();

        }

        private void OnDestroy()
        {
            CrystalHealth.enemiesNearCrystalUpdated -= enemiesNearCrystalUpdated;
        }

        void emptySubscribe()
        {
            //So that the event can never have no subscribers
        }

        /// <summary>
        /// Scales from the base values rather than the current ones, so repeated calls do not
        /// compound. With a multiplier of 1.5, damage is round(7.5) = 8, projectile damage 15,
        /// health 75 and attack speed 1.5.
        /// </summary>
        public void updateDifficulty(float multiplier)
        {
            currDamage = Mathf.RoundToInt(baseDamage * multiplier);
            currAttackSpeed = baseAttackSpeed * multiplier;
            currProjectileDamage = Mathf.RoundToInt(baseProjectileDamage * multiplier);
            maxHealth = Mathf.RoundToInt(baseHealth * multiplier);
        }

        private void enemiesNearCrystalUpdated(NearbyCrystalEnemy sn)
        {
            nearbyEnemies.amount = sn.amount;
            nearbyEnemies.enemies = sn.enemies;
        }

        /// <summary>
        /// Only a move of one unit or more updates lastPlayerPos and raises playerMoved, so smaller
        /// moves accumulate. At 0.4 units per poll, the event fires on the third poll, at 1.2.
        /// </summary>
        void checkPlayerMove()
        {
            playerMoveDifference = Vector3.Magnitude(lastPlayerPos - player.position);

            if (playerMoveDifference >= 1f)
            {
                lastPlayerPos = player.position;
                playerMoved.Invoke();
            }
        }
    }
}
