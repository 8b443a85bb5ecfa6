/*
 * Checks the small shared prop components in the example's scenes: material and light effects,
 * motion and lifetime helpers, gaze buttons, pooled effects and enemy dissolves, and how each
 * behaves when its parts are missing. Scene tests start the program through Play.Start, or use
 * Load to jump to a build index. Component tests call Engine.Reset, build bare GameObjects, and
 * move time on with Engine.Step or Engine.Run. Material reads the renderer's material property,
 * and Materials its shared array. Count counts the console log lines that contain a text, so the
 * tests can check how many errors or exceptions were logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelraRex;
using Chronos;
using Common;
using LannoLor.Application.Pools;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Selravex.Tests {

    /// <summary>The small shared components where the example's scenes place them (example/Scenes/Props.cs).</summary>
    public class PropsTests {

        #region Through the scenes

        [Fact]
        public void EffectsChangeTheirMaterialsLinesAndLightOverTime () {
            // The whole startup is logged, so the error checks at the end also cover the props'
            // first frames.
            var log = Play.Logged( () => Play.Start( "wait 1" ) );

            Assert.Equal( 0.5f, Material( "ScrollingSparks" ).GetTextureOffset( "_MainTex" ).x, 3 );
            Assert.Equal( 0.25f, Material( "ScrollingPanel" ).GetTextureOffset( "_MainTex" ).y, 3 );
            Assert.Equal( 0.5f, Material( "FadingPanel" ).GetColor( "_TintColor" ).a, 2 );
            var rim = Materials( "RimOrb" );
            Assert.Equal( 3f, rim[0].GetFloat( "_RimPower" ), 2 );
            Assert.Equal( -10f, rim[1].GetTextureOffset( "_MainTex" ).y, 2 );
            Assert.Equal( 11f, Material( "HeadLight" ).GetFloat( "_Rim" ), 2 );
            Assert.Equal( 5f, Material( "Atmosphere" ).GetFloat( "_Size" ), 2 );
            Assert.All( Materials( "Wreck" ), m => Assert.Equal( 0.5f, m.GetFloat( "_DissolveAmount" ), 2 ) );
            // A texture scale of 0.25 on x gives a sheet four frames across.
            Assert.Equal( 0.25f, Material( "Flipbook" ).mainTextureScale.x, 3 );
            Assert.Equal( -0.5f, Material( "BackdropPanel" ).mainTextureOffset.y, 1 );
            var light = GameObject.Find( "TrailLight" ).GetComponent<Light>();
            Assert.Equal( 7f, light.range );
            // The light's intensity is only checked to lie inside a range, not at an exact value.
            Assert.InRange( light.intensity, 1.5f, 2f );
            var line = GameObject.Find( "Lightning" ).GetComponent<LineRenderer>();
            // Five points make the lightning's polyline.
            Assert.Equal( 5, line.positionCount );
            Assert.StartsWith( "Bolt", line.sharedMaterial.name );
            var depth = GameObject.Find( "DepthCamera" ).GetComponent<Camera>();
            Assert.Equal( 80f, depth.farClipPlane );
            Assert.Equal( DepthTextureMode.Depth, depth.depthTextureMode );
            Assert.NotNull( GameObject.Find( "Grid" ).GetComponent<MeshFilter>().mesh );

            // The grid fades cell by cell (20 corners, 0.1 s each), then goes.
            log += Play.Logged( () => Play.Do( "wait 1.5" ) );
            // 20 corners at 0.1 s each take 2 s. By 2.5 s in all, the grid is gone.
            Assert.Null( GameObject.Find( "Grid" ) );
            Assert.DoesNotContain( "Exception", log );
            // The log checks match any line containing the words, wherever they appear.
            Assert.DoesNotContain( "Error", log );
        }

        [Fact]
        public void MotionHelpersTurnMoveAndScaleTheirObjects () {
            Play.Start( "wait 1" );

            // After 1 s the spinner has turned to 90 degrees.
            Assert.Equal( 90f, GameObject.Find( "Spinner" ).transform.eulerAngles.y, 1 );
            Assert.InRange( GameObject.Find( "Mover" ).transform.localPosition.x, 0.5f, 1f );
            Assert.InRange( GameObject.Find( "WindUp" ).transform.localScale.x, 1.5f, 2f );
            Assert.Equal( 50f, GameObject.Find( "Dial" ).transform.localEulerAngles.z, 1 );
            var eye = Camera.main.transform.position;
            var turret = GameObject.Find( "Turret" ).transform;
            // y is flattened so that only the turret's turn about the vertical axis is compared.
            // The sign, by contrast, must face the eye fully.
            var flat = eye - turret.position;
            flat.y = 0f;
            Assert.True( Vector3.Angle( turret.forward, flat ) < 1f );
            var sign = GameObject.Find( "Sign" ).transform;
            Assert.True( Vector3.Angle( sign.forward, eye - sign.position ) < 1f );
        }

        [Fact]
        public void LifetimeHelpersDestroyAndSwitchObjectsAtTheirMoment () {
            Play.Start( "wait 1" );

            // GameObject.Find skips inactive objects, so null here means the object is inactive or
            // has been destroyed.
            Assert.Null( GameObject.Find( "Switcher" ) );
            Assert.True( GameObject.Find( "Lamp" ).GetComponent<Light>().enabled );
            Assert.False( GameObject.Find( "Beacon" ).GetComponent<Light>().enabled );
            Assert.NotNull( GameObject.Find( "Hidden" ) );
            Assert.Null( GameObject.Find( "Follower" ) );
            // The Follower child is gone while its Followers parent remains.
            Assert.NotNull( GameObject.Find( "Followers" ) );
            Assert.NotNull( GameObject.Find( "Burst" ) );
            Assert.NotNull( GameObject.Find( "Debris" ) );

            Play.Do( "wait 0.6" );
            // Burst is gone by 1.6 s, but Debris lasts beyond that and has gone by 3.1 s.
            Assert.Null( GameObject.Find( "Burst" ) );
            Assert.NotNull( GameObject.Find( "Debris" ) );

            Play.Do( "wait 1.5" );
            Assert.Null( GameObject.Find( "Debris" ) );
        }

        [Fact]
        public void GazeButtonTogglesTheDoorOpensTheLinkAndPutsTheTrailAway () {
            var log = Play.Logged( () => Play.Start( "wait 1", "look PropsButton 2" ) );

            Assert.True( GameObject.Find( "Door" ).GetComponent<Animator>().GetBool( "Open" ) );
            // The link is only seen in the console log, where OpenURL writes the address it was
            // given.
            Assert.Contains( "OpenURL https://example.com/credits", log );
            Assert.NotNull( GameObject.Find( "Trail" ) );

            Play.Do( "wait 2" );
            // The trail is put away within 2 s of the button.
            Assert.Null( GameObject.Find( "Trail" ) );
        }

        [Fact]
        public void CyborgWreckDissolvesAndArmsLagTheHead () {
            Load( 1 );
            Play.Do( "wait 0.5" );
            // Half a second into the dissolve, the amount is just under 0.5.
            Assert.InRange( Material( "DissolvingDrone" ).GetFloat( "_DissolveAmount" ), 0.45f, 0.5f );

            var arms = GameObject.Find( "CyborgArms" ).transform;
            var head = Camera.main.transform;
            var start = Quaternion.Angle( arms.rotation, head.rotation );
            Play.Do( "head 40 0 0 0.2" );
            var lag = Quaternion.Angle( arms.rotation, head.rotation );
            // After a 40-degree head turn lasting 0.2 s, the arms trail by between 5 and 35
            // degrees.
            Assert.InRange( lag, 5f, 35f );
            Assert.NotEqual( start, lag );
            Play.Do( "wait 3" );
            Assert.Equal( 1f, Material( "DissolvingDrone" ).GetFloat( "_DissolveAmount" ), 2 );
            // Three seconds later the dissolve is complete and the arms are within 1 degree of the
            // head.
            Assert.True( Quaternion.Angle( arms.rotation, head.rotation ) < 1f );
        }

        [Fact]
        public void PooledHitEffectPlaysThenGoesBackToItsPool () {
            Load( 3 );
            var fx = GameObject.Find( "PropsHitFX" );
            // Loading scene 3 plays the hit effect at once.
            Assert.True( fx.GetComponent<ParticleSystem>().isPlaying );

            Play.Do( "wait 2.6" );
            Assert.False( fx.activeSelf );

            var pool = GameObject.Find( "PropsFXPool" ).GetComponent<Pool>();
            // The pool gives back the same deactivated effect, and it plays again from the start.
            Assert.Same( fx, pool.Spawn( Vector3.one, Quaternion.identity ) );
            Assert.True( fx.GetComponent<ParticleSystem>().isPlaying );
            Play.Do( "wait 2.6" );
            Assert.False( fx.activeSelf );
        }

        [Fact]
        public void EnemiesDissolveInAndOutOnTheLevelClock () {
            Load( 5 );
            Play.Do( "wait 0.5" );
            Assert.Equal( -0.5f, Material( "EmergingEnemy" ).GetFloat( "_DissolveColorAmount" ), 2 );
            Assert.Equal( 0.5f, Material( "DissolvingEnemy" ).GetFloat( "_DissolveAmount" ), 2 );

            Play.Do( "wait 2" );
            Assert.Equal( 1f, Material( "EmergingEnemy" ).GetFloat( "_DissolveColorAmount" ), 2 );
            Assert.Equal( 1f, Material( "DissolvingEnemy" ).GetFloat( "_DissolveAmount" ), 2 );

            // Reused from a pool: switched off and on, the dissolve starts again from nothing.
            var dying = GameObject.Find( "DissolvingEnemy" );
            dying.SetActive( false );
            // Turning the enemy off resets its dissolve to 0 at once, before it is turned on
            // again.
            Assert.Equal( 0f, dying.GetComponent<SkinnedMeshRenderer>().material.GetFloat( "_DissolveAmount" ) );
            dying.SetActive( true );
            Play.Do( "wait 0.5" );
            Assert.Equal( 0.5f, Material( "DissolvingEnemy" ).GetFloat( "_DissolveAmount" ), 2 );
        }

        #endregion

        #region Rules and error paths

        [Fact]
        public void TimelineDrivenPropsHoldWhileTheirClockStopsAndFrameDrivenOnesGoOn () {
            Play.Start( "wait 0.5" );
            // Only the clock keyed "UI" is stopped. Other clocks keep running.
            var clock = UnityEngine.Object.FindObjectsOfType<GlobalClock>().First( c => c.key == "UI" );
            clock.localTimeScale = 0f;
            // One tick lets the stopped clock take effect before the values are sampled.
            Play.Do( "wait 0.1" );
            var panel = Material( "ScrollingPanel" ).GetTextureOffset( "_MainTex" );
            var spin = GameObject.Find( "Spinner" ).transform.eulerAngles.y;
            var dial = GameObject.Find( "Dial" ).transform.localEulerAngles.z;

            Play.Do( "wait 1" );

            Assert.Equal( panel, Material( "ScrollingPanel" ).GetTextureOffset( "_MainTex" ) );
            Assert.Equal( spin, GameObject.Find( "Spinner" ).transform.eulerAngles.y );
            // The frame-driven dial goes on by its 50 degrees a second (see MotionHelpers), so it
            // gains 50 over the 1-second wait.
            Assert.Equal( dial + 50f, GameObject.Find( "Dial" ).transform.localEulerAngles.z, 1 );
            // Without the timeline's clock the grid's fade holds, so it is still there.
            Assert.NotNull( GameObject.Find( "Grid" ) );
        }

        [Fact]
        public void PropsWithoutTheirPartsLogTheirErrors () {
            // A reset engine without App.Start leaves no scene or timeline around these bare
            // objects.
            Engine.Reset();
            var log = Play.Logged( () => {
                var loose = new GameObject( "Loose" );
                // A material with a null shader gives ScrollUV a renderer without the parts it
                // needs.
                loose.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material( (Shader)null ) };
                loose.AddComponent<ScrollUV>();
                loose.AddComponent<Rotator>();
                new GameObject( "Bare" ).AddComponent<HeadLight_FadePulse>();
                new GameObject( "Switch" ).AddComponent<AnimatorBoolSwitch>().AnimatorBoolTrue();
                new GameObject( "Link" ).AddComponent<OpenURL>().openURL( "" );
                Engine.Step();
            } );

            // Exactly two log lines report a missing timeline.
            Assert.Equal( 2, Count( log, "Error: Missing timeline" ) );
            Assert.Contains( "Error: Can't find Rend node", log );
            Assert.Contains( "No Animator Controller found on Switch", log );
            // An empty address is not passed on to OpenURL.
            Assert.DoesNotContain( "OpenURL", log );
            // After logging, the timeline's users fail on every frame.
            Assert.Contains( "NullReferenceException", log );
        }

        [Fact]
        public void LifetimeHelpersOnTheirEdges () {
            Engine.Reset();
            var log = Play.Logged( () => {
                // No particle system: never destroyed.
                new GameObject( "Smoke" ).AddComponent<ParticleDestroyer>();
                // A Rigidbody on the object itself: it turns itself off.
                var self = new GameObject( "Leader" );
                // Gravity is turned off so that the object stays in place and only the component's
                // own effect is tested.
                self.AddComponent<Rigidbody>().useGravity = false;
                self.AddComponent<TurnOffFollowers>();
                // A component in both lists ends up off.
                var light = new GameObject( "Torch" ).AddComponent<Light>();
                var both = new GameObject( "Both" );
                // The object is kept inactive while the lists are filled. Its activation then runs
                // the switch with both lists set.
                both.SetActive( false );
                var switcher = both.AddComponent<enableComponent>();
                switcher.enableComponents = new Behaviour[] { light };
                switcher.disableComponents = new Behaviour[] { light };
                both.SetActive( true );
                // A trail clearer without its trail fails when switched off.
                var trail = new GameObject( "Streak" );
                trail.AddComponent<ClearTrailRenderer>();
                // Half a second passes before the streak is turned off, followed by one step for
                // the switch-off to run.
                Engine.Run( 0.5f );
                trail.SetActive( false );
                Engine.Step();
            } );

            Assert.NotNull( GameObject.Find( "Smoke" ) );
            Assert.Null( GameObject.Find( "Leader" ) );
            Assert.False( GameObject.Find( "Torch" ).GetComponent<Light>().enabled );
            Assert.Null( GameObject.Find( "Both" ) );
            // Exactly one NullReferenceException is logged: the one from turning the streak off.
            Assert.Equal( 1, Count( log, "NullReferenceException" ) );
        }

        [Fact]
        public void AFlipbookWithMoreColumnsThanRowsMovesToTheNextRowOncePerPassAlongTheColumns () {
            Engine.Reset();
            var go = new GameObject( "Sheet" );
            go.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material( (Shader)null ) };
            var flipbook = go.AddComponent<AnimateTiledTexture>();
            // The sheet has 4 columns and 2 rows, giving offset steps of 0.25 on x and 0.5 on y.
            flipbook.columnsAndRows = new Vector2( 4f, 2f );
            flipbook.playbackSpeed = 8f;

            // 8 frames a second: at 0.7 s the sixth frame, column 1 of row 1.
            Engine.Run( 0.7f );
            // 0.7 s × 8 frames a second = 5.6, so frame 5 (the sixth). 5 mod 4 = column 1 and 5 /
            // 4 = row 1, which gives the offset (0.25, 0.5).
            Assert.Equal( new Vector2( 0.25f, 0.5f ), go.GetComponent<Renderer>().material.mainTextureOffset );
        }

        [Fact]
        public void AnimatorSwitchToggleKeepsItsOwnValue () {
            Engine.Reset();
            var go = new GameObject( "Gate" );
            // Kept inactive while it is configured, so the speed is applied when it turns on.
            go.SetActive( false );
            var animator = go.AddComponent<Animator>();
            var gate = go.AddComponent<AnimatorBoolSwitch>();
            gate.animatorController = animator;
            gate.parameter = "Open";
            gate.animationSpeed = 0.5f;
            go.SetActive( true );
            Assert.Equal( 0.5f, animator.speed );

            gate.AnimatorBoolTrue();
            gate.ToggleAnimatorBool();
            // AnimatorBoolTrue sets the animator, but the first toggle still gives true. The
            // toggle flips the switch's own value rather than reading the animator's.
            Assert.True( animator.GetBool( "Open" ) );
            gate.ToggleAnimatorBool();
            Assert.False( animator.GetBool( "Open" ) );
        }

        [Fact]
        public void RotateTowardsTargetWithoutTargetStaysStill () {
            Engine.Reset();
            var root = new GameObject( "Root" );
            // The parent has a Timeline but nothing gives the turret a target.
            root.AddComponent<Timeline>();
            var turret = new GameObject( "Idle" );
            turret.transform.SetParent( root.transform );
            turret.transform.rotation = Quaternion.Euler( 0f, 30f, 0f );
            var log = Play.Logged( () => {
                turret.AddComponent<RotateTowardsTarget>();
                Engine.Run( 0.5f );
            } );

            Assert.Equal( 30f, turret.transform.eulerAngles.y, 2 );
            // Nothing at all is logged, not even a warning.
            Assert.Equal( "", log );
        }

        [Fact]
        public void SingletonFirstInstanceWinsAndOnlyItClearsTheSlot () {
            Engine.Reset();
            var first = new GameObject( "First" ).AddComponent<Probe>();
            GameObject second = null;
            // The second instance is only checked through the logged error. It does not take the
            // Instance slot.
            var log = Play.Logged( () => second = new GameObject( "Second" ).AddComponent<Probe>().gameObject );

            Assert.Contains( "Error: Trying to instantiate a second instance of singleton class Probe", log );
            Assert.Same( first, Probe.Instance );

            UnityEngine.Object.Destroy( second );
            // Destroy takes effect at the end of the frame, so a step is needed before the slot is
            // checked.
            Engine.Step();
            Assert.Same( first, Probe.Instance );
            UnityEngine.Object.Destroy( first.gameObject );
            Engine.Step();
            // Only destroying the first instance empties the slot.
            Assert.False( Probe.IsInitialized );
        }

        [Fact]
        public void HelperRemapsCompareAndShuffleAsTheGamesUseThem () {
            // The value comes last: 5 on 0–10 maps to 50 on 0–100.
            Assert.Equal( 50f, HelperClass.remapRange( 0f, 10f, 0f, 100f, 5f ) );
            // The value 2 is clamped to the input's top, 1, which maps to 0 on the reversed 1-to-0
            // output. The value −2 clamps to 0, which maps to 1.
            Assert.Equal( 0f, HelperClass.remapRangeClamped( 0f, 1f, 1f, 0f, 2f ) );
            Assert.Equal( 1f, HelperClass.remapRangeClamped( 0f, 1f, 1f, 0f, -2f ) );
            Assert.True( HelperClass.nearlyEqual( 3f, -3f, 0.01f ) );
            // The vectors differ by 0.2 on y, beyond the 0.1 tolerance.
            Assert.False( HelperClass.nearlyEqual( new Vector3( 0f, 0f, 0f ), new Vector3( 0f, 0.2f, 0f ), 0.1f ) );
            // Both ends count as in range.
            Assert.True( 5.IsBetween( 5, 10 ) && 10.IsBetween( 5, 10 ) && !11.IsBetween( 5, 10 ) );
            var list = Enumerable.Range( 0, 20 ).ToList();
            list.Shuffle();
            // The order changes, while sorting gives back the same 20 numbers.
            Assert.NotEqual( Enumerable.Range( 0, 20 ), list );
            Assert.Equal( Enumerable.Range( 0, 20 ), list.OrderBy( i => i ) );
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A minimal subclass used only to observe Singleton's Instance and IsInitialized.
        /// </summary>
        private sealed class Probe : Singleton<Probe> { }

        /// <summary>Starts the program and loads a game scene straight away.</summary>
        private static void Load ( int scene ) {
            Play.Start();
            SceneManager.LoadScene( scene );
            Engine.Step();
            // Confirms the build index actually became active after the one step.
            Assert.Equal( scene, Play.Scene );
        }

        private static Material Material ( string name ) {
            // Reading the material property, which gives the renderer's own instance, so the
            // values the props set on it are the ones seen.
            return GameObject.Find( name ).GetComponent<Renderer>().material;
        }

        private static Material[] Materials ( string name ) {
            // The shared array is returned for objects whose materials sit at more than one index.
            return GameObject.Find( name ).GetComponent<Renderer>().sharedMaterials;
        }

        private static int Count ( string log, string text ) {
            // Counts lines, so two matches on one line count once.
            return log.Split( '\n' ).Count( l => l.Contains( text ) );
        }


        #endregion
    }
}
