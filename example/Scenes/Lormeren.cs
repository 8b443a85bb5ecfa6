using Chronos;
using Example.Host;
using LannoLor.Application.Game;
using Lormeren;
using Lormeren.Animator;
using Lormeren.Car;
using Lormeren.Car.Ai;
using Lormeren.Car.DownForce;
using Lormeren.Car.Health;
using Lormeren.Car.Input;
using Lormeren.Car.Wheels;
using Lormeren.FX;
using Lormeren.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes {

    /// <summary>
    /// Scene 2, the Lormeren race: a straight road with side walls that put a stuck car back, a downforce strip, three
    /// gaze targets over the road, the finish line and the parked boss; the player's car (steered by the head, with two
    /// guns and the rubber-band zones that set the rivals' speed) and six rivals that damage what they ram.
    /// Everything hangs under the "Level" root, whose Timeline the scripts read.
    /// </summary>
    public static class Lormeren {

        /// <summary>Where the finish line lies along the road.</summary>
        public const float Finish = 300f;

        /// <summary>Where the cars start along the road, clear of the menus in front of the rig's home.</summary>
        public const float Start = 20f;

        private const int IgnoreRaycast = 2;

        public static void Build ( Scene scene ) {
            var level = scene.Object( "Level" );
            scene.Add<Timeline>( level, "globalClockKey", "Level" );

            // The road starts past the menus in front of the rig's home, so the gaze reaches them over it.
            var road = scene.Object( "Road", level.transform, new Vector3( 0f, -0.5f, 1055f ) );
            scene.Add<BoxCollider>( road ).size = new Vector3( 40f, 1f, 2100f );
            for ( var i = 0; i < 2; i++ ) {
                var respawn = scene.Add<CarRespawnPosition>( scene.Object( "Respawn" + i, level.transform, new Vector3( 0f, 0f, i * 200f + 10f ) ) );
                foreach ( var side in new[] { -1, 1 } ) {
                    var wall = scene.Object( ( side < 0 ? "WallLeft" : "WallRight" ) + i, level.transform, new Vector3( side * 20.5f, 1f, i * 200f + 100f ) );
                    scene.Add<BoxCollider>( wall ).size = new Vector3( 1f, 3f, 200f );
                    scene.Add<CarRespawn>( wall, "RespawnPosition", respawn );
                }
            }
            scene.Add<CarDownForceModifier>( Zone( scene, "DownForceStrip", level.transform, new Vector3( 0f, 1f, 60f ), new Vector3( 40f, 3f, 4f ) ) );

            var player = Car( scene, "PlayerCar", level.transform, new Vector3( 0f, 0f, Start ), 60 );
            var body = Model( scene, "Body", player.transform, new Vector3( 0f, 0.5f, 0f ) );
            foreach ( var wheel in player.GetComponentsInChildren<WheelCollider>( true ) ) {
                scene.Add<WheelRotation>( Model( scene, "Tread", wheel.transform, Vector3.zero ), "carController", player, "scrollSpeed", new Vector2( 0f, 0.01f ) );
            }
            var user = scene.Add<CarUserControl>( player.gameObject, "steeringSensitivity", 2 );
            var health = scene.Add<ObjectHealth>( player.gameObject, "totalHealth", 1000, "lowHealth", 250 );
            // The guns hang under the head, so they shoot where the player looks.
            var guns = scene.Object( "Guns", Camera.main.transform, new Vector3( 0f, -0.3f, 0.5f ) );
            var left = scene.Add<RayBasedProjectile>( scene.Object( "GunLeft", guns.transform, new Vector3( -0.6f, 0f, 0f ) ) );
            var right = scene.Add<RayBasedProjectile>( scene.Object( "GunRight", guns.transform, new Vector3( 0.6f, 0f, 0f ) ) );
            var seat = scene.Add<Seat>( player.gameObject, "offset", new Vector3( 0f, 2.5f, -0.3f ), "guns", guns );
            scene.Add<SteeringWheelControl>( scene.Object( "SteeringWheel", player.transform, new Vector3( 0f, 0.9f, 0.3f ) ), "carUserControl", user );
            var engine = scene.Add<AudioSource>( player.gameObject );
            Scene.On( user, "drivingStart", engine.Play );
            var muzzle = scene.Object( "MuzzleFlash", guns.transform, new Vector3( 0f, 0f, 0.3f ), false );
            var crosshair = scene.Add<UnityEngine.Animator>( scene.Object( "Crosshair", player.transform, new Vector3( 0f, 1.1f, 1.5f ) ) );

            // The rubber band: zones around the player's car tell a rival where it is, and its table sets its speed.
            // Each zone rides with the car on a kinematic body of its own, so the zones never count as the car.
            var zones = new[] { TriggerPosition.NearInFront, TriggerPosition.MiddleInFront, TriggerPosition.FarInFront,
                TriggerPosition.NearBehind, TriggerPosition.MiddleBehind, TriggerPosition.FarBehind };
            for ( var i = 0; i < zones.Length; i++ ) {
                var ahead = i < 3 ? 1f : -1f;
                var zone = Zone( scene, zones[i].ToString(), player.transform, new Vector3( 0f, 1f, ahead * ( 12f + 20f * ( i % 3 ) ) ), new Vector3( 40f, 3f, 20f ) );
                scene.Add<Rigidbody>( zone ).isKinematic = true;
                scene.Add<CarAiSpeedModifier>( zone, "triggerPosition", zones[i] );
            }

            // The dashboard: the health gauge, and the body that shows the damage.
            var dash = scene.Object( "HealthGauge", player.transform, new Vector3( 0f, 0.9f, 0.6f ) );
            scene.Add<DamageUISlider>( dash,
                "ObjectHealth", health,
                "MaxHealthUIColor", new Color( 0f, 1f, 0f, 1f ), "LowHealthUIColor", new Color( 1f, 0f, 0f, 1f ),
                "HealthGaugeFrame", scene.Add<Image>( scene.Object( "Frame", dash.transform ) ),
                "HealthGaugeFill", scene.Add<Image>( scene.Object( "Fill", dash.transform ) ),
                "hitflashDuration", 0.5f );
            var paint = scene.Add<ChangeMaterials>( player.gameObject,
                "duration", 0.5f,
                "gameObjectWithMeshRenderer", body,
                "targetMaterials", new[] { new Material( (Shader)null ) { name = "Damaged" } } );
            Scene.On( health, "damaged", dash.GetComponent<DamageUISlider>().UpdateDamageUI );
            Scene.On( health, "damaged", paint.ChangeForDuration );
            Scene.On( health, "lowOnHealth", dash.GetComponent<DamageUISlider>().DamageUILowHealth );

            var rivals = new CarAiControl[6];
            for ( var i = 0; i < rivals.Length; i++ ) {
                var lane = ( i / 2 + 1 ) * 5f * ( i % 2 == 0 ? -1f : 1f );
                var rival = Car( scene, "Rival" + i, level.transform, new Vector3( lane, 0f, Start + 2f * ( i / 2 ) ), 50 );
                var target = scene.Object( "Rival" + i + "Line", level.transform, new Vector3( lane, 0f, 2100f ) );
                rivals[i] = scene.Add<CarAiControl>( rival.gameObject, "target", target.transform );
                scene.Add<CollisionDamage>( rival.gameObject, "damage", 250 );
                var table = Scene.Get<object>( scene.Add<CarAiSpeedModifierProperties>( rival.gameObject ), "locationData" );
                for ( var z = 0; z < zones.Length; z++ ) {
                    // In front of the player a rival eases off, behind it pushes on, never past the player's top speed.
                    // The table's rows are made here: its own initialiser made the table, so the rows were not filled.
                    var entry = Scene.Get<object>( table, zones[z].ToString() );
                    if ( entry == null ) {
                        entry = System.Activator.CreateInstance( table.GetType().GetField( zones[z].ToString(), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ).FieldType, true );
                        Scene.Set( table, zones[z].ToString(), entry );
                    }
                    Scene.Set( entry, "FullTorqueOverAllWheels", z < 3 ? 2000 - 300 * z : 2000 + 300 * ( z - 2 ) );
                    Scene.Set( entry, "TopSpeed", z < 3 ? 50 - 4 * z : 52 + 2 * ( z - 2 ) );
                }
            }

            // Targets over the road: gazed at, both guns fire at them; a shot-down one loses its model.
            for ( var i = 0; i < 3; i++ ) {
                var drone = scene.Object( "Drone" + i, level.transform, new Vector3( 0f, 1f, 100f + 70f * i ) );
                var box = scene.Add<BoxCollider>( drone );
                box.size = new Vector3( 2f, 2f, 0.5f );
                box.isTrigger = true;
                var model = scene.Object( "Model", drone.transform );
                scene.Add<MeshRenderer>( model );
                Scene.On( scene.Add<ObjectHealth>( drone, "totalHealth", 100 ), "died", () => model.SetActive( false ) );
                var gaze = scene.Add<LormerenGazeHandler>( drone,
                    "rayBasedProjectileLeft", left, "rayBasedProjectileRight", right,
                    "animator", crosshair, "spinSpeed", 2f, "delay", 0.5f,
                    "customDwellTime", 0.5f, "firingDuration", 1.5f, "firingCoolDown", 2f );
                Scene.On( gaze, "firingStart", () => muzzle.SetActive( true ) );
                Scene.On( gaze, "firingStop", () => muzzle.SetActive( false ) );
            }

            // The boss waits past the finish; its own clock eases to a stop on pause.
            var boss = scene.Object( "BossVehicle", level.transform, new Vector3( 12f, 0f, Finish + 40f ) );
            scene.Add<LocalClock>( boss, "globalClockKey", "Level" );
            scene.Add<WheelRotationBoss>( Model( scene, "BossWheel", boss.transform, new Vector3( 0f, 0.6f, 2f ) ), "scrollSpeed", new Vector2( 0f, 0.5f ) );

            var manager = scene.Add<LormerenGameManager>( scene.Object( "LormerenGameManager", level.transform ),
                "carUserControl", user, "carAiControls", rivals, "bossVehicle", boss );

            // The first car over the finish line ends the race; a wrecked car ends it too: the line goes, the player's
            // car stops and the player stands up.
            var line = Zone( scene, "FinishLine", level.transform, new Vector3( 0f, 1f, Finish ), new Vector3( 40f, 3f, 2f ) );
            Scene.On( scene.Add<FinishLine>( line, "gameManager", manager, "carUserControl", user ), "raceEnded", seat.Stand );
            Scene.On( health, "died", () => {
                line.SetActive( false );
                player.GetComponent<Rigidbody>().isKinematic = true;
                seat.Stand();
            } );
            Scene.On( health, "died", manager.Lose );

            App.GameMenus( scene );
        }

        /// <summary>A car: its body's box, four wheels (the front pair steering), a CarController and its downforce boost.</summary>
        private static CarController Car ( Scene scene, string name, Transform parent, Vector3 position, int topspeed ) {
            var go = scene.Object( name, parent, position );
            scene.Add<Rigidbody>( go ).mass = 1000f;
            // The body keeps to the level's time: it slows with it and holds still while the game is paused.
            scene.Add<Timeline>( go, "globalClockKey", "Level" );
            var box = scene.Add<BoxCollider>( go );
            box.center = new Vector3( 0f, 0.5f, 0f );
            box.size = new Vector3( 1.8f, 1f, 4f );
            var wheels = new WheelCollider[4];
            var names = new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" };
            for ( var i = 0; i < 4; i++ ) {
                var wheel = scene.Object( names[i], go.transform, new Vector3( i % 2 == 0 ? -0.8f : 0.8f, 0.4f, i < 2 ? 1.4f : -1.4f ) );
                wheels[i] = scene.Add<WheelCollider>( wheel );
                wheels[i].radius = 0.4f;
            }
            var controller = scene.Add<CarController>( go,
                "fullTorqueOverAllWheels", 2000f, "topspeed", (float)topspeed, "carDriveType", 2, "wheelColliders", wheels,
                "maximumSteerAngle", 30f, "steerHelper", 0.5f, "tractionControl", 0.5f, "downforce", 100f,
                "reverseTorque", 500f, "brakeTorque", 2000f, "slipLimit", 0.3f, "smoothSpeedDuration", 1f, "revRangeBoundary", 1f );
            scene.Add<CarDownForceModifierProperties>( go );
            var downForce = Scene.Get<object>( go.GetComponent<CarDownForceModifierProperties>(), "targetValueData" );
            Scene.Set( downForce, "downForce", 300 );
            Scene.Set( downForce, "seconds", 2 );
            return controller;
        }

        /// <summary>A blank model with two materials (the wheels scroll the second).</summary>
        private static GameObject Model ( Scene scene, string name, Transform parent, Vector3 position ) {
            var go = scene.Object( name, parent, position );
            scene.Add<MeshFilter>( go ).mesh = new Mesh();
            scene.Add<MeshRenderer>( go ).sharedMaterials = new[] { new Material( (Shader)null ) { name = "Rim" }, new Material( (Shader)null ) { name = "Tread" } };
            return go;
        }

        /// <summary>A trigger the gaze and the guns pass through.</summary>
        private static GameObject Zone ( Scene scene, string name, Transform parent, Vector3 position, Vector3 size ) {
            var go = scene.Object( name, parent, position );
            go.layer = IgnoreRaycast;
            var box = scene.Add<BoxCollider>( go );
            box.size = size;
            box.isTrigger = true;
            return go;
        }

        /// <summary>
        /// Stands in for the headset's place in the car: the kept camera rig rides at the driver's seat until the race
        /// ends, then goes back to where the menus are; the guns on the head go with the scene.
        /// </summary>
        public sealed class Seat : MonoBehaviour {
            [SerializeField] private Vector3 offset;
            [SerializeField] private GameObject guns;
            private Transform rig;

            public void Stand () {
                if ( rig == null ) return;
                rig.SetPositionAndRotation( Vector3.zero, Quaternion.identity );
                rig = null;
            }

            private void Awake () {
                rig = GameObject.Find( "PlayerRig" ).transform;
            }

            private void LateUpdate () {
                if ( rig != null ) rig.SetPositionAndRotation( transform.TransformPoint( offset ), transform.rotation );
            }

            private void OnDestroy () {
                Stand();
                Destroy( guns );
            }
        }
    }
}
