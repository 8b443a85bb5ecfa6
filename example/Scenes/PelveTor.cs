using System.Collections.Generic;
using Chronos;
using Common.Scripts.Audio;
using DarkTonic.MasterAudio;
using Example.Host;
using LannoLor.Application.Pools;
using PelveTor;
using PelveTor.Game;
using PelveTor.GAme;
using PelveTor.WW;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example.Scenes {

    /// <summary>
    /// Scene 5, PelveTor: a walled arena with two spawners, the pooled enemies, the crystal, the finale's ring spawner
    /// and blast, and the player's own rig (its camera is the main camera while the scene lasts): the dash on the rig,
    /// health and attack on the camera, and the weapons, blockers and body that follow the head.
    /// The floor's top is at y = -1.6, where the rig stands; the eye is 1.6 above it.
    /// </summary>
    public static class PelveTor {

        private const float Floor = -1.6f;
        private const float AttackClip = 600f;

        static PelveTor () {
            // The attack clip: an enemy's weapon thrusts out to the player and back in its first second; the player's
            // sword sweeps in front once a second for as long as the attack goes on (the controller loops the state).
            // Idle puts the sword back. No script takes these clips' end events.
            Clips.Add( "Attack", null, AttackClip, "AttackEnded", null, Attack );
            Clips.Add( "Idle", null, 0f, "IdleStarted", null, ( go, t ) => Attack( go, 1f ) );
        }

        public static void Build ( Scene scene ) {
            // The rig's camera is the main camera here; the kept one gets its tag back when the scene ends.
            var keptCamera = Camera.main.gameObject;
            keptCamera.tag = "Untagged";
            var kept = scene.Add<KeptCamera>( scene.Object( "KeptCamera" ), "kept", keptCamera );
            LayerMask.SetLayerName( 12, "PlayerWall" );

            var manager = scene.Add<PelveTorManager>( scene.Object( "PelveTorManager" ) );
            App.GameMenus( scene );

            var loseText = scene.Add<TextMesh>( Tagged( scene.Object( "LoseText", null, new Vector3( 0f, 1f, 4f ) ), "LoseText" ) );

            // Roots wake in this order: the managers, then the rig, then the weapons that look them up as they wake.
            GameObject[] arena;
            var world = World( scene, manager, out arena );
            var rig = Rig( scene );
            var weapons = Weapons( scene );
            Scene.Set( kept, "eye", rig.transform.Find( "WWCamera" ) );
            rig.transform.Find( "WWCamera" ).rotation = keptCamera.transform.rotation;
            var goddess = Player( scene, manager, rig, weapons, world, loseText );
            Finale( scene, manager, weapons, goddess );

            // The scene's end of game: the weapons go, the arena empties (spawning first, then the spawners and the
            // enemies), and the player stands back at the start, before the score screen.
            Scene.On( manager, "gameQuit", () => weapons.SetActive( false ) );
            foreach ( var go in arena ) Scene.On( manager, "gameQuit", () => go.SetActive( false ) );
            Scene.On( manager, "gameQuit", () => rig.transform.position = new Vector3( 0f, Floor, 0f ) );
        }

        /// <summary>The player's rig: the dash moves it; the camera holds health, attack and the attack range.</summary>
        private static GameObject Rig ( Scene scene ) {
            var rig = scene.Object( "WWPlayer", null, new Vector3( 0f, Floor, 0f ) );
            rig.tag = "Player";
            scene.Add<Timeline>( rig, "globalClockKey", "Level" );
            scene.Add<MasterAudioEvent>( rig, "position", rig );
            var body = scene.Add<CapsuleCollider>( rig );
            body.isTrigger = true;
            body.center = new Vector3( 0f, 1f, 0f );
            body.radius = 0.3f;

            var eye = scene.Object( "WWCamera", rig.transform, new Vector3( 0f, 1.6f, 0f ) );
            eye.tag = "MainCamera";
            scene.Add<Camera>( eye );
            scene.Add<PhysicsRaycaster>( eye );
            scene.Add<MasterAudioEvent>( eye, "position", eye );
            var range = scene.Add<SphereCollider>( eye );
            range.isTrigger = true;
            range.radius = 3.2f;
            scene.Add<TextMesh>( scene.Object( "HealthDisplay", eye.transform, new Vector3( -0.5f, -0.4f, 1f ) ) );
            return rig;
        }

        /// <summary>
        /// What follows the head: the idle sword, the sword and shield of the dashes, the shield arm, the blockers, the
        /// player's body and the range in which enemies attack; all on Ignore Raycast, out of the gaze and the dash.
        /// </summary>
        private static GameObject Weapons ( Scene scene ) {
            var weapons = scene.Object( "Weapons" );
            scene.Add<Timeline>( weapons, "globalClockKey", "Level" );
            scene.Add<WeaponMovement>( weapons );

            var idle = scene.Object( "IdleAttack", weapons.transform );
            scene.Add<Animator>( idle );
            var sword = scene.Object( "Sword", idle.transform );
            var blade = scene.Add<CapsuleCollider>( sword );
            blade.isTrigger = true;
            blade.direction = 2;
            blade.radius = 0.4f;
            blade.height = 1.6f;
            scene.Add<Sword>( sword );
            Attack( idle, 1f );

            var swordDash = scene.Object( "SwordDash", weapons.transform );
            scene.Add<Animator>( swordDash );
            var dashSword = scene.Object( "DashSword", swordDash.transform, new Vector3( 0f, -0.6f, 1f ) );
            Box( scene, dashSword, new Vector3( 1.4f, 1.6f, 1.4f ), true );
            scene.Add<Sword>( dashSword );

            var shieldDash = scene.Object( "ShieldDash", weapons.transform );
            scene.Add<Animator>( shieldDash );
            var dashShield = scene.Object( "DashShield", shieldDash.transform, new Vector3( 0f, -0.6f, 1f ) );
            Box( scene, dashShield, new Vector3( 1.4f, 1.6f, 1.4f ), true );
            scene.Add<ShieldDash>( dashShield, "upwardsForceAmount", 0.2f );

            scene.Add<Animator>( scene.Object( "ShieldArm", weapons.transform ) );
            Box( scene, Tagged( scene.Object( "ShieldBlocker", weapons.transform, new Vector3( 0f, -0.4f, 0.75f ), false ), "ShieldBlocker" ), new Vector3( 1.4f, 1.8f, 0.3f ), true );
            Box( scene, Tagged( scene.Object( "BracerBlocker", weapons.transform, new Vector3( 0f, -0.4f, 0.75f ) ), "BracerBlocker" ), new Vector3( 1.4f, 1.8f, 0.3f ), true );
            Box( scene, Tagged( scene.Object( "BracerSwordBlocker", weapons.transform, new Vector3( 0.4f, -0.4f, 0.7f ), false ), "BracerSwordBlocker" ), new Vector3( 0.4f, 1.2f, 0.3f ), true );
            Box( scene, Tagged( scene.Object( "PlayerBody", weapons.transform, new Vector3( 0f, -0.6f, 0f ) ), "PlayerBody" ), new Vector3( 0.8f, 2f, 0.8f ), true );
            var attackRange = scene.Add<SphereCollider>( Tagged( scene.Object( "PlayerEnemyAttackCollider", weapons.transform ), "PlayerEnemyAttackCollider" ) );
            attackRange.isTrigger = true;
            attackRange.radius = 3f;

            var vignette = scene.Object( "Vignette", weapons.transform );
            scene.Add<CameraVignette>( vignette,
                "vignetteOverlay", vignette,
                "vignetteCooldown", 0.5f,
                "meshRend", Renderer<SkinnedMeshRenderer>( scene, vignette ) );
            Layer( weapons.transform, 2 );
            return weapons;
        }

        /// <summary>
        /// The arena, the sound groups the game's events play, the spawners, the enemies' pool, the crystal and the game's
        /// managers; <paramref name="arena"/> gets what the end of the game takes away.
        /// </summary>
        private static GameObject World ( Scene scene, PelveTorManager manager, out GameObject[] arena ) {
            var floor = scene.Object( "Floor", null, new Vector3( 0f, Floor - 0.5f, 17.5f ) );
            Box( scene, floor, new Vector3( 60f, 1f, 140f ), false );
            Wall( scene, "WallLeft", new Vector3( -30.5f, 1.4f, 17.5f ), new Vector3( 1f, 6f, 140f ) );
            Wall( scene, "WallRight", new Vector3( 30.5f, 1.4f, 17.5f ), new Vector3( 1f, 6f, 140f ) );
            Wall( scene, "WallBack", new Vector3( 0f, 1.4f, -50.5f ), new Vector3( 62f, 6f, 1f ) );
            Wall( scene, "WallFront", new Vector3( 0f, 1.4f, 85.5f ), new Vector3( 62f, 6f, 1f ) );
            var playerWall = scene.Object( "PlayerWall", null, new Vector3( 0f, 1.4f, 84.5f ) );
            Box( scene, playerWall, new Vector3( 60f, 6f, 1f ), false );
            scene.Add<PlayerWall>( playerWall );
            var bounds = scene.Object( "BoundsDestroyer", null, new Vector3( 0f, -30f, 0f ) );
            Box( scene, bounds, new Vector3( 400f, 2f, 400f ), true );
            scene.Add<BoundsDestroyer>( bounds );

            var sounds = scene.Object( "PelveTorSounds" );
            foreach ( var name in new[] { "WW_Ambience", "WW_Dash", "WW_Sword_Attack", "WW_Stop_Audio", "WW_Bracelet_Boosh", "WW_Sword_Hit", "WW_Shield_Hit",
                "WW_Parademon_Spawn", "WW_Parademon_Hover_Loop", "WW_Parademon_Death", "WW_Parademon_Derez", "Parademon_Punch", "Parademon_Take_Damage",
                "Parademon_Knocked_Down", "Parademon_Take_Flight" } ) {
                // The hover loop's group is named as the enemies' stop names it.
                var group = name == "WW_Parademon_Hover_Loop" ? name + "_01" : name;
                MasterAudio.WireCustomEvent( name, scene.Add<AudioSource>( scene.Object( group, sounds.transform ) ) );
            }

            var ww = scene.Object( "WWManager" );
            scene.Add<Timeline>( ww, "globalClockKey", "Level" );
            scene.Add<MasterAudioEvent>( ww, "position", ww );
            scene.Add<WWManager>( ww );
            scene.Add<WWEnemyManager>( ww, "wwManagerRef", manager );
            scene.Add<ScoreManager>( ww );

            var fxPool = scene.Object( "PunchFXPool" );
            var fx = scene.Object( "PunchFX", null, default( Vector3 ), false );
            scene.Add<ParticleSystem>( fx );
            scene.Add<Pool>( fxPool, "prefab", fx );
            var enemyPool = scene.Object( "EnemyPool" );
            scene.Add<Pool>( enemyPool, "prefab", Enemy( scene ) );

            var spawning = scene.Object( "SpawnManager" );
            scene.Add<Timeline>( spawning, "globalClockKey", "Level" );
            scene.Add<SpawnManager>( spawning,
                "enemyPool", enemyPool.GetComponent<Pool>(),
                "pelveTorPunchFXPool", fxPool.GetComponent<Pool>(),
                "printWaveInfo", true,
                "spawnInterval", 6f,
                "timeUntilNextWave", 3f );
            arena = new[] {
                spawning,
                Spawner( scene, "SpawnerLeft", new Vector3( -10f, Floor, 22f ) ),
                Spawner( scene, "SpawnerRight", new Vector3( 10f, Floor, 22f ) ),
                enemyPool };

            var crystal = scene.Object( "Crystal", null, new Vector3( 0f, Floor, 6f ) );
            crystal.tag = "Crystal";
            scene.Add<Timeline>( crystal, "globalClockKey", "Level" );
            Renderer<MeshRenderer>( scene, crystal );
            scene.Add<SphereCollider>( crystal ).isTrigger = true;
            scene.Object( "ShootingTarget", crystal.transform, new Vector3( 0f, 1.5f, 0f ) );
            scene.Add<CrystalHealth>( crystal,
                "healthDisplay", scene.Add<TextMesh>( scene.Object( "CrystalHealthText", crystal.transform, new Vector3( 0f, 3f, 0f ) ) ),
                "damagedM", new Material( (Shader)null ),
                "blackM", new Material( (Shader)null ) );
            Layer( crystal.transform, 2 );
            return ww;
        }

        /// <summary>
        /// The rig's dash and health, the camera's attack, the goddess, the input and block, the HUD and the pause
        /// handler; returns the goddess's object.
        /// </summary>
        private static GameObject Player ( Scene scene, PelveTorManager manager, GameObject rig, GameObject weapons, GameObject ww, TextMesh loseText ) {
            var speedlines = scene.Object( "Speedlines", rig.transform, new Vector3( 0f, 1.6f, 1f ) );
            scene.Add<ParticleSystem>( speedlines );
            // The dash's rays see the Default layer, where the walls and the floor are.
            var dash = scene.Add<Dash>( rig, "speedlines", speedlines, "dashLayerMask", (LayerMask)1 );
            Scene.Set( weapons.transform.Find( "Vignette" ).GetComponent<CameraVignette>(), "ThisDash", dash );

            var eye = rig.transform.Find( "WWCamera" ).gameObject;
            var damage = scene.Object( "DamageImage", eye.transform, new Vector3( 0f, 0f, 0.5f ) );
            var health = scene.Add<PlayerHealth>( eye,
                "startingHealth", 1000,
                "loseText", loseText,
                "damageImage", scene.Add<Image>( damage ),
                "wwManager", manager );

            var goddess = scene.Object( "DemiGoddess" );
            scene.Add<Timeline>( goddess, "globalClockKey", "Level" );
            scene.Add<MasterAudioEvent>( goddess, "position", goddess );
            var demiGoddess = scene.Add<DemiGoddess>( goddess );

            var idle = weapons.transform.Find( "IdleAttack" );
            scene.Add<PlayerAttack>( eye,
                "masterAudioEvent", eye.GetComponent<MasterAudioEvent>(),
                "demiGoddessRef", demiGoddess,
                "playerHealth", health,
                "IdleAttackGO", idle.gameObject,
                "SwordDashGO", weapons.transform.Find( "SwordDash" ).gameObject,
                "ShieldDashGO", weapons.transform.Find( "ShieldDash" ).gameObject,
                "swordCollider", idle.Find( "Sword" ).GetComponent<CapsuleCollider>() );

            var input = scene.Object( "PlayerInputs" );
            scene.Add<Timeline>( input, "globalClockKey", "Level" );
            scene.Add<PlayerInputs>( input );
            scene.Add<Block>( input,
                "swordAnim", idle.GetComponent<Animator>(),
                "shieldAnim", weapons.transform.Find( "ShieldArm" ).GetComponent<Animator>(),
                "shieldBlocker", weapons.transform.Find( "ShieldBlocker" ).gameObject,
                "bracerSwordBlocker", weapons.transform.Find( "BracerSwordBlocker" ).gameObject );

            var gui = scene.Object( "PlayerGUI", null, new Vector3( 0f, 1.5f, 6f ) );
            scene.Add<CameraFollow>( gui );
            scene.Add<CameraFoVFix>( gui );
            scene.Add<PlayerGUI>( gui,
                "waveText", Text( scene, "WaveText", gui, 0.6f ),
                "scoreText", Text( scene, "ScoreText", gui, 0.3f ),
                "highScoreText", Text( scene, "HighScoreText", gui, 0f ),
                "goddessMeterText", Text( scene, "GoddessMeterText", gui, -0.3f ) );

            // The pause handler waits on a clock the pause does not stop.
            var pause = scene.Object( "PauseHandler", ww.transform );
            scene.Add<Timeline>( pause, "globalClockKey", "Root" );
            scene.Add<WWPauseHandler>( pause,
                "wwManagerRef", manager,
                "collidersToControl", new List<Collider> { weapons.transform.Find( "PlayerBody" ).GetComponent<Collider>() } );
            return goddess;
        }

        /// <summary>The final ring's spawner and the blast that ends the game.</summary>
        private static void Finale ( Scene scene, PelveTorManager manager, GameObject weapons, GameObject goddess ) {
            var ring = scene.Object( "SuperSpawner", null, new Vector3( 0f, Floor, 0f ) );
            scene.Add<Timeline>( ring, "globalClockKey", "Level" );
            scene.Add<MeshRenderer>( ring );
            scene.Add<SuperSpawner>( ring, "numEnemies", 10 );

            var blast = scene.Object( "Boosh", goddess.transform, default( Vector3 ), false );
            scene.Add<Animator>( scene.Object( "BooshArm", blast.transform ) );
            var sphere = scene.Object( "BooshSphere", goddess.transform, default( Vector3 ), false );
            var guide = scene.Object( "BooshGuide", goddess.transform );
            scene.Add<MeshRenderer>( guide );
            scene.Add<Boosh>( goddess,
                "gameManager", manager,
                "BooshGO", blast,
                "booshAnim", scene.Add<Animation>( sphere ),
                "wwManager", manager,
                "booshGuide", guide.transform,
                "ColsToDisable", new List<Collider> {
                    weapons.transform.Find( "IdleAttack/Sword" ).GetComponent<Collider>(),
                    weapons.transform.Find( "SwordDash/DashSword" ).GetComponent<Collider>() } );
        }

        /// <summary>
        /// The enemy prefab (kept asleep; the pool copies it): a flying melee enemy on the enemies' layer 8, which the gaze
        /// sees and the dash's ray does not. Its gaze collider is wider than its body, so the gaze lands on it first.
        /// </summary>
        private static GameObject Enemy ( Scene scene ) {
            var enemy = scene.Object( "Parademon", null, default( Vector3 ), false );
            enemy.tag = "Enemy";
            scene.Add<Timeline>( enemy, "globalClockKey", "Level" );
            var rb = scene.Add<Rigidbody>( enemy );
            rb.mass = 5f;
            rb.drag = 4f;
            var body = scene.Add<CapsuleCollider>( enemy );
            body.center = new Vector3( 0f, 1f, 0f );
            body.radius = 0.5f;
            body.height = 2f;
            scene.Add<NavMeshAgent>( enemy );
            scene.Add<NavMeshFloor>( enemy );
            scene.Add<Animator>( enemy );
            var audio = scene.Add<MasterAudioEvent>( enemy, "position", enemy );
            scene.Add<EnemyAudioControl>( enemy );
            var member = scene.Add<PoolMember>( enemy );

            var gaze = scene.Object( "Gaze", enemy.transform, new Vector3( 0f, 1.1f, 0f ) );
            var gazeCollider = scene.Add<CapsuleCollider>( gaze );
            gazeCollider.isTrigger = true;
            gazeCollider.radius = 0.8f;
            gazeCollider.height = 2.6f;
            // A kinematic body of its own keeps the gaze collider's overlaps (and their ends, when it is turned off near
            // the player) to itself; the enemy's attack hears only its body.
            scene.Add<Rigidbody>( gaze ).isKinematic = true;
            var gazeHandler = scene.Add<EnemyGazeHandler>( gaze );
            scene.Add<EnemyGazeDestroyer>( gaze );

            var skin = scene.Object( "Body", enemy.transform );
            Renderer<SkinnedMeshRenderer>( scene, skin );
            scene.Add<SpawnEnemy>( skin );
            var dissolve = scene.Add<DissolveEnemy>( skin, "dissolveMat", new Material( (Shader)null ) );
            dissolve.enabled = false;
            scene.Add<TextMesh>( scene.Object( "HealthDisplay", enemy.transform, new Vector3( 0f, 2.4f, 0f ) ) );
            var hitFx = scene.Object( "HitFX", enemy.transform, new Vector3( 0f, 1.2f, 0.5f ) );

            var move = scene.Add<EnemyMove>( enemy,
                "enemyGazeHandler", gazeHandler,
                "spawnFX", scene.Object( "SpawnFX", enemy.transform ),
                "waitToMove", 1f,
                "parademonMat", new Material( (Shader)null ),
                "poolMember", member );
            scene.Add<EnemyHealth>( enemy,
                "deathFXScript", dissolve,
                "deathFXMesh", scene.Object( "DeathFXMesh", enemy.transform ),
                "deathFXParticles", scene.Object( "DeathFXParticles", enemy.transform ),
                "poolMember", member,
                "hitFxPos", hitFx.transform );
            var attack = scene.Add<EnemyAttack>( enemy );
            Scene.Set( gazeHandler, "enemyMove", move );

            var weapon = scene.Object( "Weapon", enemy.transform );
            Box( scene, weapon, new Vector3( 0.3f, 0.3f, 0.3f ), true );
            scene.Add<Rigidbody>( weapon ).isKinematic = true;
            scene.Add<EnemyWeapon>( weapon,
                "masterAudioEvent", audio,
                "fxSpawnPoint", weapon.transform,
                "enemyMove", move,
                "enemyAttack", attack );
            Attack( enemy, 1f );
            Layer( enemy.transform, 8 );
            return enemy;
        }

        /// <summary>A spawn point with its six spawn positions, its editor visuals and its timeline.</summary>
        private static GameObject Spawner ( Scene scene, string name, Vector3 position ) {
            var go = scene.Object( name, null, position );
            scene.Add<Timeline>( go, "globalClockKey", "Level" );
            scene.Add<MeshRenderer>( go );
            scene.Add<LineRenderer>( go );
            for ( var i = 0; i < 6; i++ ) {
                var angle = i * 60f * Mathf.Deg2Rad;
                scene.Object( "Position" + i, go.transform, new Vector3( Mathf.Sin( angle ) * 1.5f, 0f, Mathf.Cos( angle ) * 1.5f ) );
            }
            scene.Object( "VisualAids", go.transform );
            scene.Add<Spawner>( go );
            return go;
        }

        /// <summary>
        /// The attack clip at clip time t (0 to 1 of <see cref="AttackClip"/>); 1 puts the weapon back at rest.
        /// </summary>
        private static void Attack ( GameObject go, float t ) {
            var seconds = t >= 1f ? -1f : t * AttackClip;
            var weapon = go.transform.Find( "Weapon" );
            if ( weapon != null && go.GetComponent<EnemyAttack>() != null ) {
                var reach = seconds >= 0f && seconds < 1f ? Mathf.Sin( Mathf.PI * seconds ) : 0f;
                weapon.localPosition = new Vector3( 0f, 1.2f, 0.6f + 1.9f * reach );
                return;
            }
            var sword = go.transform.Find( "Sword" );
            if ( sword == null || go.GetComponentInParent<WeaponMovement>() == null ) return;
            var phase = seconds - Mathf.Floor( seconds );
            if ( seconds >= 0f && phase < 0.5f && PlayerAttack.Instance != null && PlayerAttack.Instance.IsAttacking ) {
                var turn = Quaternion.Euler( 0f, -60f + 240f * phase, 0f );
                sword.localRotation = turn;
                sword.localPosition = turn * new Vector3( 0f, -0.4f, 2.4f );
            } else {
                sword.localRotation = Quaternion.identity;
                sword.localPosition = new Vector3( 0.4f, -0.4f, 0.6f );
            }
        }

        private static T Renderer<T> ( Scene scene, GameObject go ) where T : Renderer {
            var renderer = scene.Add<T>( go );
            renderer.sharedMaterial = new Material( (Shader)null );
            return renderer;
        }

        private static void Wall ( Scene scene, string name, Vector3 position, Vector3 size ) {
            Box( scene, Tagged( scene.Object( name, null, position ), "Wall" ), size, false );
        }

        private static BoxCollider Box ( Scene scene, GameObject go, Vector3 size, bool trigger ) {
            var box = scene.Add<BoxCollider>( go );
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        private static TextMesh Text ( Scene scene, string name, GameObject parent, float y ) {
            return scene.Add<TextMesh>( scene.Object( name, parent.transform, new Vector3( 0f, y, 0f ) ) );
        }

        private static GameObject Tagged ( GameObject go, string tag ) {
            go.tag = tag;
            return go;
        }

        private static void Layer ( Transform t, int layer ) {
            t.gameObject.layer = layer;
            foreach ( Transform child in t ) Layer( child, layer );
        }

        /// <summary>
        /// Stands in for the arena's baked NavMesh, which the engine's agent keeps its object on: while the enemy's agent
        /// is on, the enemy stands on the floor (off, it is the physics' to move).
        /// </summary>
        private sealed class NavMeshFloor : MonoBehaviour {
            private NavMeshAgent agent;

            private void Awake () {
                agent = GetComponent<NavMeshAgent>();
            }

            private void LateUpdate () {
                var position = transform.position;
                if ( agent.enabled && position.y != Floor ) transform.position = new Vector3( position.x, Floor, position.z );
            }
        }

        /// <summary>
        /// Keeps the kept camera turned as the rig's camera (one head wears both), and gives it its MainCamera tag back
        /// when the scene ends.
        /// </summary>
        private sealed class KeptCamera : MonoBehaviour {
            [SerializeField] private GameObject kept = null;
            [SerializeField] private Transform eye = null;

            private void LateUpdate () {
                kept.transform.rotation = eye.rotation;
            }

            private void OnDestroy () {
                if ( kept != null ) kept.tag = "MainCamera";
            }
        }
    }
}
