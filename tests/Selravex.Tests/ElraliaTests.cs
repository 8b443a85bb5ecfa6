/*
 * Tests for the Elralia level that drive the running game with scripted text commands: "wait" lets
 * time pass, "look" holds the gaze on a named object, and "head" holds a head pose for some
 * seconds, with its last number as the duration. Each test then checks the hero, the boss, the
 * level, the score and the menus. xUnit builds a new instance for each test, so the constructor
 * resets the static demo flag and subscribes one goal listener, and Dispose unsubscribes it. Some
 * tests start at the menu scene and gaze through its buttons, while others use StartGame to load
 * the level directly. Scene.Get and Scene.Set read and write a component member by its name.
 */
using System;
using Chronos;
using Elralia;
using Elralia.Boss;
using Elralia.Environment;
using Elralia.EventsSystem;
using Elralia.FX;
using Elralia.Player;
using Example.Host;
using LannoLor.Common;
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using Xunit;

namespace Selravex.Tests {

    public class ElraliaTests : IDisposable {

        /// <summary>
        /// Kept in a field so that Dispose hands RemoveListener the very delegate instance that was
        /// added; a fresh lambda would be a different instance.
        /// </summary>
        private readonly EventsJunction.EventDelegate<BossAIPhaseGoalsEvent> onGoal;
        /// <summary>
        /// A value of -1 means no phase-goals event has arrived yet. Tests that need the goal
        /// compare it with 2, 8 or 90 seconds, so a missing event fails them.
        /// </summary>
        private float goalTime = -1f;

        public ElraliaTests () {
            // The flag is static, so it would otherwise carry over from one test into the next.
            ElraliaGameManager.isDemoComplete = false;
            // Records the boss's own Chronos Timeline time at the moment of the goal, so a paused
            // or slowed level clock shows in the measured time.
            onGoal = e => goalTime = UnityEngine.Object.FindObjectOfType<BossAI>().GetComponent<Timeline>().time;
            EventsJunction.instance.AddListener( onGoal );
        }

        public void Dispose () {
            EventsJunction.instance.RemoveListener( onGoal );
        }

        /// <summary>Loads the Elralia scene straight away: with no pre-level menu the game begins a frame later.</summary>
        private static void StartGame ( params string[] commands ) {
            // Play.Start is given no commands here. The scripted commands run only after the scene
            // load and a short wait.
            Play.Start();
            // Build index 3 is the level. Tests that return through the home button expect index
            // 0.
            SceneManager.LoadScene( 3 );
            Play.Do( "wait 0.1" );
            Play.Do( commands );
        }

        /// <summary>
        /// The hero is looked up by name on every access. After a second StartGame in one test,
        /// this finds the new scene's hero and not a destroyed one.
        /// </summary>
        private static PlayerControl Player {
            get { return GameObject.Find( "AM_Character" ).GetComponent<PlayerControl>(); }
        }

        private static BossAI Boss {
            get { return UnityEngine.Object.FindObjectOfType<BossAI>(); }
        }

        #region Jobs through the example's scene

