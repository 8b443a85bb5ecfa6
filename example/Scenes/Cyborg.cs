using System.Collections.Generic;
using Chronos;
using Cyborg;
using Cyborg.UI;
using Example.Host;
using Greyman;
using LannoLor.Application.Input.ReticleSystem;
using LannoLor.Application.Pools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example.Scenes {

    /// <summary>
    /// Scene 1, the Cyborg game: the player's own camera with its weapon, body and HUD, the gameplay manager with its
    /// pools, the drone swarms and the level sequence. Intro → wave 1 (a swarm of three) → wave 2 (drones keep
    /// coming while the wall cannon stands and fires) → outro → win; the player loses when the shots take all health.
    /// </summary>
    public static class Cyborg {

        /// <summary>The layer of the walls the drones steer around.</summary>
        private const int ObstacleLayer = 8;

        /// <summary>Shots fly on the built-in layer the gaze and the laser pass through.</summary>
        private const int IgnoreRaycastLayer = 2;

        static Cyborg () {
            // The level's intro clip, the drone mesh's attack clip (it turns on the player, fires, and flies on at its
            // end; a drone firing on its own never stopped flying) and the outro drones' flights.
            Clips.Add( "cyborgIntro", null, 1f, "animEventDo1" );
            Clips.Add( "engage", null, 1.3f, "ReenableFlying" );
            Clips.Add( "outroLeft", null, 1.5f, "SelfDeSpawn" );
            Clips.Add( "outroRight", null, 1.5f, "SelfDeSpawn" );
        }

        public static void Build ( Scene scene ) {
            var gameManager = scene.Add<CyborgGameManager>( scene.Object( "CyborgGameManager" ) );

            var timeline = scene.Object( "LevelTimeline" );
            scene.Add<Timeline>( timeline, "globalClockKey", "Level" );

            var go = scene.Object( "CyborgGameplayManager" );
            var level = scene.Object( "Level", go.transform );

            // The scene's own player: a camera that holds CyborgPlayer and is the root of the body the drones' ray hits,
            // since they find the player by the MainCamera tag and know it by the root of what they hit. It starts as the
            // head is; the kept camera gives up its tag for the scene and is turned with it.
            var kept = Camera.main.gameObject;
            var eye = scene.Object( "CyborgPlayer", null, kept.transform.position );
            eye.transform.rotation = kept.transform.rotation;
            eye.tag = "MainCamera";
            scene.Add<Camera>( eye );
            scene.Add<PhysicsRaycaster>( eye );
            var weapon = Weapon( scene, eye.transform );
            var body = scene.Object( "PlayerBody", eye.transform );
            body.tag = "Player";
            scene.Add<SphereCollider>( body ).radius = 0.3f;
            var hud = Hud( scene, eye.transform );
            scene.Add<CyborgPlayer>( eye,
                "WeaponObject", weapon,
                "healthVignetteAnim", hud.transform.Find( "Vignette" ).GetComponent<Animator>(),
                "ProjectileIndicator", hud.transform.Find( "ProjectileIndicator" ).GetComponent<RectTransform>(),
                "ProjectileIndicatorImage", hud.transform.Find( "ProjectileIndicator" ).GetComponent<Image>(),
                "HealthBar", hud.transform.Find( "HealthBar" ).GetComponent<Image>(),
                "MultiplierText", hud.transform.Find( "MultiplierText" ).GetComponent<Text>(),
                "WeaponImage", hud.transform.Find( "WeaponIcon" ).GetComponent<Image>(),
                "BasicWeaponSprite", new Sprite(), "RocketWeaponSprite", new Sprite(), "SonicWeaponSprite", new Sprite(),
                "HitPointMax", 100, "CurrentHp", 100,
                "OSIndicator", hud.transform.Find( "OffScreenIndicator" ).GetComponent<OffScreenIndicator>() );
            var reticle = Object.FindObjectOfType<Reticle>();
            reticle.StateChanged.AddListener( weapon.TimedStopFiring );
            scene.Add<KeptRigParts>( eye, "kept", kept, "reticle", reticle, "weapon", weapon );
            kept.tag = "Untagged";

            // Pools and the prefabs they copy.
            var pools = scene.Object( "Pools", go.transform );
            var drone = Drone( scene );
            var wall = scene.Object( "BackWall", level.transform, new Vector3( 0f, 0f, 14f ) );
            wall.layer = ObstacleLayer;
            scene.Add<BoxCollider>( wall ).size = new Vector3( 30f, 10f, 0.5f );

            // The shot controller and the swarm manager.
            var spawner1 = scene.Object( "Spawner1", level.transform, Vector3.zero, false );
            scene.Add<SpawnFlockingDrone>( spawner1, "useID", new[] { 0 } );
            var spawner2 = scene.Object( "Spawner2", level.transform, Vector3.zero, false );
            scene.Add<SpawnFlockingDrone>( spawner2, "useID", new[] { 1 } );
            var shots = scene.Object( "ShotController", level.transform );
            scene.Add<ShotController>( shots,
                "range", 20f, "shotDelay", 2.5f, "enemyMax", 10, "OffscnShotEvery", 15,
                "dronesCanShoot", false, "spawnIfLessThan", 0, "shouldWatchForLessThan", false,
                "spawner", spawner1 );
            var target = scene.Object( "SwarmTarget", level.transform, new Vector3( 0f, 0f, 7f ) );
            var targetBody = scene.Add<Rigidbody>( target );
            targetBody.isKinematic = true;
            targetBody.useGravity = false;
            var left = scene.Object( "SpawnPointLeft", level.transform, new Vector3( -6f, 2f, 10f ) );
            var right = scene.Object( "SpawnPointRight", level.transform, new Vector3( 6f, 2f, 10f ) );
            var movement = Movement();
            scene.Add<DroneSwarmManager>( scene.Object( "DroneSwarmManager", level.transform ),
                "mainPrefab", drone.GetComponent<DroneMovement>(),
                "definedGroups", new List<GroupConfiguration> {
                    new GroupConfiguration { GroupID = "Swarm", InitState = FlockState.FollowFlock, Target = target.transform,
                        SpawnPoint = left.transform, RandomSpawnPoints = new List<Transform> { left.transform, right.transform },
                        InitialGroupCount = 3, SpawnDelay = 0.3f, MovementConfig = movement },
                    new GroupConfiguration { GroupID = "Pair", InitState = FlockState.FollowFlock, Target = target.transform,
                        SpawnPoint = right.transform, RandomSpawnPoints = new List<Transform>(),
                        InitialGroupCount = 2, SpawnDelay = 0f, MovementConfig = movement },
                } );

            // The level sequence.
            var sign = scene.Object( "GetReadySign", level.transform, new Vector3( 0f, 1.5f, 6f ) );
            var intro = scene.Object( "Intro", level.transform, Vector3.zero, false );
            var introAnimator = scene.Add<Animator>( intro );
            var wave1 = scene.Object( "Wave1", level.transform, Vector3.zero, false );
            var wave2 = scene.Object( "Wave2", level.transform, Vector3.zero, false );
            var wave2End = scene.Object( "Wave2End", level.transform, Vector3.zero, false );
            var outro = scene.Object( "Outro", level.transform, Vector3.zero, false );
            scene.Add<AnimEventPlayer>( intro, "objectNote1", "go", "objectsHide1", new[] { sign }, "objectsShow1", new[] { wave1 } );

            scene.Add<DroneShootingToggle>( scene.Object( "DronesShoot", wave1.transform ), "newState", true, "shotController", shots );
            var watch1 = scene.Object( "Wave1Watch", wave1.transform, Vector3.zero, false );
            var swarm = scene.Object( "FirstSwarm", wave1.transform );
            // The watch is armed when the spawner switches itself off, once the swarm is on its way.
            scene.Add<enableOnDisable>( swarm, "objectsShow", new[] { watch1 } );
            scene.Add<SpawnFlockingDrone>( swarm, "useID", new[] { 0 } );
            scene.Add<WatchForClear>( watch1, "hideObjects", new[] { wave1 }, "showObjects", new[] { wave2 } );

            var cannon = Cannon( scene, wave2.transform, wave2End, eye.transform.position );
            scene.Add<ChangeSpawnerObject>( scene.Object( "UseSpawner2", wave2.transform ), "newSpawnerObject", spawner2 );
            scene.Add<SetRangeDroneLimit>( scene.Object( "KeepOneDrone", wave2.transform ), "newInt", 1, "shotController", shots );
            scene.Add<WatchSpawnLimit>( scene.Object( "Reinforce", wave2.transform ), "active", true );
            scene.Add<CannonManualFire>( scene.Object( "CannonFire", wave2.transform ), "cannon", new[] { cannon } );

            scene.Add<WatchSpawnLimit>( scene.Object( "StopReinforcing", wave2End.transform ), "active", false );
            scene.Add<WatchForClear>( scene.Object( "Wave2Watch", wave2End.transform ), "hideObjects", new[] { wave2 }, "showObjects", new[] { outro } );

            scene.Add<DroneShootingToggle>( scene.Object( "DronesStop", outro.transform ), "newState", false, "shotController", shots );
            var outroSource = scene.Object( "OutroSource", outro.transform, new Vector3( 0f, 2f, 10f ) );
            scene.Add<DroneOutroGenerator>( scene.Object( "OutroDrones", outro.transform ),
                "triggers", new List<string> { "outroLeft", "outroRight" }, "source", outroSource, "totalCount", 2, "delayMax", 0.5f );
            scene.Add<ReturnToHub>( scene.Object( "Finish", outro.transform ), "gameManager", go );

            var manager = scene.Add<CyborgGameplayManager>( go,
                "timelineWatch", timeline,
                "startButton", scene.Object( "StartButton", level.transform, Vector3.zero, false ),
                "gameOverMessage", scene.Object( "GameOverMessage", level.transform, Vector3.zero, false ),
                "scoreMessage", scene.Add<Text>( scene.Object( "ScoreMessage", level.transform, Vector3.zero, false ) ),
                "weaponHolder", weapon.gameObject,
                "killsForMultiplier", 2,
                "cyborgGameManagerRef", gameManager,
                "timeManager", gameManager,
                "cyborgPlayer", eye,
                "dronePool", Pool( scene, pools, "DronePool", drone ),
                "swarmControllerPool", Pool( scene, pools, "SwarmControllerPool", SwarmController( scene ) ),
                "playerProjectilePool", Pool( scene, pools, "PlayerProjectilePool", PlayerProjectile( scene ) ),
                "enemyProjectilePool", Pool( scene, pools, "EnemyProjectilePool", EnemyProjectile( scene ) ),
                "deathObjectPool", Pool( scene, pools, "DeathPool", Effect( scene, "DroneWreck", true ) ),
                "outroDronePool", Pool( scene, pools, "OutroDronePool", OutroDrone( scene ) ),
                "hitImpactPoolPlayerProjectile", Pool( scene, pools, "PlayerImpactPool", Effect( scene, "BeamImpact", false ) ),
                "hitImpactPoolEnemyProjectile", Pool( scene, pools, "EnemyImpactPool", Effect( scene, "ShotImpact", false ) ),
                "droneMuzzleFlashPool", Pool( scene, pools, "MuzzleFlashPool", Effect( scene, "DroneMuzzleFlash", false ) ) );

            scene.Add<CyborgGameManager>( gameManager.gameObject, "gameStarter", intro );
            Scene.On( gameManager, "gameRunning", () => introAnimator.SetTrigger( "cyborgIntro" ) );

            App.GameMenus( scene );
            // Awake before the props, which look the main camera up as they are built.
            eye.SetActive( true );
        }

        #region Player

        /// <summary>The gun under the camera: its emitter, aiming laser, weapon models and muzzle flash; four weapons.</summary>
        private static CyborgWeapon Weapon ( Scene scene, Transform eye ) {
            var go = scene.Object( "CyborgWeapon", eye, new Vector3( 0.1f, -0.1f, 0.1f ) );
            var emitter = scene.Object( "Emitter", go.transform, new Vector3( 0f, 0f, 0.3f ) );
            var laser = scene.Add<LineRenderer>( scene.Object( "Laser", go.transform ) );
            var flash = scene.Object( "MuzzleFlash", emitter.transform, Vector3.zero, false );
            var basic = scene.Object( "BasicWeapon", go.transform );
            var sonic = scene.Object( "SonicWeapon", go.transform, Vector3.zero, false );
            var heavy = scene.Object( "HeavyWeapon", go.transform, Vector3.zero, false );
            var weapons = new List<CyborgWeaponStats> {
                new CyborgWeaponStats { name = "Blaster", weaponType = WeaponType.Basic, damageValue = 10, fireRate = 0.1f, spreadIncreasRate = 0.2f, maxRadialSpread = 0.6f, toggleObject = flash },
                new CyborgWeaponStats { name = "Sonic", weaponType = WeaponType.Sonic, damageValue = 25, fireRate = 0.5f },
                new CyborgWeaponStats { name = "Electric", weaponType = WeaponType.Electric, damageValue = 15, fireRate = 0.2f },
                new CyborgWeaponStats { name = "Rocket", weaponType = WeaponType.Heavy, damageValue = 50, fireRate = 0.4f },
            };
            var parts = new List<MeshRenderer> { scene.Add<MeshRenderer>( basic ), scene.Add<MeshRenderer>( sonic ), scene.Add<MeshRenderer>( heavy ) };
            scene.Add<CyborgMuzzleChange>( go, "weaponParts", parts,
                "muzzleMaterials", new List<Material> { new Material( (Shader)null ), new Material( (Shader)null ), new Material( (Shader)null ), new Material( (Shader)null ) } );
            return scene.Add<CyborgWeapon>( go,
                "weapons", weapons,
                "emitter", emitter.transform,
                "OverHeatForeground", scene.Add<Image>( scene.Object( "OverHeat", go.transform ) ),
                "VentForeground", scene.Add<Image>( scene.Object( "Vent", go.transform ) ),
                "LaserLineRenderer", laser,
                "WeaponAnimator", scene.Add<Animator>( go ),
                "WeaponSwitchAudio", scene.Add<AudioSource>( go ),
                "BasicWeaponObj", basic, "SonicWeaponObj", sonic, "HeavyWeaponObj", heavy,
                "RocketShotsMax", 3,
                "normalCoolDownRate", 0.1f, "overHeatedCoolDownRate", 0.2f );
        }

        /// <summary>The HUD under the camera: health slider and bar, multiplier, weapon icon, vignette, threat indicators.</summary>
        private static GameObject Hud ( Scene scene, Transform eye ) {
            var go = scene.Object( "CyborgHUD", eye );
            var slider = scene.Add<Slider>( scene.Object( "HealthSlider", go.transform ) );
            var fill = scene.Object( "Fill", slider.transform );
            slider.fillRect = scene.Add<RectTransform>( fill );
            scene.Add<Image>( fill );
            scene.Add<DamageUIRadial>( slider.gameObject, "HealthUISlider", slider,
                "MaxHealthUIColor", new Color( 0f, 1f, 0f, 1f ), "LowHealthUIColor", new Color( 1f, 0f, 0f, 1f ) );
            scene.Add<Image>( scene.Object( "HealthBar", go.transform ) );
            scene.Add<Text>( scene.Object( "MultiplierText", go.transform ) );
            scene.Add<Image>( scene.Object( "WeaponIcon", go.transform ) );
            var indicator = scene.Object( "ProjectileIndicator", go.transform );
            scene.Add<RectTransform>( indicator );
            scene.Add<Image>( indicator );
            var vignette = scene.Object( "Vignette", go.transform );
            scene.Add<VignetteHealthController>( vignette, "vignetteAnimator", scene.Add<Animator>( vignette ) );
            var indicators = scene.Object( "OffScreenIndicator", go.transform, new Vector3( 0f, 0f, 1f ) );
            var vr = scene.Add<OffScreenIndicatorManagerVR>( indicators, "indicatorsParentObj", indicators, "radius", 0.5f );
            scene.Add<OffScreenIndicator>( indicators, "manager", vr );
            return go;
        }

        #endregion

        #region Enemies

        /// <summary>
        /// The drone: a flocking body (its own collider is off: only the bounding radius is read) carrying the enemy
        /// that the gaze and the shots hit, with its health, shield, emitter, mesh animator and a smoke shown when hurt.
        /// </summary>
        private static GameObject Drone ( Scene scene ) {
            var go = scene.Object( "Drone", null, Vector3.zero, false );
            var rigidbody = scene.Add<Rigidbody>( go );
            rigidbody.useGravity = false;
            var sphere = scene.Add<SphereCollider>( go );
            sphere.radius = 0.3f;
            sphere.enabled = false;
            scene.Add<Timeline>( go, "globalClockKey", "Level" );
            scene.Add<Animator>( go );
            var member = scene.Add<PoolMember>( go );
            scene.Add<DroneMovement>( go, "poolMember", member );

            var enemy = scene.Object( "Enemy", go.transform );
            scene.Add<BoxCollider>( enemy ).size = new Vector3( 0.8f, 0.8f, 0.8f );
            scene.Add<MeshRenderer>( enemy );
            var emitter = scene.Object( "DroneEmitter", enemy.transform, new Vector3( 0f, 0f, 0.5f ) );
            var mesh = scene.Object( "DroneMesh", enemy.transform );
            var meshAnimator = scene.Add<Animator>( mesh );
            scene.Add<CyborgAnimationEvents>( mesh, "droneParent", go );
            var smoke = scene.Object( "Smoke", enemy.transform, Vector3.zero, false );
            scene.Add<CyborgEnemy>( enemy,
                "damage", 20, "fireDelay", 1f, "fireRate", 3f, "firingRange", 15f,
                "emitter", emitter.transform, "pointValue", 100, "telegraphTime", 0.3f,
                "anim", meshAnimator, "DronemeshAnim", meshAnimator, "parentObject", go );
            scene.Add<EnemyHealth>( enemy, "startingHealth", 40,
                "InstanceList", new List<EnemyHealth.instanceList> {
                    new EnemyHealth.instanceList { note = "smoke", atHealth = 20, hideObjects = new GameObject[0], showObjects = new[] { smoke } }
                } );
            scene.Add<EnemyShieldHealth>( enemy, "StartingHealth", 30 );
            scene.Add<EnemyGazeHandler>( enemy );
            return go;
        }

        /// <summary>
        /// The wall cannon in wave 2: its housing holds the core the shots damage and the door they don't; its emitter, in
        /// front of the core, faces where the player stands.
        /// </summary>
        private static GameObject Cannon ( Scene scene, Transform parent, GameObject deathEnable, Vector3 player ) {
            var go = scene.Object( "Cannon", parent, new Vector3( 4f, 3f, 13.5f ) );
            // Kinematic, so the shots' triggers meet it.
            var body = scene.Add<Rigidbody>( go );
            body.isKinematic = true;
            body.useGravity = false;
            var housing = scene.Object( "CannonHousing", go.transform );
            var core = scene.Object( "CannonCore", housing.transform );
            scene.Add<BoxCollider>( core ).size = new Vector3( 1f, 1f, 0.3f );
            scene.Add<EnemyGazeHandler>( core );
            scene.Add<BoxCollider>( scene.Object( "cannon_door_anim", housing.transform, new Vector3( 0f, 1f, 0f ) ) ).size = new Vector3( 1f, 0.4f, 0.3f );
            var emitter = scene.Object( "CannonEmitter", go.transform, new Vector3( 0f, 0f, -0.5f ) );
            emitter.transform.LookAt( player );
            // Held by an inactive holder, the shot and flash the code copies by plain Instantiate wake at once, as a prefab's do.
            var prefabs = scene.Object( "CannonPrefabs", null, Vector3.zero, false ).transform;
            scene.Add<CyborgEnemyCannon>( go,
                "anim", scene.Add<Animator>( go ), "maxHealth", 50,
                "waitToOpenTime", 1f, "telegraphTime", 0.5f, "waitToAttack", 0.5f, "stayOpenTime", 1f,
                "doorOpenSound", scene.Add<AudioSource>( go ),
                "emitter", emitter.transform, "projectilePrefab", CannonShot( scene, prefabs ), "muzzleFlashPrefab", CannonMuzzleFlash( scene, prefabs ),
                "deathEnable", deathEnable, "disableObject", housing );
            return go;
        }

        /// <summary>
        /// The cannon's shot: it flies, ends itself and hurts the player it enters; a kinematic body so its trigger meets the
        /// player's, on the layer the gaze passes through.
        /// </summary>
        private static GameObject CannonShot ( Scene scene, Transform prefabs ) {
            var go = scene.Object( "CannonShot", prefabs );
            go.layer = IgnoreRaycastLayer;
            var rigidbody = scene.Add<Rigidbody>( go );
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
            var collider = scene.Add<SphereCollider>( go );
            collider.radius = 0.2f;
            collider.isTrigger = true;
            scene.Add<CyborgEnemyCannonProjectile>( go, "speed", 0.25f, "life", 3f, "damage", 15 );
            return go;
        }

        /// <summary>The cannon's muzzle flash: a short burst that ends itself.</summary>
        private static GameObject CannonMuzzleFlash ( Scene scene, Transform prefabs ) {
            var go = scene.Object( "CannonMuzzleFlash", prefabs );
            scene.Add<ParticleSystem>( go, "mainLoop", false, "mainDuration", 0.2f, "mainStartLifetime", 0.1f );
            scene.Add<ParticleDestroyer>( go );
            return go;
        }

        /// <summary>The flocking settings every drone group uses.</summary>
        private static MovementConfiguration Movement () {
            return new MovementConfiguration {
                BasicMovement = new BasicMovement {
                    MaxVelocity = 3f, MaxAcceluration = 6f, TargetRadius = 0.5f, SlowRadius = 3f, TimeToTarget = 0.5f,
                    TurnSpeed = 5f, TurnSmoothing = true, SmoothingSamples = 5, maxPrediction = 1f,
                    RandomSeparation = 0.1f, RandomMovementFrameActivation = 10, RandomPointDistance = 2f
                },
                FlockingChar = new FlockingCharacteristics {
                    CohesionWeight = 0.5f, SeparationWeight = 3f, VelocityMatchWeight = 0.5f, FacingCosine = 60f,
                    MaxSeparationAcceleration = 20f, MaxSeparationDistance = 2f
                },
                CollisionAvoidance = new CollisionAvoidance {
                    ForwardAvoidanceDistance = 1.5f, MaxAvoidanceAcceleration = 4f, AvoidTargetRadius = 0.5f,
                    WallAvoidanceDistance = 1f, AvoidMask = 1 << ObstacleLayer
                }
            };
        }

        #endregion

        #region Pooled objects

        private static GameObject SwarmController ( Scene scene ) {
            var go = scene.Object( "SwarmController", null, Vector3.zero, false );
            scene.Add<SwarmController>( go, "poolMember", scene.Add<PoolMember>( go ) );
            return go;
        }

        /// <summary>The player's shot; the clone's name "CyborgBeam(Clone)" is what enemy shots recognise.</summary>
        private static GameObject PlayerProjectile ( Scene scene ) {
            var go = scene.Object( "CyborgBeam", null, Vector3.zero, false );
            go.layer = IgnoreRaycastLayer;
            var collider = scene.Add<SphereCollider>( go );
            collider.radius = 0.1f;
            collider.isTrigger = true;
            scene.Add<CyborgProjectile>( go, "speed", 0.5f, "life", 1f, "ignoreTag", "Player", "poolMember", scene.Add<PoolMember>( go ) );
            return go;
        }

        /// <summary>The drones' shot: its collider wakes a moment after the spawn; enemy shots pass each other.</summary>
        private static GameObject EnemyProjectile ( Scene scene ) {
            var go = scene.Object( "DroneShot", null, Vector3.zero, false );
            go.tag = "EnemyProjectile";
            go.layer = IgnoreRaycastLayer;
            var rigidbody = scene.Add<Rigidbody>( go );
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
            var collider = scene.Add<SphereCollider>( go );
            collider.radius = 0.15f;
            collider.isTrigger = true;
            collider.enabled = false;
            scene.Add<CyborgEnemyProjectile>( go, "speed", 0.12f, "life", 3f, "damage", 10, "ignoreTag", "EnemyProjectile",
                "colliderActivate", collider, "poolMember", scene.Add<PoolMember>( go ) );
            return go;
        }

        /// <summary>An outro drone: its animator's flight clip ends with the event that sends it back to its pool.</summary>
        private static GameObject OutroDrone ( Scene scene ) {
            var go = scene.Object( "OutroDrone", null, Vector3.zero, false );
            scene.Add<Animator>( go );
            scene.Add<MeshRenderer>( go );
            scene.Add<PoolEvents>( go, "poolMember", scene.Add<PoolMember>( go ) );
            return go;
        }

        /// <summary>A placeholder effect; the drone's wreck dissolves.</summary>
        private static GameObject Effect ( Scene scene, string name, bool dissolve ) {
            var go = scene.Object( name, null, Vector3.zero, false );
            if ( dissolve ) {
                scene.Add<MeshRenderer>( go ).material = new Material( (Shader)null );
                scene.Add<DissolveDrone>( go );
            }
            return go;
        }

        private static Pool Pool ( Scene scene, GameObject pools, string name, GameObject prefab ) {
            return scene.Add<Pool>( scene.Object( name, pools.transform ), "prefab", prefab );
        }

        #endregion

        /// <summary>
        /// The kept rig's parts the scene borrows: the kept camera turns with the scene's head and gets its tag back, and
        /// the reticle's wiring to the weapon ends, with the scene.
        /// </summary>
        private sealed class KeptRigParts : MonoBehaviour {
            [SerializeField] private GameObject kept = null;
            [SerializeField] private Reticle reticle = null;
            [SerializeField] private CyborgWeapon weapon = null;

            private void LateUpdate () {
                kept.transform.rotation = transform.rotation;
            }

            private void OnDestroy () {
                if ( kept != null ) kept.tag = "MainCamera";
                if ( reticle != null ) reticle.StateChanged.RemoveListener( weapon.TimedStopFiring );
            }
        }
    }
}
