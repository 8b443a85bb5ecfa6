using System;
using Chronos;
using Common.UI;
using Example.Host;
using LannoLor.Application.Game;
using Lormeren.Car;
using Lormeren.Car.Ai;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Selravex.Tests {

    public class LormerenTests {

        private static readonly string[] FromHub = {
            "wait 1", "look LoginButton 2", "wait 1", "look LormerenButton 2", "wait 2", "look GoButton 3"
        };

        /// <summary>Starts the program and loads the race straight away: with no loading menu it starts at once.</summary>
        private static void Race ( params string[] commands ) {
            Play.Start();
            SceneManager.LoadScene( 2 );
            Play.Do( "wait 0.1" );
            Play.Do( commands );
        }

        private static T Find<T> ( string name ) where T : Component {
            return GameObject.Find( name ).GetComponent<T>();
        }

        private static Transform Car {
            get { return GameObject.Find( "PlayerCar" ).transform; }
        }

        // Job 15: from the hub, the car drives at full throttle and turns with the head; the rivals start after the countdown.
        [Fact]
        public void CarDrivesFromTheHubAndSteersWithTheHead () {
            Play.Start( FromHub );
            Assert.Equal( 2, Play.Scene );
            var rival = GameObject.Find( "Rival0" ).transform;
            Assert.Equal( 20f, rival.position.z, 1 );

            Play.Do( "head 0 0 0 4" );
            Assert.True( rival.position.z > 22f );
            Assert.True( Car.position.z > 20f );
            Assert.Equal( 0f, Car.position.x, 1 );

            Play.Do( "head 30 0 0 1" );
            Assert.True( Car.position.x > 1f );
            Assert.InRange( Car.eulerAngles.y, 5f, 90f );
            Assert.True( Find<AudioSource>( "PlayerCar" ).isPlaying );
        }

        // Job 16: shoot a drone by gaze, take a ram, cross the line first: the score is the health left.
        [Fact]
        public void WonRaceScoresTheHealthLeft () {
            Play.Start( FromHub );
            Play.Do( "head 0 0 0 3", "look Drone0 2" );
            Assert.Equal( 0, Find<ObjectHealth>( "Drone0" ).Health );
            Assert.Null( GameObject.Find( "Drone0/Model" ) );

            Play.Do( "head 0 0 0 7", "head 30 0 0 0.4", "head -30 0 0 0.4", "head -25 0 0 0.5", "head 25 0 0 0.5" );
            Assert.Equal( 750, Find<ObjectHealth>( "PlayerCar" ).Health );

            Play.Do( "head 0 0 0 5", "wait 3" );
            Assert.True( App.LastScore.Win );
            Assert.Equal( 75, App.LastScore.EfficiencyValue );
            Assert.NotNull( GameObject.Find( "LormerenScore/WinView" ) );
            Assert.True( Find<Rigidbody>( "PlayerCar" ).isKinematic );
            Assert.Equal( Vector3.zero, GameObject.Find( "PlayerRig" ).transform.position );
        }

        [Fact]
        public void GazeFiresBothGunsForTheFiringDurationThenDropsTheTarget () {
            Race( "head 0 0 0 1", "look Drone0 0.4" );
            var drone = Find<ObjectHealth>( "Drone0" );
            Assert.Null( GameObject.Find( "MuzzleFlash" ) );

            // The dwell is the handler's own 0.5 s; then both guns fire ten shots a second each.
            Play.Do( "look Drone0 0.2" );
            Assert.NotNull( GameObject.Find( "MuzzleFlash" ) );
            Play.Do( "look Drone0 0.2" );
            Assert.InRange( drone.Health, 1, 80 );

            // A fractional firingDuration (1.5 s) runs its course: firing stops, though the gaze stays.
            Play.Do( "look Drone0 1.1" );
            Assert.NotNull( GameObject.Find( "MuzzleFlash" ) );
            Play.Do( "look Drone0 0.3" );
            Assert.Null( GameObject.Find( "MuzzleFlash" ) );
        }

        [Fact]
        public void SteadyGazeWaitsOutTheCoolDownBetweenBursts () {
            Race( "head 0 0 0 1", "look Drone0 2.2" );
            var box = GameObject.Find( "Drone0" ).GetComponent<BoxCollider>();
            Assert.False( box.enabled );

            // The gaze drops from the target, yet its collider stays off for the whole 2 s cool-down.
            Play.Do( "look Drone0 1.7" );
            Assert.False( box.enabled );
            Assert.Null( GameObject.Find( "MuzzleFlash" ) );
            Play.Do( "look Drone0 0.4" );
            Assert.True( box.enabled );
            Assert.Null( GameObject.Find( "MuzzleFlash" ) );
            Play.Do( "look Drone0 0.4" );
            Assert.NotNull( GameObject.Find( "MuzzleFlash" ) );
        }

        [Fact]
        public void DamageDrainsTheGaugeFlashesTheBodyAndTurnsItRedWhenLow () {
            Race( "wait 0.1" );
            var health = Find<ObjectHealth>( "PlayerCar" );
            var fill = Find<Image>( "Fill" );
            var body = Find<MeshRenderer>( "Body" );
            Assert.Equal( 1f, fill.fillAmount );

            health.Health -= 250;
            Assert.Equal( 0.75f, fill.fillAmount );
            Assert.Equal( "Damaged", body.sharedMaterials[0].name );
            Play.Do( "wait 0.7" );
            Assert.StartsWith( "Rim", body.sharedMaterials[0].name );

            health.Health -= 500;
            Assert.Equal( new Color( 1f, 0f, 0f, 1f ), fill.color );
        }

        [Fact]
        public void WreckedCarLosesAndTheLineNoLongerCounts () {
            Race( "head 0 0 0 1" );
            Find<ObjectHealth>( "PlayerCar" ).Health -= 1000;
            var wreck = Car.position;
            Play.Do( "wait 3" );

            Assert.False( App.LastScore.Win );
            Assert.Equal( 0, App.LastScore.EfficiencyValue );
            Assert.NotNull( GameObject.Find( "LormerenScore/FailView" ) );
            Assert.Null( GameObject.Find( "FinishLine" ) );
            Assert.Equal( wreck, Car.position );
        }

        [Fact]
        public void RivalFirstOverTheLineLoses () {
            Race( "head 0 0 0 1" );
            GameObject.Find( "Rival3" ).transform.position = new Vector3( 10f, 0f, Example.Scenes.Lormeren.Finish - 1.5f );
            Play.Do( "head 0 0 0 0.5" );

            Assert.False( App.LastScore.Win );
            Assert.Null( GameObject.Find( "FinishLine" ) );
            Assert.True( Find<Rigidbody>( "PlayerCar" ).isKinematic );
        }

        [Fact]
        public void OnlyTheFirstCarOverTheLineCounts () {
            Race( "head 0 0 0 1" );
            Car.position = new Vector3( 0f, 0f, Example.Scenes.Lormeren.Finish - 1.5f );
            Play.Do( "wait 0.1" );
            GameObject.Find( "Rival3" ).transform.position = new Vector3( 10f, 0f, Example.Scenes.Lormeren.Finish - 1.5f );
            Play.Do( "wait 3" );

            Assert.True( App.LastScore.Win );
            Assert.Equal( 100, App.LastScore.EfficiencyValue );
            Assert.NotNull( GameObject.Find( "LormerenScore/WinView" ) );
        }

        // A rival running into the car stopped on the line after the win changes neither its health nor the win.
        [Fact]
        public void WonRaceStaysWonWhenARivalHitsTheStoppedCar () {
            Race( "head 0 0 0 3" );
            var health = Find<ObjectHealth>( "PlayerCar" );
            health.Health -= 750;
            Car.position = new Vector3( 0f, 0f, Example.Scenes.Lormeren.Finish - 1.5f );
            Play.Do( "wait 0.1" );
            GameObject.Find( "Rival1" ).transform.position = new Vector3( 0f, 0f, Example.Scenes.Lormeren.Finish - 8f );
            Play.Do( "wait 3" );

            Assert.Equal( 250, health.Health );
            Assert.True( App.LastScore.Win );
            Assert.Equal( 25, App.LastScore.EfficiencyValue );
        }

        [Fact]
        public void RivalsTakeSpeedFromTheirPlaceAroundThePlayer () {
            Race( "head 0 0 0 3" );
            // Two seconds after the start the rivals move off behind the player, so the "behind" rows apply.
            var rival = Find<CarController>( "Rival0" );
            Assert.Equal( 2300f, Example.Host.Scene.Get<float>( rival, "fullTorqueOverAllWheels" ) );
            Assert.InRange( rival.MaxSpeed, 53f, 54f );

            Assert.Throws<ArgumentException>( () => rival.ApplySpeedModifierProperty( 1, TargetType.Total ) );
        }

        [Fact]
        public void DownForceStripBoostsForItsSecondsThenRestores () {
            // The car itself sets it off at the strip (z 58-62), not the rubber-band zones it carries.
            Race( "head 0 0 0 3.6" );
            var car = Find<CarController>( "PlayerCar" );
            Assert.Equal( 100f, Example.Host.Scene.Get<float>( car, "downforce" ) );
            Play.Do( "head 0 0 0 0.8" );
            Assert.Equal( 300f, Example.Host.Scene.Get<float>( car, "downforce" ) );
            Play.Do( "head 0 0 0 2" );
            Assert.Equal( 100f, Example.Host.Scene.Get<float>( car, "downforce" ) );
        }

        [Fact]
        public void CarStuckAgainstTheWallIsPutBack () {
            Race( "head 0 0 0 2", "head 60 0 0 2" );
            Play.Do( "head 0 0 0 0.5" );
            // Against the wall it waits half a second on the level's clock, then goes back to the start.
            Assert.InRange( Car.position.x, 17f, 19f );
            Play.Do( "head 0 0 0 0.5" );
            Assert.Equal( 0f, Car.position.x, 1 );
            Assert.InRange( Car.position.z, 10f, 11f );
            Assert.Equal( 0f, Car.eulerAngles.y, 1 );
        }

        // A slowed level clock no longer bleeds the car's speed away step by step; a stopped one holds the car.
        [Fact]
        public void SlowedLevelClockKeepsTheCarGoingAndAStoppedOneHoldsIt () {
            Race( "head 0 0 0 4" );
            var clock = App.ApplicationManager.TimeManager.GetClockController<Common.Time.SelravexClockController>().LevelClock;
            clock.localTimeScale = 0.5f;
            var z = Car.position.z;
            Play.Do( "head 0 0 0 2" );
            Assert.True( Car.position.z - z > 20f );

            clock.localTimeScale = 0f;
            z = Car.position.z;
            Play.Do( "head 0 0 0 1" );
            Assert.Equal( z, Car.position.z );
        }

        [Fact]
        public void PauseEasesTheBossClockToAStopAndBack () {
            Race( "head 0 0 0 1" );
            var clock = Find<LocalClock>( "BossVehicle" );
            var menu = UnityEngine.Object.FindObjectOfType<UIPauseMenu>();

            menu.Open = true;
            Play.Do( "wait 1.5" );
            Assert.InRange( clock.localTimeScale, 0.01f, 0.99f );
            Play.Do( "wait 1.6" );
            Assert.Equal( 0f, clock.localTimeScale );

            menu.Open = false;
            Play.Do( "wait 3.1" );
            Assert.Equal( 1f, clock.localTimeScale );
        }
    }
}