        /// <summary>
        /// Starts from the menu: it gazes at login, at the level button and at go, swims for a
        /// second, and then looks at the goo.
        /// </summary>
        [Fact]
        public void DashingIntoBothWeakSpotsWinsWithTheEfficiencyOfTheChaseTime () {
            // The gaze steers the boosted hero into the boss's goo, which knocks it back; swimming straight on behind the
            // boss hits neither open weak spot.
            Play.Start( "wait 1", "look LoginButton 2", "wait 1", "look ElraliaButton 2", "wait 2", "look GoButton 3", "wait 4",
                "head 0 0 0 1", "look GooBlob(Clone) 1.6" );
            Assert.True( Scene.Get<bool>( Player, "knockedBack" ) );
            // Swims 27 seconds past the boss, long enough for the weak spots to open without being
            // hit.
            Play.Do( "head 0 0 0 27" );
            Assert.True( GameObject.Find( "WeakSpotA" ).GetComponent<Collider>().enabled );
            Assert.Equal( 0, Boss.numberOfHitsOnBoss );

            // The gaze on a spot charges; near the boss the charge finds the spot, the arms aim at it and it locks on;
            // the gaze's dwell dashes into it.
            Play.Do( "look WeakSpotA 5.5" );
            Assert.True( Player.charging );
            Assert.True( Scene.Get<bool>( Player, "dashTargetLocked" ) );
            Assert.Same( GameObject.Find( "WeakSpotA" ), Player.armsProceduralAnimation.currentTarget );
            Play.Do( "look WeakSpotA 0.4" );
            Assert.True( Player.dashing );
            Play.Do( "look WeakSpotA 1.5" );
            Assert.Equal( 1, Boss.numberOfHitsOnBoss );

            // The final 58-second wait lets the fight run to its end, so that the score is set.
            Play.Do( "head 0 0 0 22", "look WeakSpotB 3.6", "wait 58" );

            Assert.Equal( 2, Boss.numberOfHitsOnBoss );
            Assert.True( goalTime > 8f );
            Assert.True( App.LastScore.Win );
            // Efficiency is the worst completion time over the measured goal time, times 100 and
            // truncated to an int. For example, with a worst time of 90 and a goal time of 60, the
            // expected value is (int)150.0 = 150.
            Assert.Equal( (int)( ElraliaGameManager.worstCompletionTime / goalTime * 100 ), App.LastScore.EfficiencyValue );
            Assert.True( GameObject.Find( "ElraLiaScore" ).transform.Find( "WinView" ).gameObject.activeSelf );

            Play.Do( "look ScoreHomeButton 3", "wait 1" );
            Assert.Equal( 0, Play.Scene );
            // After going home, the rig is expected back at the origin.
            Assert.Equal( Vector3.zero, GameObject.Find( "PlayerRig" ).transform.position );
        }

        [Fact]
        public void WaitingAtThePreLevelMenuBeforeGoStillDrawsTheBossBackToTheChaseAndTimesOut () {
            // Waits 6 seconds at the pre-level menu instead of 2, so the boss's clock passes its
            // 8-second mark before go.
            Play.Start( "wait 1", "look LoginButton 2", "wait 1", "look ElraliaButton 2", "wait 6", "look GoButton 3", "wait 4",
                "head 0 0 0 8" );
            // Past its 8 s mark at the start, the boss drew back to 550 and closes in.
            Assert.InRange( Boss.GetComponent<BossMovement>().targetDistance, 500f, 549f );

            Play.Do( "head 0 0 0 78", "wait 20" );
            // With no hit, the goal comes at the 90-second timeout.
            Assert.True( goalTime >= 90f );
            Assert.False( App.LastScore.Win );
            Assert.True( GameObject.Find( "ElraLiaScore" ).transform.Find( "FailView" ).gameObject.activeSelf );
        }

        [Fact]
        public void PausingPausesTheGameSoundsAndTheResumePlaysThemOn () {
            Play.Start( "wait 1", "look LoginButton 2", "wait 1", "look ElraliaButton 2", "wait 2", "look GoButton 3", "wait 4" );
            var ambience = GameObject.Find( "SwimAmbience" ).GetComponent<AudioSource>();
            Assert.True( ambience.isPlaying );

            // The one-second wait lets the pause menu settle before the sound is checked.
            Play.Do( "look PauseButton 2", "wait 1" );
            Assert.False( ambience.isPlaying );

            Play.Do( "look ResumeButton 2", "head 0 0 0 1" );
            Assert.True( ambience.isPlaying );
            Assert.False( ambience.mute );

            // A resume within half a second of the pause: the sounds play on, not muted.
            var menu = UnityEngine.Object.FindObjectOfType<LannoLor.Application.UI.Pausing.AnimatedPauseMenu>();
            menu.Open = true;
            Play.Do( "wait 0.2" );
            menu.Open = false;
            Play.Do( "head 0 0 0 1" );
            Assert.True( ambience.isPlaying );
            Assert.False( ambience.mute );
        }

