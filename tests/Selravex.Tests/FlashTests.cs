/*
 * Runs the tunnel game (scene 4) through scripted head, gaze and wait commands and checks
 * steering, speed, obstacles, the rival, the points multiplier, pause muting and the final score.
 * Most tests go through Load, which starts the program and opens the scene directly so the run
 * begins at once. The helper properties then read the runner's transform, its FlashController and
 * its roll. Points reads the private static score by reflection. The score and multiplier on
 * ScoreManager are static, and App.LastScore outlives a scene, so each test starts the program
 * afresh rather than relying on what an earlier test left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DarkTonic.MasterAudio;
using Example.Host;
using Flash;
using LannoLor.Application.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Scene = Example.Host.Scene;

namespace Selravex.Tests {

    /// <summary>Flash (scene 4, example/Scenes/Flash.cs): the tunnel run steered by the head, its obstacles and score.</summary>
    public class FlashTests : IDisposable {

        /// <summary>The invert toggles save to the preference file the example reads too: none outlives a test.</summary>
        public void Dispose () {
            // DeleteAll wipes every key, so the mute flag set at the end of the pause test goes
            // too, not just the invert toggles.
            PlayerPrefs.DeleteAll();
        }

        #region The job, from the hub

        [Fact]
        public void RunningTheTunnelFromTheHubScoresTheShareOfObstaclesAvoided () {
            // The commands go through login, the Flash button and the Go button, then yaw the head
            // 30 degrees for 1.5 s.
            Play.Start( "wait 1", "look LoginButton 2", "wait 1", "look FlashButton 2", "head 0 0 0 2", "wait 2",
                "look GoButton 3", "wait 3", "head 30 0 0 1.5" );
            var manager = UnityEngine.Object.FindObjectOfType<FlashManager>();
            // Turning the head right runs him up the right wall, past the obstacle on the floor.
            Assert.InRange( Runner.eulerAngles.z, 80f, 100f );

            Play.Do( "head 0 0 0 2", "wait 6" );

            // One of the three obstacles was hit, so the score below is the avoided share: 2 of 3
            // is 66.7, shown as 67.
            Assert.Equal( 1, manager.CollisionOccurrences );
            Assert.Equal( 3, manager.TotalPossibleCollisions );
            Assert.NotNull( GameObject.Find( "ScoreHomeButton" ) );
            Play.Do( "look ScoreHomeButton 3", "wait 1" );
            // Scene 0 is the hub, so the score button has left the game.
            Assert.Equal( 0, Play.Scene );
            Assert.True( App.LastScore.Win );
            Assert.Equal( 67, App.LastScore.EfficiencyValue );
        }

        #endregion

        #region Steering

        [Fact]
        public void InvertTogglesOnThePreLevelMenuTurnTheRunnerTheOtherWay () {
            Play.Start( "wait 1" );
            App.ApplicationManager.LoadGame( 4, 0 );
            Play.Do( "wait 3", "look InvertYawToggle 1.5", "look InvertRollToggle 1.5" );
            Assert.True( GameObject.Find( "InstructionInverted" ).activeInHierarchy );
            // Each toggle stores 1 when on.
            Assert.Equal( 1, PlayerPrefs.GetInt( "Flash.InvertedYaw" ) );
            Assert.Equal( 1, PlayerPrefs.GetInt( "Flash.InvertedRoll" ) );

            Play.Do( "look GoButton 3", "wait 3", "head 30 0 0 1" );
            var yawed = Roll;
            Play.Do( "head 0 0 30 1" );

            // Under inverted yaw, the 30-degree turn that gives a positive roll in the uninverted
            // test lands between -50 and -70.
            Assert.InRange( yawed, -70f, -50f );
            Assert.InRange( Roll - yawed, -70f, -50f );
        }

        [Fact]
        public void YawAndRollTurnTheRunnerOnlyBeyondTheirDeadZonesAndAddUp () {
            Load();
            // Ten degrees each of yaw and roll stay inside both dead zones, so the roll holds at
            // zero.
            Play.Do( "head 10 0 10 1" );
            Assert.Equal( 0f, Roll, 3 );
            // Yaw 30 and roll -30 cancel each other out, which is how the two add up rather than
            // one overriding the other.
            Play.Do( "head 30 0 -30 1" );
            Assert.Equal( 0f, Roll, 3 );

            // Each is capped at 25 degrees and counts half: 12.5 a side, reached at a tenth of the way a frame.
            Play.Do( "head 40 0 0 1" );
            var yawed = Roll;
            Play.Do( "head 30 0 30 0.5" );

            // The yaw alone turns him 55 to 70 degrees; the roll then adds a similar amount on top
            // of it.
            Assert.InRange( yawed, 55f, 70f );
            Assert.InRange( Roll - yawed, 50f, 70f );
        }

        #endregion

        #region Running

        [Fact]
        public void RunnerSpeedsUpToHisTopSpeedOnTheFloorWithTheRivalAndEffectsUnderWay () {
            Load();
            // Round to the tunnel's top, clear of the obstacles.
            Play.Do( "head 30 0 0 2.9", "head 0 0 0 0.1" );
            var body = GameObject.Find( "FlashBody" ).transform;
            var surge = GameObject.Find( "Surge" ).transform;
            var sphere = GameObject.Find( "Bolt1" ).GetComponent<LineRenderer>();
            var tunnel = GameObject.Find( "Tunnel" ).GetComponent<Renderer>().sharedMaterial;
            var view = GameObject.Find( "NarrowView" ).transform;

            // Half way between the axis and the wall, turned to stand on it.
            Assert.Equal( Example.Scenes.Flash.Radius * 0.5f, Vector3.Distance( body.position, Runner.position ), 1 );
            // At the top of the tunnel the body is upside down, 180 degrees to within 5.
            Assert.Equal( 180f, body.eulerAngles.z, 5f );
            // The rival is well ahead along the tunnel by now.
            Assert.InRange( surge.position.z, 100f, 160f );
            Assert.Equal( 3, sphere.positionCount );
            // The local-space bolts start at the runner's own origin, wherever he is along the tunnel.
            Assert.InRange( Scene.Get<Vector3[]>( Runner.GetComponent<Flash.VFX.LightningSphere>(), "points" )[0].magnitude, 0f, 1.01f );
            // The tunnel texture's vertical offset scrolls as he runs, so a value past 5 shows
            // that it has moved.
            Assert.True( tunnel.GetTextureOffset( "_MainTex" ).y > 5f );
            // The narrow-view effect is placed exactly on the main camera.
            Assert.Equal( Camera.main.transform.position, view.position );
            Assert.Equal( 3f, view.localScale.z );

            Play.Do( "wait 2.5" );
            // Another 2.5 s at full acceleration reaches the cap of 75.
            Assert.Equal( 75f, Controller.CurrentSpeed );
        }

        [Fact]
        public void WithoutFloorBelowTheRunnerLogsItAndKeepsRunning () {
            Load();
            Play.Do( "wait 0.5" );
            var log = Play.Logged( () => {
                // At z -100 there is no floor under him.
                Controller.ResetFlash( -100f );
                Play.Do( "wait 0.5" );
            } );

            Assert.Contains( "Flash Controller :: Lost Floor", log );
            // Half a second later he has moved forward from -100 to between -99 and -90, so the
            // lost floor neither stops nor resets him.
            Assert.InRange( Runner.position.z, -99f, -90f );
        }

        [Fact]
        public void ReachingTheTunnelsEndStopsTheRunAndEndsTheGameASecondLater () {
            Load();
            Play.Do( "head 30 0 0 1", "head 0 0 0 0.1" );
            while ( Runner.position.z < 248f ) Engine.Step();
            Play.Do( "wait 0.2" );
            var stopped = Runner.position.z;
            var surge = GameObject.Find( "Surge" ).transform.position;

            // At 0.9 s after the end, neither the runner nor the rival has moved and no score has
            // been set yet.
            Play.Do( "wait 0.7" );
            Assert.Null( App.LastScore );
            Assert.Equal( stopped, Runner.position.z );
            Assert.Equal( surge, GameObject.Find( "Surge" ).transform.position );

            // By 1.1 s the game has ended; the score is the same 67 as the hub run.
            Play.Do( "wait 0.2" );
            Assert.True( App.LastScore.Win );
            Assert.Equal( 67, App.LastScore.EfficiencyValue );
        }

        #endregion

        #region Obstacles

        [Fact]
        public void HittingAnObstacleSlowsTheRunnerCountsItAndSetsOffTheHitEffects () {
            var manager = Load();
            Play.Do( "wait 1" );
            var before = 0f;
            // Stepping frame by frame keeps the speed of the frame just before the hit.
            while ( manager.CollisionOccurrences == 0 ) {
                before = Controller.CurrentSpeed;
                Engine.Step();
            }

            // Less the obstacle's 20, plus one frame's acceleration.
            Assert.Equal( before - 20f + 15f * 0.02f, Controller.CurrentSpeed, 3 );
            Assert.True( GameObject.Find( "HitFlash" ).GetComponent<Animator>().GetBool( "hit" ) );
            Assert.True( GameObject.Find( "Surge" ).GetComponent<LineRenderer>().positionCount >= 2 );
            Play.Do( "wait 1.1" );
            // After 1.1 s the rival's hit line has been cleared to no points.
            Assert.Equal( 0, GameObject.Find( "Surge" ).GetComponent<LineRenderer>().positionCount );
        }

        [Fact]
        public void AResettingObstacleSendsTheRunnerBackAndTheRivalToHisLastWaypoint () {
            var manager = Load();
            var obstacle = GameObject.Find( "Obstacle1" ).GetComponent<FlashEvent>();
            // Setting the obstacle's private fields makes this hit a resetting one that sends him
            // back 20.
            Scene.Set( obstacle, "reset", true );
            Scene.Set( obstacle, "resetZPosition", -20f );
            Play.Do( "wait 1", "head 30 0 0 0.3", "head 0 0 0 0.1" );
            var z = 0f;
            while ( manager.CollisionOccurrences == 0 ) {
                z = Runner.position.z;
                Engine.Step();
            }

            // He ends 18 to 20 behind where he was hit: the 20 back, less up to 2 of forward
            // movement in that frame.
            Assert.InRange( Runner.position.z, z - 20f, z - 18f );
            // The reset also turns him upright again.
            Assert.Equal( Quaternion.identity, Runner.rotation );
            // The rival is put back on his last waypoint, around z 90.
            Assert.InRange( GameObject.Find( "Surge" ).transform.position.z, 90f, 93f );
            Play.Do( "wait 0.2" );
            Assert.True( Runner.position.z > z - 18f );
            // The rival carries on to his next waypoint, not back to his first.
            Assert.InRange( GameObject.Find( "Surge" ).transform.position.z, 95f, 105f );
        }

        [Fact]
        public void RivalResetBeforeHisFirstWaypointOrAfterHisLastCarriesOnAndCanStartAgain () {
            Play.Start();
            // Loading without a wait, then a single step, lets the waypoint list be replaced
            // before the rival starts moving along it.
            SceneManager.LoadScene( 4 );
            Engine.Step();
            var surge = GameObject.Find( "Surge" ).GetComponent<SurgeController>();
            Scene.Set( surge, "waypoints", new List<SphereCollider> {
                GameObject.Find( "Waypoint30" ).GetComponent<SphereCollider>(), GameObject.Find( "Waypoint90" ).GetComponent<SphereCollider>() } );
            Play.Do( "wait 0.1" );

            // Before any waypoint is reached he stays where he is and runs on.
            surge.ResetToLast();
            Play.Do( "wait 2.5" );
            // After 2.5 s he has reached the second waypoint at 90, to one decimal.
            Assert.Equal( 90f, surge.transform.position.z, 1 );

            // Done with his waypoints, a new start runs them again from the first.
            surge.StartMovement();
            Play.Do( "wait 0.2" );
            // 0.2 s after the restart he is between 75 and 85, on his way from 90 back to the
            // first waypoint.
            Assert.InRange( surge.transform.position.z, 75f, 85f );

            // With every waypoint reached, a reset puts him back on the last, where he stays.
            Play.Do( "wait 3" );
            // The 5-unit nudge forward makes the reset below visibly put him back on 90.
            surge.transform.position += Vector3.forward * 5f;
            surge.ResetToLast();
            Play.Do( "wait 0.2" );
            Assert.Equal( 90f, surge.transform.position.z );
        }

        [Fact]
        public void AnObstacleWithoutItsManagerIsNeitherCountedNorHit () {
            var manager = Load();
            var go = new GameObject( "LooseObstacle" );
            // The object stays inactive while its components are added, so none of them wake until
            // SetActive(true) below.
            go.SetActive( false );
            // The obstacle sits on the floor, half the radius below the axis and 10 along the
            // tunnel, in the runner's path.
            go.transform.position = new Vector3( 0f, -Example.Scenes.Flash.Radius * 0.5f, 10f );
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.AddComponent<InteractionEvents>();
            go.AddComponent<FlashEvent>();

            var log = Play.Logged( () => go.SetActive( true ) );
            Play.Do( "wait 1.5" );

            Assert.Contains( "LooseObstacle :: Missing FlashManager", log );
            // Past z 12, he has run through it without being slowed or reset.
            Assert.True( Runner.position.z > 12f );
            Assert.Equal( 0, manager.CollisionOccurrences );
            // The loose obstacle is not added to the total of three.
            Assert.Equal( 3, manager.TotalPossibleCollisions );
        }

        #endregion

        #region Rival, points and pause

        [Fact]
        public void RivalWithoutWaypointsLogsItAndStops () {
            Play.Start();
            SceneManager.LoadScene( 4 );
            Engine.Step();
            var surge = GameObject.Find( "Surge" ).GetComponent<SurgeController>();
            // An empty list sends the rival straight into the logged failure.
            Scene.Set( surge, "waypoints", new List<SphereCollider>() );

            var log = Play.Logged( () => Play.Do( "wait 0.5" ) );

            Assert.Contains( "Waypoints are empty Surge", log );
            Assert.False( surge.enabled );
            // He stays at his starting z of -10.
            Assert.Equal( -10f, surge.transform.position.z );
        }

        [Fact]
        public void PointsMultiplierClimbsItsLadderFiveSecondsAfterTheStartAndAHitRestartsIt () {
            Load();
            var score = GameObject.Find( "ScoreHUD" ).GetComponent<ScoreManager>();
            // Shortening the waits to 1, 2 and 3 s puts each rung of the ladder one second after
            // the last.
            score.firstMultiplierWait = 1f;
            score.secondMultiplierWait = 2f;
            score.thirdMultiplierWait = 3f;
            var multiplier = score.multiplierUI;
            // With the 0.06 s of Load this is just under 6 s: the five-second start plus the first
            // wait of 1, so the x2 is not yet shown.
            Play.Do( "head 30 0 0 2.9", "head 0 0 0 3" );
            Assert.Equal( "", multiplier.text );
            Play.Do( "wait 0.1" );
            Assert.Equal( "x2", multiplier.text );
            Play.Do( "wait 1" );
            Assert.Equal( "x4", multiplier.text );
            Play.Do( "wait 1" );
            Assert.Equal( "x8", multiplier.text );
            Assert.Equal( 8, ScoreManager.scoreMultiplier );
            Assert.True( Points > 0f );

            // Invoking the hit event directly drops the multiplier back to 1 without needing an
            // obstacle.
            Controller.OnHitObject.Invoke();
            Assert.Equal( "", multiplier.text );
            Assert.Equal( 1, ScoreManager.scoreMultiplier );
            // After the reset, the first wait of 1 s brings x2 back.
            Play.Do( "wait 1.1" );
            Assert.Equal( "x2", multiplier.text );

            // A reset mid-run holds the points at zero until its own five-second countdown ends.
            score.ResetScore();
            Play.Do( "wait 4.9" );
            // At 4.9 s the reset's countdown has not finished, so no points have been added.
            Assert.Equal( 0f, Points );
            Play.Do( "wait 0.2" );
            Assert.True( Points > 0f );
        }

        [Fact]
        public void PausingStopsTheRunAndMutesAfterHalfASecondUnlessThePlayerMutedAudio () {
            Load();
            var source = Hum();
            // At 0.3 s into the pause the sound still plays; by 0.5 s it is muted.
            Play.Do( "look PauseButton 1.6", "wait 0.3" );
            Assert.False( source.mute );
            Play.Do( "wait 0.2" );
            Assert.True( source.mute );
            // Once paused, the runner stays where he is for the next half second.
            Play.Do( "wait 1" );
            var z = Runner.position.z;
            Play.Do( "wait 0.5" );
            Assert.Equal( z, Runner.position.z );

            Play.Do( "look ResumeButton 2" );
            Assert.False( source.mute );

            // A resume within the half second cancels the mute still to come.
            var menu = UnityEngine.Object.FindObjectOfType<Common.UI.UIPauseMenu>();
            // Opening and closing the menu directly, 0.2 s apart, falls inside the half-second
            // delay.
            menu.Open = true;
            Play.Do( "wait 0.2" );
            menu.Open = false;
            Play.Do( "wait 1" );
            Assert.False( source.mute );

            // A player who muted the game stays muted on resume.
            Play.Start();
            PlayerPrefs.SetInt( "Belrarex.Mute", 1 );
            SceneManager.LoadScene( 4 );
            Play.Do( "wait 0.06" );
            source = Hum();
            // Pausing and resuming must leave the player's own mute in place.
            Play.Do( "look PauseButton 2", "wait 1", "look ResumeButton 2" );
            Assert.True( source.mute );
        }

        #endregion

        #region Helpers

        private static Transform Runner {
            get { return GameObject.Find( "Flash" ).transform; }
        }

        /// <summary>The points scored so far in the run.</summary>
        private static float Points {
            // The field is static, so GetValue takes null for the instance.
            get { return (float)typeof( ScoreManager ).GetField( "currentPlayerScore", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static ).GetValue( null ); }
        }

        private static FlashController Controller {
            get { return Runner.GetComponent<FlashController>(); }
        }

        /// <summary>The runner's turn around the tunnel, -180 to 180 degrees.</summary>
        private static float Roll {
            // DeltaAngle maps the 0 to 360 euler angle onto -180 to 180: 300 becomes -60.
            get { return Mathf.DeltaAngle( 0f, Runner.eulerAngles.z ); }
        }

        /// <summary>Loads the scene straight, as the engine would without the hub: the game begins at once.</summary>
        private static FlashManager Load () {
            Play.Start();
            SceneManager.LoadScene( 4 );
            // The short wait lets the loaded scene wake and start its run.
            Play.Do( "wait 0.06" );
            return UnityEngine.Object.FindObjectOfType<FlashManager>();
        }

        /// <summary>A sound group of the scene's, wired as the scene's audio would be.</summary>
        private static AudioSource Hum () {
            var source = new GameObject( "TunnelHum" ).AddComponent<AudioSource>();
            // Registered under the FlashTunnel event, the source is reached by the pause muting
            // like the scene's own sound.
            MasterAudio.WireCustomEvent( "FlashTunnel", source );
            return source;
        }


        #endregion
    }
}
