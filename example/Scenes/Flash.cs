using System.Collections.Generic;
using Chronos;
using Example.Host;
using Flash;
using Flash.VFX;
using LannoLor.Application.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes {

    /// <summary>
    /// Scene 4, Flash: a straight tunnel along z (eight floor panels around its axis), the runner on its axis with his
    /// body on the floor below, three obstacles (bottom at z 40, right wall at z 100, left wall at z 160), the rival
    /// Surge on his waypoints, the points HUD, the effects, and the tunnel's end at z 250, which ends the game.
    /// </summary>
    public static class Flash {

        /// <summary>The layer of the tunnel's panels: the runner's down ray looks for it.</summary>
        public const int TunnelLayer = 20;

        /// <summary>The distance from the tunnel's axis to its floor.</summary>
        public const float Radius = 4f;

        public static void Build ( Scene scene ) {
            LayerMask.SetLayerName( TunnelLayer, "FlashTunnel" );
            var manager = scene.Add<FlashManager>( scene.Object( "FlashManager" ) );
            // The pause handler waits on a clock the pause does not stop.
            var pause = scene.Object( "PauseHandler" );
            scene.Add<Timeline>( pause, "globalClockKey", "Root" );
            scene.Add<FlashPauseHandler>( pause, "FlashManagerRef", manager );

            var tunnel = Tunnel( scene );

            // The runner: his pivot on the tunnel's axis, his body (what hits things) on the floor below it.
            var runner = scene.Object( "Flash" );
            scene.Add<Timeline>( runner, "globalClockKey", "Level" );
            var body = scene.Object( "FlashBody", runner.transform, new Vector3( 0f, -Radius * 0.5f, 0f ) );
            scene.Add<BoxCollider>( body );
            scene.Add<Rigidbody>( body ).isKinematic = true;
            var controller = scene.Add<FlashController>( runner,
                "runningLayerMask", (LayerMask)( 1 << TunnelLayer ),
                "colliderObject", body.transform );
            var sphere = scene.Add<LightningSphere>( runner,
                "lineRenderers", new List<LineRenderer> {
                    scene.Add<LineRenderer>( scene.Object( "Bolt1", runner.transform ) ),
                    scene.Add<LineRenderer>( scene.Object( "Bolt2", runner.transform ) ) } );

            // The rival on his waypoints, striking the runner when he stumbles.
            var surge = scene.Object( "Surge", null, new Vector3( 0f, -Radius * 0.5f, -10f ) );
            scene.Add<Timeline>( surge, "globalClockKey", "Level" );
            var waypoints = new List<SphereCollider>();
            for ( var z = 30f; z <= 270f; z += 60f ) {
                var point = scene.Add<SphereCollider>( scene.Object( "Waypoint" + z, null, new Vector3( 0f, -Radius * 0.5f, z ) ) );
                point.isTrigger = true;
                point.radius = 2f;
                waypoints.Add( point );
            }
            var surgeController = scene.Add<SurgeController>( surge, "acceleration", 50f, "waypoints", waypoints );
            var strike = scene.Add<LightningStrike>( surge, "target", body.transform, "lineRenderer", scene.Add<LineRenderer>( surge ) );
            Scene.Set( manager, "flashController", controller );
            Scene.Set( manager, "surgeController", surgeController );

            var view = scene.Object( "NarrowView" );
            scene.Add<NarrowView>( view ).flashController = controller;

            var hud = scene.Object( "ScoreHUD", null, new Vector3( 0f, 1f, 2f ) );
            var score = scene.Add<ScoreManager>( hud );
            score.multiplierUI = scene.Add<Text>( scene.Object( "MultiplierText", hud.transform ) );
            score.finalScoreUI = scene.Add<Text>( scene.Object( "FinalScoreText", hud.transform ) );

            var hitFlash = scene.Object( "HitFlash" );
            var hitTrigger = scene.Add<FireAnimatorTrigger>( hitFlash, "animatorController", scene.Add<Animator>( hitFlash ) );

            Obstacle( scene, manager, "Obstacle1", new Vector3( 0f, -Radius * 0.5f, 40f ) );
            Obstacle( scene, manager, "Obstacle2", new Vector3( Radius * 0.5f, 0f, 100f ) );
            Obstacle( scene, manager, "Obstacle3", new Vector3( -Radius * 0.5f, 0f, 160f ) );

            // The tunnel's end: the runner and the rival stop, and the game ends a second later.
            var end = scene.Object( "TunnelEnd", null, new Vector3( 0f, 0f, 250f ) );
            var endTrigger = scene.Add<BoxCollider>( end );
            endTrigger.isTrigger = true;
            endTrigger.size = new Vector3( Radius * 2f, Radius * 2f, 2f );
            var delay = scene.Add<EventDelay>( end, "delay", 1f );
            Scene.On( delay, "unityEvent", manager.GameQuit );
            var reached = scene.Add<InteractionEvents>( end );
            reached.OnTriggerEnterEvent.AddListener( other => controller.StopRunning() );
            reached.OnTriggerEnterEvent.AddListener( other => surgeController.StopMovement() );
            reached.OnTriggerEnterEvent.AddListener( other => delay.StartDelay() );

            // The manager's events and the runner's, as the scene wires them.
            Scene.On( manager, "preGameStart", tunnel.StartScrolling );
            Scene.On( manager, "startGame", () => controller.RotationActive = true );
            Scene.On( manager, "startGame", controller.StartRunning );
            Scene.On( manager, "startGame", surgeController.StartMovement );
            Scene.On( manager, "startGame", score.ResetScore );
            Scene.On( manager, "startGame", () => sphere.StartLightning( 0.5f ) );
            Scene.On( manager, "gameQuit", () => tunnel.StopScrolling( false ) );
            Scene.On( manager, "gameQuit", () => sphere.StopLightning( true ) );
            Scene.On( controller, "onHitObject", score.PlayerCollided );
            Scene.On( controller, "onHitObject", () => hitTrigger.SetAnimatorTrigger( "hit" ) );
            Scene.On( controller, "onHitObject", strike.StrikeTarget );
            Scene.On( controller, "onFlashReset", surgeController.ResetToLast );

            App.GameMenus( scene );
        }

        /// <summary>Eight long panels around the z axis, their inner faces <see cref="Radius"/> from it; the texture scrolls.</summary>
        private static AnimateMaterial Tunnel ( Scene scene ) {
            var go = scene.Object( "Tunnel", null, new Vector3( 0f, 0f, 140f ) );
            for ( var i = 0; i < 8; i++ ) {
                var panel = scene.Object( "Panel" + i, go.transform );
                panel.layer = TunnelLayer;
                panel.transform.localRotation = Quaternion.Euler( 0f, 0f, i * 45f );
                panel.transform.localPosition = panel.transform.localRotation * new Vector3( 0f, -Radius - 0.25f, 0f );
                scene.Add<BoxCollider>( panel ).size = new Vector3( 3.5f, 0.5f, 300f );
            }
            scene.Add<MeshRenderer>( go ).sharedMaterial = new Material( (Shader)null ) { name = "TunnelMaterial" };
            scene.Add<Timeline>( go, "globalClockKey", "Level" );
            return scene.Add<AnimateMaterial>( go, "animationRate", new Vector2( 0f, 2f ) );
        }

        /// <summary>An obstacle: a trigger whose events a <see cref="FlashEvent"/> listens to.</summary>
        private static FlashEvent Obstacle ( Scene scene, FlashManager manager, string name, Vector3 position ) {
            var go = scene.Object( name, null, position );
            var trigger = scene.Add<BoxCollider>( go );
            trigger.isTrigger = true;
            trigger.size = new Vector3( 2f, 2f, 2f );
            scene.Add<InteractionEvents>( go );
            return scene.Add<FlashEvent>( go, "flashManager", manager );
        }
    }
}