        [Fact]
        public void SwimmingAwayUntilTheBossEscapesShowsTheFailView () {
            // The head faces the opposite way (180) for 27 seconds, so the hero never reaches the
            // boss.
            StartGame( "head 180 0 0 27" );

            Assert.False( App.LastScore.Win );
            Assert.Equal( 0, App.LastScore.EfficiencyValue );
            Assert.Equal( 0, Boss.numberOfHitsOnBoss );
            var view = GameObject.Find( "ElraLiaScore" ).transform;
            Assert.True( view.Find( "FailView" ).gameObject.activeSelf );
            Assert.False( view.Find( "WinView" ).gameObject.activeSelf );
        }

        #endregion

        #region Swimming, steering, charging and dashing

        [Fact]
        public void HeroSwimsWhereTheHeadLooksAndTurnsOnlyByRollPastTheDeadzone () {
            StartGame( "head 0 0 0 1" );
            var hero = Player.transform;
            // Facing straight ahead, the hero moves forward along z and stays within half a unit
            // of the centre line in x.
            Assert.True( hero.position.z > 0f );
            Assert.InRange( hero.position.x, -0.5f, 0.5f );

            Play.Do( "head 0 0 10 1" );
            // A roll of 10 leaves the yaw at 0, while 30 turns it, so the deadzone lies between
            // these two values.
            Assert.Equal( 0f, hero.eulerAngles.y, 3 );

            Play.Do( "head 0 0 30 1" );
            var yaw = hero.eulerAngles.y;
            // eulerAngles wraps negative yaw into 0–360. A turn of -20 degrees, for example, reads
            // as 340, which falls in this range.
            Assert.InRange( yaw, 300f, 359f );
            // The rig turns together with the hero.
            Assert.True( GameObject.Find( "PlayerRig" ).transform.rotation == hero.rotation );

            Play.Do( "head 0 0 -30 2" );
            // Rolling the other way for 2 seconds swings the yaw back past 0 into small positive
            // angles.
            Assert.InRange( hero.eulerAngles.y, 1f, 60f );
        }

        [Fact]
        public void PausingMidSwimStopsHeroBossAndWorldGazeUntilTheGazedResume () {
            StartGame( "wait 2", "look PauseButton 2" );
            var raycaster = Camera.main.GetComponent<UnityEngine.EventSystems.PhysicsRaycaster>();
            // These behaviours are expected to be disabled while paused and enabled after the
            // resume; the gaze raycaster is one of them.
            Behaviour[] stopped = { Player, Boss.GetComponent<BossMovement>(), Boss, raycaster };
            // Unity's implicit bool conversion makes this check that Find returned a live object.
            Assert.True( GameObject.Find( "ResumeButton" ) );
            Assert.All( stopped, b => Assert.False( b.enabled ) );
            // Once the clocks are at 0 the hero's body holds still, and swims on after the resume.
            Play.Do( "look PauseButton 1" );
            var hero = Player.transform.position;
            Play.Do( "look PauseButton 3" );
            // Three more seconds of pause leave the position exactly unchanged.
            Assert.Equal( hero, Player.transform.position );

            // The game's objects between the eye and a menu button don't hide it.
            var inTheWay = new GameObject( "InTheWay" );
            // A collider placed halfway between the camera and the resume button still must not
            // block the gaze at it.
            inTheWay.AddComponent<BoxCollider>();
            inTheWay.transform.position = Vector3.Lerp( Camera.main.transform.position, GameObject.Find( "ResumeButton" ).transform.position, 0.5f );
            Play.Do( "look ResumeButton 2" );
            // GameObject.Find does not return inactive objects, so a closed panel reads as false.
            Assert.False( GameObject.Find( "PausePanel" ) );
            Assert.All( stopped, b => Assert.True( b.enabled ) );
            // After the resume the hero swims on, more than 10 units past where it was paused.
            Assert.True( Player.transform.position.z > hero.z + 10f );
        }

