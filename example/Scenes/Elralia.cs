using Chronos;
using Common.Scripts.Audio;
using DarkTonic.MasterAudio;
using Elralia;
using Elralia.Audio;
using Elralia.Boss;
using Elralia.Environment;
using Elralia.EventsSystem;
using Elralia.FX;
using Elralia.Player;
using Example.Host;
using LannoLor.Application.Pools;
using LannoLor.Common;
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example.Scenes {

    /// <summary>
    /// The Elralia game's scene: the swimming hero with the kept camera rig, a starting corridor module and two pools of
    /// modules the level builder streams ahead (tunnels in phase 1, open water in phase 2), the boss on its waypoint
    /// path with two weak spots, and the boss's hazards.
    /// </summary>
    public static class Elralia {

        public const int IgnoreRaycast = 2, Gaze = 8, Obstacle = 9, Environment = 10, Player = 11, Boss = 12, Damage = 13;

        /// <summary>A module's length along its forward, and its half width.</summary>
        public const float Length = 800f, HalfWidth = 100f;

        public static void Build ( Scene scene ) {
            Layer( Gaze, ElraliaGameManager.TargetLayerName );
            Layer( Obstacle, ElraliaGameManager.ObstacleLayerName );
            Layer( Environment, ElraliaGameManager.WallLayerName );
            Layer( Player, ElraliaGameManager.PlayerLayerName );
            Layer( Boss, ElraliaGameManager.BossLayerName );
            Layer( Damage, ElraliaGameManager.DamageLayerName );

            prefabs = null;
            // The scene's lighting: the water's fog, which the hero's far plane is clipped to at the start.
            RenderSettings.fogColor = new Color( 0.1f, 0.3f, 0.4f, 1f );
            RenderSettings.fogDensity = 0.004f;
            var manager = scene.Add<ElraliaGameManager>( scene.Object( "ElraliaGameManager" ) );
            var builder = scene.Object( "LevelBuilder", null, new Vector3( 0f, 0f, 750f ) );
            var character = scene.Object( "AM_Character", null, new Vector3( 0f, 0f, -10f ) );
            var start = Module( scene, "StartModule", new Vector3( 0f, 0f, 350f ), true, ModuleType.Tunnel );
            // The boss wakes after the hero, whom its weak spots' indicators and fish spawner look for at wake. It shares
            // a holder with the level controller, ahead of it: the spawner finds the controller at wake, and the boss's
            // movement takes the game's start before the controller starts phase one, however long the pre-level menu waits.
            var gameplay = scene.Object( "Gameplay" );
            var boss = scene.Object( "Boss_Blockout", gameplay.transform );
            var level = scene.Object( "AM_LevelController", gameplay.transform );
            var path = scene.Object( "BossPath" );

            // The hero: its body holds the camera even while the rig catches up with it, and the menus it carries.
            character.layer = Player;
            scene.Add<Rigidbody>( character ).useGravity = false;
            scene.Add<SphereCollider>( character ).radius = 10f;
            var reticleFX = ReticleFX( scene, character.transform );
            var arms = scene.Object( "SK_ElraliaArms", character.transform );
            scene.Add<Animator>( arms );
            var trident = scene.Object( "Trident", arms.transform );
            Shape( scene, trident ).sharedMaterial.SetColor( "_Emission", new Color( 0.1f, 0.2f, 0.4f, 1f ) );
            var fader = scene.Add<FullScreenFader>( character, "fadeMaterial", Blank(), "fadeDuration", 0.5f );
            var reset = scene.Add<PlayerResetController>( character,
                "intersectingLayer", (LayerMask)( 1 << Environment ), "safetyCheckCenter", character.transform );
            var slowDown = scene.Add<SlowDown>( scene.Object( "SlowDown", character.transform ), "timeline", Clock( scene, character ), "boss", boss );
            var hitPool = scene.Add<Pool>( scene.Object( "EnemyHitFXPool", character.transform, new Vector3( 0f, 0f, 3f ) ),
                "prefab", Template( scene, "HitFX", go => { Fx( scene, go, false, 0.5f ); scene.Add<PooledParticleFX>( go ); } ) );
            var dash = Fx( scene, scene.Object( "DashFX", character.transform ), true, 1f );
            scene.Add<ParticleSystemTimeScale>( dash.gameObject, "invertTimescale", true );
            var player = scene.Add<PlayerControl>( character,
                "elraliaGameManager", manager,
                "cameraRecenter", Camera.main.transform.parent.gameObject,
                "armsAnimator", arms.GetComponent<Animator>(),
                "armsProceduralAnimation", scene.Add<ArmsProceduralAnimation>( arms, "timeline", Clock( scene, character ) ),
                "tridentObject", trident,
                "slowDown", slowDown,
                "bossCharacter", boss.transform,
                "aimReticle", reticleFX,
                "resetController", reset,
                "screenFader", fader,
                "timeline", Clock( scene, character ),
                "cameraRaycaster", Camera.main.GetComponent<PhysicsRaycaster>(),
                "enemyHitFXPool", hitPool,
                "particleFXDash", dash,
                "particleFXStrikeHit", Fx( scene, scene.Object( "StrikeHitFX", character.transform ), false, 0.5f ),
                "particleFXDashHit", Fx( scene, scene.Object( "DashHitFX", character.transform ), false, 0.5f ),
                "particleFXTridentLock", Fx( scene, scene.Object( "TridentLockFX", character.transform ), true, 1f ),
                "particleFXWallScrape", Fx( scene, scene.Object( "WallScrapeFX", character.transform ), false, 0.5f ),
                "particleFXRockDash", Fx( scene, scene.Object( "RockDashFX", character.transform ), false, 0.5f ),
                "particleFXElectricDamage", Fx( scene, scene.Object( "ElectricDamageFX", character.transform ), false, 1f ),
                "targetHitKnockbackTime", 1f, "hurtKnockbackTime", 1f, "obstacleKnockbackTime", 0.5f,
                "targetLockOnDistance", 300f, "targetBreakDistance", 350f );
            var boostFX = scene.Object( "BoostFX", character.transform );
            scene.Add<BoostFX>( boostFX, "timeline", Clock( scene, boostFX ) );
            scene.Add<FogFarPlaneClip>( character );
            var indicator = scene.Object( "BossIndicator", character.transform );
            var trail = Fx( scene, scene.Object( "BossIndicatorTrail", indicator.transform ), true, 1f );
            scene.Add<ParticleSystemRenderer>( trail.gameObject ).trailMaterial = Blank();
            var info = scene.Object( "Info", indicator.transform, default( Vector3 ), false );
            scene.Add<PlayerBossIndicator>( indicator,
                "timeline", Clock( scene, indicator ),
                "container", scene.Object( "IndicatorContainer", indicator.transform ),
                "indicator", Shape( scene, scene.Object( "Indicator", indicator.transform ) ).gameObject,
                "boss", boss, "Info", info, "bossIndicatorObject", trail );
            scene.Add<RigFollow>( character );

            // The level: phase speeds and fog, and the builder streaming pooled modules after the start module.
            var tunnels = scene.Add<Pool>( scene.Object( "TunnelModules" ), "prefab", Module( scene, "TunnelModule", Vector3.zero, false, ModuleType.Tunnel ).gameObject );
            var open = scene.Add<Pool>( scene.Object( "OpenModules" ), "prefab", Module( scene, "OpenModule", Vector3.zero, false, ModuleType.Open ).gameObject );
            var levelBuilder = scene.Add<LevelBuilder>( builder,
                "phase", 1, "spawnDistance", 3,
                "startingModules", new[] { start },
                "levelModulesSets", new[] {
                    new LevelBuilder.levelModuleSet { levelConnectors = new Pool[0], levelModules = new[] { tunnels } },
                    new LevelBuilder.levelModuleSet { levelConnectors = new Pool[0], levelModules = new[] { open } } } );
            var controller = scene.Add<LevelController>( level,
                "timeline", Clock( scene, level ),
                "PlayerControl_Ref", player,
                "boss", boss,
                "levelBuilder", levelBuilder,
                "phaseZeroFogColor", new Color( 0.1f, 0.3f, 0.4f, 1f ), "phaseZeroFogDensity", 0.004f,
                "phaseOneFogColor", new Color( 0.1f, 0.3f, 0.4f, 1f ), "phaseOneFogDensity", 0.004f,
                "phaseTwoFogColor", new Color( 0.2f, 0.4f, 0.5f, 1f ), "phaseTwoFogDensity", 0.002f );
            // The hero wakes before the level controller, so it is given it rather than looking for it.
            Scene.Set( player, "AM_LevelControl_Ref", controller );

            // The boss: moved along its path's carrier, two weak spots toward its tail, the tail, and its hazards.
            boss.layer = Boss;
            boss.transform.position = start.transform.position;
            var kinematic = scene.Add<Rigidbody>( boss );
            kinematic.isKinematic = true;
            kinematic.useGravity = false;
            Box( scene, boss, new Vector3( 20f, 20f, 20f ), true );
            scene.Add<Animator>( boss );
            scene.Add<WaypointFollow>( path, "currentWaypoint", start.transform.Find( "MidWaypoint" ).GetComponent<Waypoint>() );
            Clock( scene, path );
            var spotA = WeakSpot( scene, "WeakSpotA", boss.transform, new Vector3( -25f, 10f, -85f ) );
            var spotB = WeakSpot( scene, "WeakSpotB", boss.transform, new Vector3( 25f, 10f, -85f ) );
            var tail = scene.Object( "Tail", boss.transform, new Vector3( 30f, 0f, -60f ) );
            tail.layer = Boss;
            Box( scene, tail, new Vector3( 10f, 10f, 30f ), true );
            scene.Add<TailCollider>( tail );
            var movement = scene.Add<BossMovement>( boss,
                "timeline", Clock( scene, boss ), "levelController", controller, "waypointFollow", path.GetComponent<WaypointFollow>(), "playerControl", player );
            scene.Add<BossHitSpotControl>( boss, "phaseOneWeakSpots", new[] { spotA, spotB } );
            var fish = scene.Object( "FishSpawner", boss.transform, new Vector3( 0f, 0f, -20f ) );
            var fishSpawner = scene.Add<HomingFishSpawner>( fish, "timeline", Clock( scene, fish ), "homingFishPrefab", HomingFish( scene ),
                "spawnAmountMinMax", new Vector2( 3f, 4f ), "spawnFrequencyMinMax", new Vector2( 3f, 5f ), "bossMovement", movement );
            var attack = scene.Add<BossAttack>( boss,
                "tailElectricity", Fx( scene, scene.Object( "TailElectricity", tail.transform ), true, 1f ),
                "fishSpawner", fishSpawner,
                "phaseTwoFishSpawners", new[] { fishSpawner },
                "phaseTwoProjectileSpawners", new[] { Spawner( scene, "ProjectileSpawner", boss.transform, Projectile( scene ) ) },
                "phaseTwoGooSpawner", Spawner( scene, "GooSpawner", boss.transform, Goo( scene ) ) );
            var animation = scene.Add<BossAnimationControl>( boss );
            var bossAI = scene.Add<BossAI>( boss, "elraliaGameManager", manager, "timeline", Clock( scene, boss ) );
            Scene.Set( controller, "bossAI", bossAI );
            scene.Add<BossDamage>( boss, "bossAI", bossAI );
            scene.Add<BossCollisionListener>( boss, "shatteredFXPool", scene.Add<Pool>( scene.Object( "ShatteredFXPool" ),
                "prefab", Template( scene, "ShatteredFX", go => { Fx( scene, go, false, 1f ); scene.Add<PooledParticleFX>( go ); } ) ) );
            scene.Add<SpawnPool>( scene.Object( "EnemyProjectiles" ), "poolName", "enemyProjectiles" );

            // The start module's set pieces: where the boss swims through, it spits homing fish and goo.
            var attackTrigger = scene.Object( "BossAttackTrigger", start.transform, new Vector3( 0f, 0f, 250f ) );
            Zone( scene, attackTrigger, new Vector3( 60f, 60f, 10f ) );
            var animTrigger = scene.Add<BossAnimationTrigger>( attackTrigger );
            Scene.On( animTrigger, "animEvent", attack.spawnFish );
            Scene.On( animTrigger, "animEvent", attack.spawnGoo );
            var swarm = scene.Object( "FishSwarm", start.transform, new Vector3( 60f, 0f, 200f ) );
            scene.Add<EnvFXFishswarm>( swarm, "container", Fx( scene, scene.Object( "Swarm", swarm.transform ), true, 1f ),
                "targetBoundaries", new Vector3( 20f, 10f, 20f ), "boss", boss, "timeline", Clock( scene, swarm ) );
            var hint = scene.Object( "SwimHint", start.transform, new Vector3( 0f, 0f, -20f ) );
            scene.Add<ToggleObject>( start.gameObject, "toggledObject", hint );
            // A rock the boss swims through, and off the hero's line a rock with a ram behind it: breaking the rock
            // swings the trident, and the swing into the ram stuns the boss.
            Rock( scene, "BossRock", start.transform, new Vector3( 0f, 0f, 150f ) );
            Rock( scene, "RamRock", start.transform, new Vector3( 50f, 0f, -250f ) );
            var ram = scene.Object( "ObstacleRam", start.transform, new Vector3( 50f, 0f, -228f ) );
            ram.layer = Damage;
            Box( scene, ram, new Vector3( 20f, 20f, 6f ), true );
            scene.Add<ObstacleRam>( ram, "ramEffectPrefab", Template( scene, "StunEffect", go => {
                Fx( scene, go, true, 2f );
                scene.Add<StunEffect>( go, "timeline", Clock( scene, go ) );
            }, true ) );

            // The pause handler waits on the Root clock, which the pause leaves running, before it pauses the sounds.
            var pause = scene.Object( "AMPauseHandler" );
            scene.Add<Timeline>( pause, "globalClockKey", "Root" );
            scene.Add<AMPauseHandler>( pause, "aqManagerRef", manager, "aqMovement", player, "bossMovement", movement, "bossAI", bossAI,
                "playerCaster", Camera.main.GetComponent<PhysicsRaycaster>() );

            Sounds( scene, player, bossAI.GetComponent<BossDamage>(), animation );
            App.GameMenus( scene );
        }

        /// <summary>
        /// The sound groups the game's hooks fire: the swim's ambience from the start, the dash, the tail's shock and a
        /// weak spot's hit; and the music, which fades in at the start and out as the boss turns for the end.
        /// </summary>
        private static void Sounds ( Scene scene, PlayerControl player, BossDamage damage, BossAnimationControl animation ) {
            var sounds = scene.Object( "ElraliaSounds" );
            foreach ( var name in new[] { "SwimAmbience", "DashWhoosh", "TailShock", "WeakSpotHit" } ) {
                MasterAudio.WireCustomEvent( name, scene.Add<AudioSource>( scene.Object( name, sounds.transform ) ) );
            }
            var cue = scene.Add<MasterAudioEvent>( sounds, "position", player.gameObject );
            Scene.On( player, "gameStartEvent", () => cue.Play( "SwimAmbience" ) );
            Scene.On( player, "playerDashing", () => cue.Play( "DashWhoosh" ) );
            Scene.On( player, "tailHitPlayer", () => cue.Play( "TailShock" ) );
            Scene.On( damage, "hitEvent", () => cue.Play( "WeakSpotHit" ) );

            var music = scene.Object( "ElraliaMusic", sounds.transform );
            var handler = scene.Add<AudioHandler>( music, "timeline", Clock( scene, music ), "audioSource", scene.Add<AudioSource>( music ) );
            Scene.On( player, "gameStartEvent", () => handler.fadeIn() );
            Scene.On( animation, "bossEndEvent", () => handler.fadeOut( 1f ) );
        }

        /// <summary>Names a layer, dropping the name from any other layer a scene gave it before.</summary>
        private static void Layer ( int layer, string name ) {
            for ( var other = LayerMask.NameToLayer( name ); other >= 0 && other != layer; other = LayerMask.NameToLayer( name ) ) {
                LayerMask.SetLayerName( other, null );
            }
            LayerMask.SetLayerName( layer, name );
        }

        /// <summary>
        /// A corridor module: walls of the Environment layer either side, a box of geometry for its bounds, entry and
        /// exit snaps at its ends, three waypoints down its middle, a boost gate, two random rocks and a set piece
        /// the boss reveals.
        /// </summary>
        private static LevelModule Module ( Scene scene, string name, Vector3 position, bool active, ModuleType type ) {
            var root = scene.Object( name, null, position, active );
            var geo = scene.Object( "GeoGroup", root.transform );
            var mesh = new Mesh { vertices = new[] { new Vector3( -HalfWidth, -100f, -Length / 2f ), new Vector3( HalfWidth, 100f, Length / 2f ) } };
            scene.Add<MeshFilter>( geo ).mesh = mesh;
            Shape( scene, geo );
            foreach ( var side in new[] { -1f, 1f } ) {
                var wall = scene.Object( side < 0f ? "WallLeft" : "WallRight", geo.transform, new Vector3( side * ( HalfWidth + 5f ), 0f, 0f ) );
                wall.layer = Environment;
                Box( scene, wall, new Vector3( 10f, 200f, Length ), false );
            }
            var entry = scene.Object( "entrySnap", root.transform, new Vector3( 0f, 0f, -Length / 2f ) );
            var exit = scene.Object( "exitSnap", root.transform, new Vector3( 0f, 0f, Length / 2f ) );
            var last = Waypoint( scene, "ExitWaypoint", root.transform, Length / 2f - 40f, type );
            var middle = Waypoint( scene, "MidWaypoint", root.transform, 0f, type, last );
            var first = Waypoint( scene, "EntryWaypoint", root.transform, -Length / 2f + 40f, type, middle );

            var gate = scene.Object( "BoostGate", root.transform );
            Zone( scene, gate, new Vector3( 60f, 60f, 10f ) );
            Clock( scene, gate );
            var boost = scene.Add<SpeedBoostTrigger>( gate, "boostEffect", Fx( scene, scene.Object( "BoostEffect", gate.transform ), false, 1f ) );
            var spots = new[] {
                scene.Object( "BoostSpotA", root.transform, new Vector3( 0f, 0f, -200f ) ).transform,
                scene.Object( "BoostSpotB", root.transform, new Vector3( 0f, 0f, 100f ) ).transform };

            foreach ( var side in new[] { -1f, 1f } ) {
                scene.Add<RandomObstacle>( Rock( scene, side < 0f ? "RockLeft" : "RockRight", root.transform, new Vector3( side * 70f, 0f, side * 150f ) ) );
            }
            scene.Add<RandomObstaclesToggle>( root, "obstacleOdds", 2f );

            var reveal = scene.Object( "BossReveal", root.transform, new Vector3( 0f, 0f, 300f ) );
            Zone( scene, reveal, new Vector3( 60f, 60f, 10f ) );
            Shape( scene, scene.Object( "RevealedRocks", reveal.transform, new Vector3( 40f, 0f, 0f ) ) );
            // A streamed module's reveal (the pools' templates start inactive) slows time as the hero nears it.
            scene.Add<LevelModuleBossTrigger>( reveal, "timeline", Clock( scene, reveal ), "useDisableTimer", true,
                "triggerSlowDown", !active, "slowDownScale", 0.5f, "slowDownDuration", 1.5f, "slowDownRange", 150f );

            return scene.Add<LevelModule>( root,
                "GeoGroup", geo.transform, "entrySnap", entry.transform, "exitSnap", exit.transform,
                "entryWaypoint", first, "exitWaypoint", last, "boostTrigger", boost, "boostPositions", spots );
        }

        private static Waypoint Waypoint ( Scene scene, string name, Transform module, float z, ModuleType type, params Waypoint[] next ) {
            var go = scene.Object( name, module, new Vector3( 0f, 0f, z ) );
            Shape( scene, go );
            return scene.Add<Waypoint>( go, "nextWaypointObjects", next, "smoothCurve", 0.3f, "moduleType", type );
        }

        /// <summary>A breakable rock, solid on the Obstacle layer, that stands until something breaks it.</summary>
        private static GameObject Rock ( Scene scene, string name, Transform module, Vector3 position ) {
            var rock = scene.Object( name, module, position );
            rock.layer = Obstacle;
            Box( scene, rock, new Vector3( 10f, 10f, 10f ), false );
            Shape( scene, rock );
            scene.Add<BreakableRock>( rock );
            return rock;
        }

        /// <summary>
        /// A weak spot: a gaze target off the boss's middle, small enough that the hero swimming straight on passes it by,
        /// the glow it switches and a bullseye.
        /// </summary>
        private static BossHitWeak WeakSpot ( Scene scene, string name, Transform boss, Vector3 position ) {
            var go = scene.Object( name, boss, position );
            go.layer = Gaze;
            Shape( scene, go );
            Box( scene, go, new Vector3( 12f, 12f, 12f ), true );
            scene.Add<DashTarget>( go, "customDwellTime", 1.5f, "farColliderSize", new Vector3( 12f, 12f, 12f ), "nearColliderSize", new Vector3( 6f, 6f, 6f ) );
            var mark = scene.Object( "Bullseye", go.transform );
            scene.Add<TargetIndicator>( mark,
                "particlesys", Fx( scene, scene.Object( "MarkFX", mark.transform ), false, 1f ),
                "bullsEye", Fx( scene, scene.Object( "BullsEye", mark.transform ), false, 1f ) );
            return scene.Add<BossHitWeak>( go, "timeline", Clock( scene, go ),
                "bleedFX", Fx( scene, scene.Object( "BleedFX", go.transform ), false, 1f ) );
        }

        private static ReticleFX ReticleFX ( Scene scene, Transform parent ) {
            var go = scene.Object( "AimReticle", parent, new Vector3( 0f, 0f, 2f ) );
            var container = scene.Object( "ReticleContainer", go.transform );
            var trail = scene.Add<TrailRenderer>( scene.Object( "ReticleTrail", container.transform ) );
            trail.sharedMaterial = Blank();
            return scene.Add<ReticleFX>( go, "container", container.transform, "trails", new[] { trail }, "timeline", Clock( scene, go ),
                "normalColor", Color.white, "snapColor", new Color( 1f, 0.9f, 0f, 1f ), "lockedColor", new Color( 1f, 0f, 0f, 1f ), "noDashColor", new Color( 0.5f, 0.5f, 0.5f, 1f ) );
        }

        private static GameObject HomingFish ( Scene scene ) {
            return Template( scene, "HomingFish", go => {
                go.layer = Damage;
                Shape( scene, go );
                Sphere( scene, go, 3f );
                scene.Add<HomingFishControl>( go, "timeline", Clock( scene, go ) );
                scene.Add<HomingFishWiggle>( scene.Object( "FishBody", go.transform ),
                    "wiggleMult", new Vector3( 0f, 10f, 0f ), "wiggleSpeed", new Vector3( 0f, 0.3f, 0f ) );
            } );
        }

        private static GameObject Projectile ( Scene scene ) {
            return Template( scene, "BossProjectile", go => {
                go.layer = Damage;
                Shape( scene, go );
                Sphere( scene, go, 2f );
                scene.Add<BossProjectileControl>( go, "timeline", Clock( scene, go ),
                    "particleFXKill", Fx( scene, scene.Object( "KillFX", go.transform ), false, 0.5f ) );
            }, true );
        }

        private static GameObject Goo ( Scene scene ) {
            return Template( scene, "GooBlob", go => {
                go.layer = Damage;
                Sphere( scene, go, 4f );
                scene.Add<GooBlob>( go, "gooParticles", Fx( scene, go, true, 2f ) );
            }, true );
        }

        private static BossProjectileSpawn Spawner ( Scene scene, string name, Transform boss, GameObject prefab ) {
            var go = scene.Object( name, boss, new Vector3( 0f, 0f, -30f ) );
            return scene.Add<BossProjectileSpawn>( go, "spawnObjects", new[] { prefab }, "spawnFrequencyMinMax", new Vector2( 1f, 2f ),
                "randomSpawnOffset", new Vector3( 5f, 5f, 5f ), "timeline", Clock( scene, go ) );
        }

        /// <summary>
        /// An object the pools and spawners copy: an inactive root for the pools, which wake their copies; an active
        /// object under an inactive holder for plain Instantiate, whose copies wake at once as a prefab's do.
        /// </summary>
        private static GameObject Template ( Scene scene, string name, System.Action<GameObject> build, bool instantiated = false ) {
            if ( prefabs == null ) prefabs = scene.Object( "Prefabs", null, default( Vector3 ), false );
            var go = instantiated ? scene.Object( name, prefabs.transform ) : scene.Object( name, null, default( Vector3 ), false );
            build( go );
            return go;
        }

        private static GameObject prefabs;

        private static Timeline Clock ( Scene scene, GameObject go ) {
            return scene.Add<Timeline>( go, "globalClockKey", "Level" );
        }

        /// <summary>A particle system that plays on enable, or waits to be played; it ends after its duration.</summary>
        private static ParticleSystem Fx ( Scene scene, GameObject go, bool playOnAwake, float duration ) {
            return scene.Add<ParticleSystem>( go, "mainPlayOnAwake", playOnAwake, "mainLoop", false, "mainDuration", duration, "mainStartLifetime", 0f );
        }

        private static Renderer Shape ( Scene scene, GameObject go ) {
            var renderer = scene.Add<MeshRenderer>( go );
            renderer.sharedMaterial = Blank();
            return renderer;
        }

        private static BoxCollider Box ( Scene scene, GameObject go, Vector3 size, bool trigger ) {
            var box = scene.Add<BoxCollider>( go );
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>A plain trigger zone, on the Ignore Raycast layer so it stands in neither gaze nor aim.</summary>
        private static void Zone ( Scene scene, GameObject go, Vector3 size ) {
            go.layer = IgnoreRaycast;
            Box( scene, go, size, true );
        }

        private static void Sphere ( Scene scene, GameObject go, float radius ) {
            var sphere = scene.Add<SphereCollider>( go );
            sphere.radius = radius;
            sphere.isTrigger = true;
        }

        private static Material Blank () {
            return new Material( (Shader)null );
        }

        /// <summary>
        /// Carries the kept camera rig with the hero, whose child the camera is in this game, and the scene's score and
        /// pause menus with the rig, where they stand in front of the view; puts the rig back at the origin when the
        /// scene ends, so it outlives the scene as it came.
        /// </summary>
        internal sealed class RigFollow : MonoBehaviour {

            private Transform rig;
            private Transform[] menus;
            private Vector3[] offsets;

            private void Awake () {
                rig = Camera.main.transform.parent.parent;
                Follow();
            }

            private void Start () {
                menus = new[] { GameObject.Find( "ScoringMenu" ).transform, GameObject.Find( "PauseMenu" ).transform };
                offsets = new Vector3[menus.Length];
                // Their places in front of the rig as it came, at the origin, before Awake took it to the hero. Their
                // buttons ride inside the hero's body: they are triggers, gazed as before but never pushing it.
                for ( var i = 0; i < menus.Length; i++ ) {
                    offsets[i] = menus[i].position;
                    foreach ( var button in menus[i].GetComponentsInChildren<Collider>( true ) ) button.isTrigger = true;
                }
            }

            private void LateUpdate () {
                Follow();
                for ( var i = 0; i < menus.Length; i++ ) menus[i].SetPositionAndRotation( rig.TransformPoint( offsets[i] ), rig.rotation );
            }

            private void Follow () {
                rig.SetPositionAndRotation( transform.position, transform.rotation );
            }

            private void OnDestroy () {
                rig.SetPositionAndRotation( Vector3.zero, Quaternion.identity );
            }
        }
    }
}