        [Fact]
        public void GazeOnAnOpenWeakSpotChargesItsClickDashesAndLookingAwayAborts () {
            StartGame();
            // Removing the attack trigger keeps its homing fish out of this test.
            UnityEngine.Object.Destroy( GameObject.Find( "BossAttackTrigger" ) );
            // At 8.2 seconds the weak spots are already open.
            Play.Do( "wait 8.2" );
            var hero = Player;
            var spot = GameObject.Find( "WeakSpotA" );
            Assert.True( spot.GetComponent<Collider>().enabled );
            // With the boss held still, the spot stays where the offsets below assume it is.
            Boss.GetComponent<BossMovement>().enabled = false;

            // Puts the hero 95 units behind and 10 units below the spot.
            hero.transform.position = spot.transform.position + new Vector3( 0f, -10f, -95f );
            Play.Do( "look WeakSpotA 0.2" );
            Assert.True( hero.charging );
            // A 60-degree yaw away for 0.1 seconds is enough to drop the charge.
            Play.Do( "head 60 0 0 0.1" );
            Assert.False( hero.charging );

            hero.transform.position = spot.transform.position + new Vector3( 0f, -10f, -95f );
            Play.Do( "look WeakSpotA 0.1" );
            // Simulates the gaze click directly, with no event data.
            spot.GetComponent<DashTarget>().OnPointerClick( null );
            Assert.True( hero.dashing );
            Assert.False( hero.charging );
            // During the dash the gaze raycaster is off.
            Assert.False( Camera.main.GetComponent<UnityEngine.EventSystems.PhysicsRaycaster>().enabled );
            // Unlike a charge, a dash survives a brief look away.
            Play.Do( "head 60 0 0 0.04" );
            Assert.True( hero.dashing );

            Play.Do( "look WeakSpotA 0.5" );
            Assert.Equal( 1, Boss.numberOfHitsOnBoss );
            Assert.False( hero.dashing );
            // The hit turns the spot's collider off at once, and the spot itself deactivates
            // within the next 2.1 seconds.
            Assert.False( spot.GetComponent<Collider>().enabled );
            Play.Do( "wait 2.1" );
            Assert.False( spot.activeSelf );
        }

        [Fact]
        public void ClosedWeakSpotsTakeNoGazeBeforeEightSeconds () {
            StartGame( "wait 1" );
            var spot = GameObject.Find( "WeakSpotA" );
            Assert.False( spot.GetComponent<Collider>().enabled );

            // 70 units is closer than the charging tests use, yet a closed spot still takes no
            // charge.
            Player.transform.position = spot.transform.position + new Vector3( 0f, -10f, -70f );
            Play.Do( "look WeakSpotA 0.5" );
            Assert.False( Player.charging );
        }

        [Fact]
        public void BoostGateDashesTheHeroAndShowsTheBoostTrail () {
            var boosts = 0;
            // Counts boost events through a local listener. The finally block removes it even when
            // an assert fails.
            EventsJunction.EventDelegate<BoostPlayerEvent> onBoost = e => boosts++;
            EventsJunction.instance.AddListener( onBoost );
            try {
                StartGame();
                var gate = GameObject.Find( "StartModule" ).transform.Find( "BoostGate" );
                var hero = Player;
                // Steps in 0.02-second slices, for at most 6 seconds, until the first boost.
                for ( var i = 0; i < 300 && boosts == 0; i++ ) Play.Do( "head 0 0 0 0.02" );
                Assert.Equal( 1, boosts );
                Assert.True( hero.transform.position.z > gate.position.z );
                Assert.True( hero.dashing );
                Assert.NotNull( GameObject.Find( "BoostFX" ) );

                Play.Do( "head 0 0 0 3.5" );
                Assert.False( hero.dashing );
            } finally {
                EventsJunction.instance.RemoveListener( onBoost );
            }
        }

        [Fact]
        public void HeadOnWallHitFadesOutAndPutsTheHeroBackOnItsLastSafeSpot () {
            StartGame( "head 0 0 0 1.2" );
            var hero = Player;
            var safe = hero.GetComponent<PlayerResetController>();
            var fader = hero.GetComponent<FullScreenFader>();
            var fading = false;
            // Swims at a yaw of 90 in 0.02-second steps, for up to 4 seconds, until the fader
            // starts.
            for ( var i = 0; i < 200 && !fading; i++ ) {
                Play.Do( "head 90 0 0 0.02" );
                fading = fader.Fading;
            }
            Assert.True( fading );
            // The hero is within 15 units of the side edge when it hits, while the saved spot lies
            // further inside.
            Assert.True( hero.transform.position.x > Example.Scenes.Elralia.HalfWidth - 15f );
            var saved = safe.lastSavedPosition;
            Assert.True( saved.x < Example.Scenes.Elralia.HalfWidth - 15f );

            // After 0.7 seconds the hero is back within one unit of the saved spot; one more
            // second ends the fade.
            Play.Do( "head 0 0 0 0.7" );
            Assert.True( Vector3.Distance( saved, hero.transform.position ) < 1f );
            Play.Do( "head 0 0 0 1" );
            Assert.False( fader.Fading );
        }

        [Fact]
        public void HazardOnTheDamageLayerIsKilledAndKnocksTheHeroBackWithARedFog () {
            StartGame( "head 0 0 0 1" );
            var hero = Player;
            var spawner = Boss.GetComponent<BossAttack>().phaseTwoProjectileSpawners[0];
            // Places the spawner 30 units straight ahead and removes its random offset, so the
            // projectile spawns in the hero's path.
            spawner.transform.position = hero.transform.position + new Vector3( 0f, 0f, 30f );
            spawner.randomSpawnOffset = Vector3.zero;
            spawner.spawn();
            var projectile = GameObject.Find( "BossProjectile(Clone)" );

            Play.Do( "head 0 0 0 0.3" );

            Assert.True( Scene.Get<bool>( hero, "knockedBack" ) );
            Assert.False( projectile.GetComponent<Collider>().enabled );
            // A red fog has a larger red channel than green.
            Assert.True( RenderSettings.fogColor.r > RenderSettings.fogColor.g );
        }

        #endregion

        #region Boss, level and hazards

        [Fact]
        public void OneHitByTheNinetySecondTimeoutHalvesTheEfficiency () {
            StartGame();
            // Shortens the timeout to 2 seconds so that the test ends quickly.
            Scene.Set( Boss, "maxGameTime", 2f );
            // Calls the weak spot's hit directly instead of dashing into it.
            GameObject.Find( "WeakSpotA" ).GetComponent<BossHitWeak>().Hit();
            Assert.Equal( 1, Boss.numberOfHitsOnBoss );

            Play.Do( "wait 2" );

            Assert.True( goalTime >= 2f );
            var score = UnityEngine.Object.FindObjectOfType<ElraliaGameManager>().GetScore<Common.Scripts.Game.SelravexScore>();
            // One hit halves the value. Using the same example as above, (int)(90 / 60 * 100 *
            // 0.5) = 75.
            Assert.Equal( (int)( ElraliaGameManager.worstCompletionTime / goalTime * 100 * 0.5f ), score.EfficiencyValue );
            // The phase is expected to have moved on to 2.
            Assert.Equal( 2, GameObject.Find( "AM_LevelController" ).GetComponent<LevelController>().phase );
        }

        [Fact]
        public void LevelBuilderStreamsSnappedLinkedModulesAheadAndPoolsThoseLeftBehind () {
            // Swims 25 seconds so the builder has streamed and recycled modules.
            StartGame( "head 0 0 0 25" );
            var builder = UnityEngine.Object.FindObjectOfType<LevelBuilder>();
            var modules = builder.currentModules;
            Assert.Equal( 5, modules.Length );
            for ( var i = 1; i < modules.Length; i++ ) {
                // Each module's entry snaps onto the previous module's exit within 0.01 units, and
                // the waypoint chain runs across the joint.
                Assert.True( Vector3.Distance( modules[i - 1].exitSnap.position, modules[i].entrySnap.position ) < 0.01f );
                Assert.Same( modules[i].entryWaypoint, modules[i - 1].exitWaypoint.nextWaypoint );
            }
            // The first pooled module was left behind, killed and spawned again ahead: four instances serve them all.
            var start = GameObject.Find( "StartModule" ).GetComponent<LevelModule>();
            Assert.True( modules[0].entrySnap.position.z > start.exitSnap.position.z + 1f );
            Assert.Equal( modules.Length, GameObject.Find( "TunnelModules" ).transform.childCount );
            var hero = Player.transform.position.z;
            // The hero is somewhere between the first module's entry and the exit of the module
            // before the last one.
            Assert.InRange( hero, modules[0].entrySnap.position.z, modules[modules.Length - 2].exitSnap.position.z );
            Assert.True( Boss.transform.position.z > hero );
        }

        [Fact]
        public void RamStunsTheBossForItsTimeAndAStunDuringAStunIsDropped () {
            StartGame( "wait 1" );
            // Builds the ram in code with a one-second stun and an inactive effect prefab.
            var ram = new GameObject( "Ram" ).AddComponent<ObstacleRam>();
            ram.timerForStun = 1f;
            ram.ramEffectPrefab = new GameObject( "RamEffect" );
            ram.ramEffectPrefab.SetActive( false );
            var movement = Boss.GetComponent<BossMovement>();
            var kept = movement.targetDistance;

            ram.PlayerStunsBoss();
            Assert.True( Scene.Get<bool>( movement, "bossIsStunned" ) );
            // The effect spawned from the prefab kept inactive shows; the prefab stays as it was.
            Assert.True( GameObject.Find( "RamEffect(Clone)" ) );
            Assert.False( ram.ramEffectPrefab.activeSelf );
            // The stun sets the boss's target distance to 200.
            Assert.Equal( 200f, movement.targetDistance );

            Play.Do( "wait 0.5" );
            // The second stun comes 0.5 seconds into the first. If it restarted the timer, the
            // stun would last until 1.5 seconds; instead the first stun ends at 1.0 and is over by
            // the 1.1-second check.
            ram.PlayerStunsBoss();
            Play.Do( "wait 0.6" );
            Assert.False( Scene.Get<bool>( movement, "bossIsStunned" ) );
            // The boss goes back to the distance it kept, so a phase waiting for it goes on.
            Assert.Equal( kept, movement.targetDistance );
        }

        [Fact]
        public void BossSwimmingThroughTheAttackTriggerSendsHomingFishFromThePool () {
            // Four seconds of swimming bring the boss through the trigger, which is gone
            // afterwards.
            StartGame( "head 0 0 0 4" );
            Assert.NotNull( GameObject.Find( "HomingFish(Clone)" ) );
            Assert.Null( GameObject.Find( "BossAttackTrigger" ) );
        }

        [Fact]
        public void ASlowerLevelClockPacesTheBossPathWithoutWearingItsSpeedDownAndThePathHoldsAtItsEnd () {
            StartGame( "head 0 0 0 0.5" );
            var movement = Boss.GetComponent<BossMovement>();
            var follow = movement.waypointFollow;
            var phaseSpeed = GameObject.Find( "AM_LevelController" ).GetComponent<LevelController>().currentPhaseSpeed;
            // Halves the level clock's time scale.
            Timekeeper.instance.Clock( "Level" ).localTimeScale = 0.5f;
            Play.Do( "head 0 0 0 1" );
            // The boss still eases to its speed; the path takes it at the clock's pace.
            var speed = Scene.Get<float>( movement, "actualSpeed" );
            Assert.InRange( speed, 0.8f * phaseSpeed, 3f * phaseSpeed );
            // The follower's speed is the boss's actual speed scaled by the clock's 0.5, to three
            // decimal places.
            Assert.Equal( speed * 0.5f, follow.speed, 3 );
            // So does the hero, to half its swimming speed.
            Assert.InRange( Player.actualSpeed, 0.45f * phaseSpeed, 0.55f * phaseSpeed );

            // Left to itself, the follower keeps its speed; past the last segment it can take, it holds at its end.
            movement.enabled = false;
            var modules = UnityEngine.Object.FindObjectOfType<LevelBuilder>().currentModules;
            var exit = modules[modules.Length - 1].exitWaypoint;
            // Starts the follower one segment before the last exit waypoint.
            follow.currentWaypoint = exit.previousWaypoint;
            follow.speed = 10f;
            Play.Do( "wait 0.5" );
            Assert.Equal( 10f, follow.speed );
            Play.Do( "wait 4" );
            // Four seconds later it has stopped within 10 units of the exit.
            Assert.Equal( 0f, follow.speed );
            Assert.True( Vector3.Distance( follow.transform.position, exit.transform.position ) < 10f );
        }

        [Fact]
        public void ARemovedRockComesBackWhenItsModuleIsEnabledAgain () {
            StartGame();
            var module = GameObject.Find( "StartModule" );
            var rock = module.transform.Find( "RockLeft" ).gameObject;
            // Hides one rock before cycling the module off and on.
            rock.SetActive( false );
            // Odds below 1 roll every obstacle on.
            module.GetComponent<RandomObstaclesToggle>().obstacleOdds = 0.5f;
            module.SetActive( false );
            module.SetActive( true );
            Assert.True( rock.activeSelf );
        }

        [Fact]
        public void ALockedDashHomesOnItsTargetAndAHeroWithNoTridentStillSwims () {
            StartGame();
            UnityEngine.Object.Destroy( GameObject.Find( "BossAttackTrigger" ) );
            Play.Do( "wait 8.2" );
            var hero = Player;
            var spot = GameObject.Find( "WeakSpotA" );
            Boss.GetComponent<BossMovement>().enabled = false;
            // Puts the hero 250 units behind the spot and looks for up to 20 slices of 0.1
            // seconds, until the dash target locks.
            hero.transform.position = spot.transform.position + new Vector3( 0f, -10f, -250f );
            for ( var i = 0; i < 20 && !Scene.Get<bool>( hero, "dashTargetLocked" ); i++ ) Play.Do( "look WeakSpotA 0.1" );
            Assert.True( Scene.Get<bool>( hero, "dashTargetLocked" ) );
            spot.GetComponent<DashTarget>().OnPointerClick( null );
            // The head turns 20 degrees off the target: the locked dash still heads for it.
            Play.Do( "head 20 0 0 0.06" );
            Assert.True( hero.dashing );
            var velocity = hero.GetComponent<Rigidbody>().velocity;
            // An x/z ratio within ±0.05 keeps the velocity within about 3 degrees of straight
            // ahead, despite the 20-degree head turn.
            Assert.InRange( velocity.x / velocity.z, -0.05f, 0.05f );

            // With no trident the hero still swims where the head looks.
            StartGame( "head 0 0 0 0.5" );
            Scene.Set( Player, "tridentObject", null );
            Scene.Set( Player, "tridentMat", null );
            // A 45-degree yaw still yields a sideways velocity above 10.
            Play.Do( "head 45 0 0 0.3" );
            Assert.True( Player.GetComponent<Rigidbody>().velocity.x > 10f );
        }

        [Fact]
        public void ARevealTimedByItsParticlesHidesItsPiecesOnceThoseEnd () {
            StartGame();
            var reveal = GameObject.Find( "StartModule" ).transform.Find( "BossReveal" );
            var rocks = reveal.Find( "RevealedRocks" ).gameObject;
            // The revealed rocks carry the particles that time the hide; no slow-down is set at the start module.
            var particles = rocks.AddComponent<ParticleSystem>();
            var main = particles.main;
            main.loop = false;
            main.duration = 1f;
            main.startLifetime = 0f;
            Scene.Set( reveal.GetComponent<LevelModuleBossTrigger>(), "particleDisableTime", particles );
            // Swims for up to 10 seconds in 0.02-second steps until the reveal shows its rocks.
            for ( var i = 0; i < 500 && !rocks.activeSelf; i++ ) Play.Do( "head 0 0 0 0.02" );
            Assert.True( rocks.activeSelf );
            Assert.True( particles.isPlaying );

            // 1.5 seconds outlasts the one-second particle duration, so the rocks are hidden by
            // then.
            Play.Do( "head 0 0 0 1.5" );
            Assert.False( rocks.activeSelf );
        }

        [Fact]
        public void RaisingNoEventThrows () {
            // Raising a null event is expected to throw an ArgumentException.
            Assert.Throws<ArgumentException>( () => EventsJunction.instance.Raise<GameBeginEvent>( null ) );
        }

        #endregion
    }
}
