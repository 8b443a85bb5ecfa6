/*
 * Plays the Cyborg scene through scripted command strings with Play.Start and Play.Do, then checks
 * the outcome through the scene's singletons (ShotController, CyborgGameplayManager, CyborgPlayer,
 * DroneSwarmManager), objects found by name, and private fields read with Scene.Get. xUnit makes a
 * new instance for each test: its constructor hooks the static Animator.Commanded event and
 * Dispose unhooks it, so commanded holds only that test's animator commands, in the order they
 * were raised. Shoot builds gaze command lists, Fire and Beam put pooled player shots on a target,
 * and Switch builds a sequence component that is woken only after its fields are set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cyborg;
using Cyborg.UI;
using Example.Host;
using LannoLor.Application.Input.ReticleSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Selravex.Tests {

    /// <summary>Cyborg (scene 1, example/Scenes/Cyborg.cs): drones shot by gaze, their attacks, the score and the round's end.</summary>
    public class CyborgTests : IDisposable {

        /// <summary>From the hub to the first swarm, spawned and on its way in.</summary>
        private static readonly string[] ToTheSwarm = {
            "wait 1", "look LoginButton 2", "wait 1", "look CyborgButton 2", "wait 2", "look GoButton 3", "wait 6.5"
        };

        /// <summary>From the hub until the first swarm has gathered in front of the player.</summary>
        private static readonly string[] ToTheRound = {
            "wait 1", "look LoginButton 2", "wait 1", "look CyborgButton 2", "wait 2", "look GoButton 3", "wait 8"
        };

        /// <summary>
        /// One "animatorName:parameter" entry per command raised. Tests clear it before a later
        /// phase so that entries from an earlier phase cannot satisfy that phase's Contains or
        /// DoesNotContain.
        /// </summary>
        private readonly List<string> commanded = new List<string>();

        public CyborgTests () {
            Animator.Commanded += OnCommanded;
        }

        /// <summary>
        /// The event is static, so without this the handlers of finished tests would stay attached
        /// and keep their lists alive.
        /// </summary>
        public void Dispose () {
            Animator.Commanded -= OnCommanded;
        }

        /// <summary>
        /// For example, the Cannon animator given "telegraph" adds "Cannon:telegraph", which tests
        /// match whole or by its "Cannon:" prefix.
        /// </summary>
        private void OnCommanded ( Animator animator, string parameter ) {
            commanded.Add( animator.name + ":" + parameter );
        }

        #region The jobs, from the hub

        [Fact]
        public void ShootingEveryWaveAndTheCannonWinsWithTheHealthLeft () {
            Play.Start( ToTheRound );
            // The first swarm is three shooters; each kill below removes one.
            Assert.Equal( 3, ShotController.Instance.enemyShooterList.Count );

            // Six commands, three dwell-and-glance pairs, one per kill.
            Play.Do( Shoot( 3 ) );
            Assert.True( GameObject.Find( "Wave2" ) != null );
            // The multiplier rises with the second kill, so the third scores double.
            Assert.Equal( 100 + 100 + 200, Score );
            Assert.Equal( "x2", Player.MultiplierText.text );

            // With the first swarm gone, one more kill clears the way to the cannon, and the last
            // kill after it starts the outro.
            Play.Do( Shoot( 1 ) );
            Play.Do( "look CannonCore 4.5", "head 0 -30 0 0.1" );
            Assert.False( GameObject.Find( "Cannon" ).GetComponent<CyborgEnemyCannon>().isAlive );
            Play.Do( Shoot( 1 ) );
            Assert.True( GameObject.Find( "Outro" ) != null );
            // Health is read before the final wait, so it is the value the round ends with.
            var health = Player.CurrentHp;

            Play.Do( "wait 5" );
            Assert.True( GameObject.Find( "WinView" ) != null );
            Assert.True( App.LastScore.Win );
            Assert.Equal( health, App.LastScore.EfficiencyValue );
            // A value strictly between 0 and 100 shows the player was hit but lived, so the
            // equality above is not a trivial 100 or 0.
            Assert.InRange( health, 1, 99 );

            // Home from the score screen returns to scene 0 and must leave neither the player
            // component on the camera nor the weapon behind.
            Play.Do( "look ScoreHomeButton 3", "wait 1" );
            Assert.Equal( 0, Play.Scene );
            Assert.Null( Camera.main.GetComponent<CyborgPlayer>() );
            Assert.Null( GameObject.Find( "CyborgWeapon" ) );
        }

        [Fact]
        public void DronesShotsWearTheHealthDownAndDeathShowsTheFailView () {
            Play.Start( ToTheRound );
            // Eyes just above the swarm: the drones stay in view and shoot, the gaze passes over them.
            Play.Do( "head 0 -10 0 20" );
            var slider = GameObject.Find( "HealthSlider" ).GetComponent<Slider>();
            Assert.InRange( Player.CurrentHp, 1, 99 );
            // The slider maps health linearly from 0.43 at 0 hp to 0.9 at 100. For example, 90 hp
            // gives 0.43 + 0.47 × 0.9 = 0.853, compared to 3 decimal places.
            Assert.Equal( Mathf.Lerp( 0.43f, 0.9f, Player.CurrentHp / 100f ), slider.value, 3 );
            // The vignette's private field follows the same health as a fraction: 90 hp gives 0.9.
            Assert.Equal( Player.CurrentHp / 100f, Scene.Get<float>( Player.CyborgVignetteHealthController, "healthNormalized" ), 3 );
            // No player shot has entered the pool, so the passing gaze fired nothing.
            Assert.Equal( 0, Shots );

            // At most 100 steps of 0.5 s (50 s of play), stopping at the first step that leaves 0
            // hp, so the test ends even if the drones stop hurting.
            for ( var t = 0; t < 100 && Player.CurrentHp > 0; t++ ) Play.Do( "head 0 -10 0 0.5" );
            Assert.Equal( 0, Player.CurrentHp );
            // Right at death no result is recorded yet; it appears only after the wait below.
            Assert.Null( App.LastScore );
            // Dead is dead: a later hit neither hurts nor ends the round again.
            Player.TakeDamage( 20 );
            Assert.Equal( 0, Player.CurrentHp );
            Play.Do( "wait 3" );
            Assert.True( GameObject.Find( "FailView" ) != null );
            // The level is removed along with the fail view being shown.
            Assert.Null( GameObject.Find( "Level" ) );
            Assert.False( App.LastScore.Win );
            Assert.Equal( 0, App.LastScore.EfficiencyValue );
        }

        [Fact]
        public void ReplayFromTheScoreScreenPlaysASecondRoundWithItsOwnPlayer () {
            Play.Start( ToTheRound );
            // Three drones of the first swarm and one of the second wave, so the cannon is next,
            // as in the first test.
            Play.Do( Shoot( 4 ) );
            Play.Do( "look CannonCore 4.5", "head 0 -30 0 0.1" );
            Play.Do( Shoot( 1 ) );
            Play.Do( "wait 5" );
            Assert.True( GameObject.Find( "WinView" ) != null );
            // Kept to check later that the first round's player does not survive into the second.
            var first = Player;

            // Play.Logged gives back the log text written while the action runs: replay, look up,
            // start again, look down at the new swarm and kill one drone.
            var log = Play.Logged( () => Play.Do( "look ReplayButton 1.6", "head 0 40 0 2", "look GoButton 3", "head 0 -30 0 8", "look Enemy 2.5" ) );
            Assert.DoesNotContain( "Error", log );
            Assert.DoesNotContain( "Exception", log );
            // Compared with == rather than Assert.Null, so a destroyed player, which Unity's
            // Object equality treats as null, passes.
            Assert.True( first == null );
            Assert.Same( Player, Camera.main.GetComponent<CyborgPlayer>() );
            // The second round's score starts over: one kill at multiplier 1 gives 100.
            Assert.Equal( 100, Score );
        }

        #endregion

        #region Shooting

        [Fact]
        public void ShotsLowerHealthShowHurtObjectsAndAKillDespawnsWithAWreckAndPoints () {
            Play.Start( ToTheSwarm );
            var enemy = GameObject.Find( "Enemy" );
            var health = enemy.GetComponent<EnemyHealth>();
            var smoke = enemy.transform.Find( "Smoke" ).gameObject;

            // Two beams of 10 damage each take the drone from 40 to 20, so two more kill it.
            Fire( 2 );
            // Lets the last beam land before health is read.
            Play.Do( "wait 0.1" );
            Assert.Equal( 20, health.currentHealth );
            Assert.True( smoke.activeSelf );

            Fire( 2 );
            Play.Do( "wait 0.1" );
            Assert.False( enemy.activeInHierarchy );
            // The dead drone leaves the shooter list, 3 to 2.
            Assert.Equal( 2, ShotController.Instance.enemyShooterList.Count );
            Assert.NotNull( GameObject.Find( "DroneWreck(Clone)" ) );
            Assert.Equal( 100, Score );
            // A kill stops the weapon's animator.
            Assert.Contains( "CyborgWeapon:stop", commanded );

            // A slow wreck dissolves all the way too, in 1 / dissolveSpeed seconds.
            var wreck = GameObject.Find( "DroneWreck(Clone)" );
            wreck.GetComponent<DissolveDrone>().dissolveSpeed = 0.5f;
            // At 0.5 per second the dissolve takes 2 s; 2.1 s leaves a margin, and an exact 1f
            // shows the amount stops at 1 rather than passing it.
            Play.Do( "wait 2.1" );
            Assert.Equal( 1f, wreck.GetComponent<MeshRenderer>().material.GetFloat( "_DissolveAmount" ) );
        }

        [Fact]
        public void AShieldTakesShotsOnlyWhileUpAndBreaksOnTheHitAfterItIsSpent () {
            Play.Start( ToTheSwarm );
            var enemy = GameObject.Find( "Enemy" );
            var shield = enemy.GetComponent<EnemyShieldHealth>();
            var cyborgEnemy = enemy.GetComponent<CyborgEnemy>();

            shield.takeDamage( 10 );
            Assert.Equal( 30, shield.currentHealth );

            // Setting shieldOn directly skips waiting for the drone's own shield timing.
            cyborgEnemy.shieldOn = true;
            shield.takeDamage( 30 );
            Assert.Equal( 0, shield.currentHealth );
            // Reaching 0 only spends the shield; shieldDestroyed is set by the next hit.
            Assert.False( cyborgEnemy.shieldDestroyed );
            Assert.Contains( "Drone(Clone):shieldDamaged", commanded );
            shield.takeDamage( 10 );
            Assert.True( cyborgEnemy.shieldDestroyed );
        }

        [Fact]
        public void APooledDroneStartsItsShieldWaitAgainAndRollsItsShieldFromTheSetTimingAtEachSpawn () {
            Play.Start( ToTheSwarm );
            var swarms = DroneSwarmManager.Instance;
            var enemy = GameObject.Find( "Enemy" ).GetComponent<CyborgEnemy>();
            // A 1 s wait before the shield, repeated at each spawn; the despawn below comes
            // halfway through it.
            enemy.shieldWaitBegin = 1f;
            enemy.shieldRepeat = true;
            Play.Do( "wait 0.5" );
            // Despawned in the wait, the drone is the pool's next.
            enemy.parentObject.GetComponent<DroneMovement>().SelfDeSpawn();
            // Respawns the pooled drone, which must start its 1 s wait over; 1.1 s after this the
            // shield is up.
            swarms.ActivateGroup( 1 );
            Play.Do( "wait 1.1" );
            Assert.True( enemy.shieldOn );

            // Drones made from here might use a shield and wait up to 8 s for it.
            var prefab = swarms.mainPrefab.transform.Find( "Enemy" ).GetComponent<CyborgEnemy>();
            prefab.mightUseShield = true;
            prefab.randomWaitBegin = true;
            prefab.shieldWaitBegin = 8f;
            swarms.ActivateGroup( 1 );
            Play.Do( "wait 0.05" );
            // The first drone of the group just activated, which is the last in ActiveGroups.
            var drone = new List<DroneMovement>( swarms.ActiveGroups[swarms.ActiveGroups.Count - 1].ActiveDrones )[0];
            enemy = drone.transform.Find( "Enemy" ).GetComponent<CyborgEnemy>();
            var rolls = new List<bool>();
            var waits = 0f;
            // Twelve respawns of the same pooled drone, each given 0.05 s to roll its shield.
            for ( var i = 0; i < 12; i++ ) {
                drone.SelfDeSpawn();
                swarms.ActivateGroup( 1 );
                Play.Do( "wait 0.05" );
                rolls.Add( enemy.shieldDestroyed );
                // Waits are summed only over the last six spawns, and that average is checked
                // below.
                if ( i >= 6 ) waits += enemy.shieldWaitBegin;
            }
            // A spawn without a shield is followed by one with it, and the waits keep their range.
            Assert.Contains( true, rolls );
            // Looks only from the first true onward and needs a false there.
            Assert.Contains( false, rolls.GetRange( rolls.IndexOf( true ), rolls.Count - rolls.IndexOf( true ) ) );
            // The mean of the last six waits. For example, six waits summing 27 give 4.5, inside
            // 1.5 to 8, where 8 is the set shieldWaitBegin.
            Assert.InRange( waits / 6, 1.5f, 8f );
        }

        [Fact]
        public void ADroneMadeToNeverFireStillScoresWhenKilled () {
            Play.Start( ToTheSwarm );
            var swarms = DroneSwarmManager.Instance;
            // Set on the prefab, so only drones made from here on carry it.
            swarms.mainPrefab.transform.Find( "Enemy" ).GetComponent<CyborgEnemy>().neverFire = true;
            swarms.ActivateGroup( 1 );
            Play.Do( "wait 0.05" );
            // Index 1 is the group just activated; index 0 is the first swarm.
            var pair = swarms.ActiveGroups[1];
            // 40 damage kills the drone outright, without a player shot.
            new List<DroneMovement>( pair.ActiveDrones )[0].transform.Find( "Enemy" ).GetComponent<EnemyHealth>().takeDamage( 40 );
            Play.Do( "wait 0.1" );
            // The pair keeps its other drone.
            Assert.Single( pair.ActiveDrones );
            Assert.Equal( 100, Score );
        }

        [Fact]
        public void GazeDwellFiresABurstThatStopsByItselfOrWhenTheGazeMovesOnButNotWhilePaused () {
            Play.Start( ToTheSwarm );
            var weapon = Weapon;
            Play.Do( "head 0 -40 0 0.1" );
            weapon.DwellFiring();
            Play.Do( "wait 1" );
            // One second of dwell puts player shots in the pool.
            Assert.True( Shots > 0 );
            // 2.5 s in all is past the 2.25 s burst, so the weapon stops by itself.
            Play.Do( "wait 1.5" );
            Assert.Contains( "CyborgWeapon:stop", commanded );
            // A basic stop locks the blast until its cool-down has recharged it, once however often it stops.
            weapon.StopFiring();
            Assert.True( weapon.BasicBlastLock );
            // 1.6 s of cool-down clears the lock and leaves the blast recharged.
            Play.Do( "wait 1.6" );
            Assert.False( weapon.BasicBlastLock );
            Assert.True( weapon.BasicBlastRecharge );

            // The reticle's state: Over on a new target stops a burst after StopFiringTimer; the others don't.
            commanded.Clear();
            // A Triggered state must not stop the burst, even after a whole second.
            weapon.TimedStopFiring( Reticle.State.Triggered );
            Play.Do( "wait 1" );
            Assert.DoesNotContain( "CyborgWeapon:stop", commanded );
            // Over stops it after a timer that lies between 0.5 s and 0.8 s, from the two checks
            // below.
            weapon.TimedStopFiring( Reticle.State.Over );
            Play.Do( "wait 0.5" );
            Assert.DoesNotContain( "CyborgWeapon:stop", commanded );
            Play.Do( "wait 0.3" );
            Assert.Contains( "CyborgWeapon:stop", commanded );

            commanded.Clear();
            // While paused, a dwell must not raise the shoot command at all.
            CyborgGameplayManager.Instance.isPaused = true;
            weapon.DwellFiring();
            Assert.DoesNotContain( "CyborgWeapon:shoot", commanded );
        }

        [Fact]
        public void AnInactiveWeaponHoldsItsFireANewDwellGetsAWholeBurstAndTheLaserLetsGoOfWhatItLeaves () {
            Play.Start( ToTheSwarm );
            var weapon = Weapon;
            Play.Do( "head 0 -40 0 0.1" );
            // Inactive, the weapon holds its fire; active again, it fires.
            weapon.WeaponActive = false;
            weapon.StartFiring();
            Play.Do( "wait 0.5" );
            // Half a second of fire while inactive puts no shot in the pool.
            Assert.Equal( 0, Shots );
            weapon.WeaponActive = true;
            Play.Do( "wait 0.1" );
            Assert.True( Shots > 0 );

            // A dwell 1.5 s into the last one's burst fires its own 2.25 s: the earlier end doesn't stop it.
            weapon.DwellFiring();
            Play.Do( "wait 1.5" );
            commanded.Clear();
            // The first burst would end 0.75 s from here; no stop within 2 s shows the second
            // dwell restarted the 2.25 s, and the stop by 2.5 s shows it still ends.
            weapon.DwellFiring();
            Play.Do( "wait 2" );
            Assert.DoesNotContain( "CyborgWeapon:stop", commanded );
            Play.Do( "wait 0.5" );
            Assert.Contains( "CyborgWeapon:stop", commanded );

            // The laser ends on the drone it meets, and runs its full length once the aim leaves it.
            Play.Do( "look Enemy 0.1" );
            // While the aim rests on the drone, the laser reports it as hit.
            Assert.Equal( "Enemy", weapon.HitObject.name );
            Play.Do( "head 0 -40 0 0.1" );
            Assert.Null( weapon.HitObject );
            // The line's second point, read from its private positions array, lies
            // MaxLaserDistance along z once nothing is hit.
            Assert.Equal( new Vector3( 0f, 0f, weapon.MaxLaserDistance ), Scene.Get<Vector3[]>( weapon.LaserLineRenderer, "positions" )[1] );
        }

        #endregion

        #region Swarms and attacks

        [Fact]
        public void AnAttackingDroneTurnsToThePlayerFiresAndRejoinsTheFlockAfterTheClip () {
            Play.Start( ToTheSwarm );
            var enemy = GameObject.Find( "Enemy" ).GetComponent<CyborgEnemy>();
            var body = enemy.parentObject.GetComponent<Rigidbody>();

            // The attack takes the drone's body out of physics at once.
            enemy.ForceAttack();
            Assert.True( body.isKinematic );
            Play.Do( "wait 0.4" );
            Assert.Contains( "DroneMesh:engage", commanded );
            Assert.Contains( "DroneMesh:fire", commanded );
            Assert.NotNull( GameObject.Find( "DroneShot(Clone)" ) );
            // The drone's shot is registered with the player as an incoming projectile.
            Assert.Contains( GameObject.Find( "DroneShot(Clone)" ).GetComponent<CyborgEnemyProjectile>(), Player.EnemyProjectilesInRange );

            Play.Do( "wait 2" );
            // Two seconds on, the private flock state is back to FollowFlock.
            Assert.Equal( FlockState.FollowFlock, Scene.Get<FlockState>( enemy.parentObject.GetComponent<DroneMovement>(), "currentState" ) );
            // Back in the flock it flies on.
            var at = body.position;
            Play.Do( "wait 0.5" );
            Assert.NotEqual( at, body.position );
        }

        [Fact]
        public void ADroneGathersWithTheDronesAheadOfItAndSteersForAPointBesideAWallItMeets () {
            Play.Start( ToTheSwarm );
            var drones = new List<DroneMovement>( DroneSwarmManager.Instance.ActiveGroups[0].ActiveDrones );
            var drone = drones[0];
            // Cohesion pulls toward a drone ahead, not one behind.
            drone.transform.SetPositionAndRotation( new Vector3( 0f, 0f, 8f ), Quaternion.identity );
            drones[1].transform.position = new Vector3( 0f, 0f, 10f );
            // Drone at z 8, other drone at z 10: the pull points toward +z.
            Assert.True( drone.CohesionSteering( new[] { drones[1] } ).z > 0f );
            drones[1].transform.position = new Vector3( 0f, 0f, 6f );
            // The same drone at z 6, behind it, gives no pull at all.
            Assert.Equal( Vector3.zero, drone.CohesionSteering( new[] { drones[1] } ) );

            // The back wall ahead: the drone heads for a point off the wall, by the hit.
            drone.transform.position = new Vector3( 0f, 0f, 12.5f );
            RaycastHit hit;
            // A 2 m ray forward from z 12.5, limited by the mask to layer 8, must meet the wall.
            Assert.True( Physics.Raycast( drone.transform.position, Vector3.forward, out hit, 2f, 1 << 8 ) );
            // The steering point stays within 2 m of where the ray hit.
            Assert.InRange( Vector3.Distance( drone.AvoidObjects( hit ), hit.point ), 0f, 2f );
        }

        [Fact]
        public void ADroneThatSeesThePlayerTelegraphsAndFiresOnItsOwn () {
            Play.Start( ToTheRound );
            // The shot controller has sent no drone yet: the shot that hurt came from a drone's own look-out.
            Assert.DoesNotContain( "DroneMesh:engage", commanded );
            // The first two DroneMesh commands, in order, come from the drone's own attack.
            Assert.Equal( new[] { "DroneMesh:telegraph", "DroneMesh:fire" }, commanded.FindAll( c => c.StartsWith( "DroneMesh:" ) ).GetRange( 0, 2 ) );
            Assert.Equal( 90, Player.CurrentHp );
        }

        [Fact]
        public void AGroupWithoutTargetFailsAndTheLastDroneOfAGroupReturnsItsController () {
            Play.Start( ToTheSwarm );
            var swarms = DroneSwarmManager.Instance;
            Assert.Single( swarms.ActiveGroups );
            var log = Play.Logged( () => {
                // The target is put back afterwards, so later code sees the group as it was
                // defined.
                var target = swarms.DefinedGroups[1].Target;
                swarms.DefinedGroups[1].Target = null;
                swarms.ActivateGroup( 1 );
                swarms.DefinedGroups[1].Target = target;
            } );
            Assert.Contains( "Failed Init : Missing Target Object : Pair", log );
            // The group that failed is not added; only the first swarm is active.
            Assert.Single( swarms.ActiveGroups );

            var controller = swarms.ActiveGroups[0];
            // Destroying every group empties the list and turns off the controller.
            swarms.DestroyAll();
            Assert.Empty( swarms.ActiveGroups );
            Assert.False( controller.gameObject.activeSelf );
            // allKilled is set only after a short wait, not at once.
            Play.Do( "wait 0.02" );
            Assert.True( ShotController.Instance.allKilled );
        }

        [Fact]
        public void AGroupWhoseFirstDronesFallBeforeTheNextAreSpawnedSpawnsTheRestAndEndsWithTheLast () {
            Play.Start( ToTheSwarm );
            var swarms = DroneSwarmManager.Instance;
            // Activating group 0 again makes a new controller, at index 1.
            swarms.ActivateGroup( 0 );
            Play.Do( "wait 0.05" );
            var controller = swarms.ActiveGroups[1];
            // The first drone leaves before the group has spawned its others.
            new List<DroneMovement>( controller.ActiveDrones )[0].SelfDeSpawn();
            // 0.7 s later the group has spawned the rest, and two drones are active.
            Play.Do( "wait 0.7" );
            Assert.Equal( 2, controller.ActiveDrones.Count );
            Assert.Contains( controller, swarms.ActiveGroups );

            // The last go while the group still waits out its spawn delay: it ends when the wait does.
            foreach ( var drone in new List<DroneMovement>( controller.ActiveDrones ) ) drone.SelfDeSpawn();
            // 0.3 s after the last drone leaves, the group has ended and is off.
            Play.Do( "wait 0.3" );
            Assert.DoesNotContain( controller, swarms.ActiveGroups );
            Assert.False( controller.gameObject.activeSelf );
        }

        [Fact]
        public void ATimedSpawnerSwitchedOffInItsWaitSpawnsAgainWhenBackOn () {
            Play.Start( ToTheSwarm );
            // Spawns a new Crate every 0.5 s, up to 3.
            var spawner = Switch<TimedSpawn>( GameObject.Find( "Level" ), "source", new GameObject( "Crate" ), "delay", 0.5f, "limit", 3 );
            // 0.2 s into the first 0.5 s wait, the spawner is cycled off and on.
            Play.Do( "wait 0.2" );
            spawner.SetActive( false );
            spawner.SetActive( true );
            // 0.6 s after it is back on, past one 0.5 s wait but not two, exactly one crate must
            // exist.
            Play.Do( "wait 0.6" );
            Assert.Single( spawner.GetComponent<TimedSpawn>().spawnSet );
        }

        [Fact]
        public void TheWallCannonCyclesFiresAndDiesIntoItsDeathObjectButNotThroughItsDoor () {
            Play.Start( ToTheSwarm );
            var cannon = GameObject.Find( "Level" ).transform.Find( "Wave2/Cannon" ).GetComponent<CyborgEnemyCannon>();
            // Wave2 starts inactive and is woken here so the cannon runs its cycle.
            cannon.transform.parent.gameObject.SetActive( true );
            // The cycle fires 2 s in; the shot then flies some 14 m from the wall to the player and costs its damage.
            Play.Do( "wait 2.1" );
            var health = Player.CurrentHp;
            // 1.4 s of flight later, the player has lost exactly the projectile prefab's damage.
            Play.Do( "wait 1.4" );
            Assert.Equal( health - cannon.projectilePrefab.GetComponent<CyborgEnemyCannonProjectile>().damage, Player.CurrentHp );
            Assert.Equal( new[] { "Cannon:cannonOpen", "Cannon:telegraph", "Cannon:cannonClose" }, commanded.FindAll( c => c.StartsWith( "Cannon:" ) ).GetRange( 0, 3 ) );

            var door = cannon.transform.Find( "CannonHousing/cannon_door_anim" );
            // A shot aimed at the door must leave the cannon at its full 50.
            Beam( door.position );
            Assert.Equal( 50, cannon.currentHealth );
            // 50 damage taken directly kills the cannon.
            cannon.TakeDamage( 50 );
            Assert.False( cannon.isAlive );
            Play.Do( "wait 0.2" );
            Assert.True( GameObject.Find( "Wave2End" ) != null );
            // Death brings in Wave2End and removes the housing.
            Assert.Null( GameObject.Find( "CannonHousing" ) );
        }

        #endregion

        #region Score and end

        [Fact]
        public void KillsScoreAtTheMultiplierWhichAHitResetsAndTheCountUpStepsByAHundred () {
            Play.Start( ToTheSwarm );
            var manager = CyborgGameplayManager.Instance;
            manager.AddPointsToScore( 100 );
            manager.AddPointsToScore( 100 );
            Assert.Equal( "x2", Player.MultiplierText.text );
            // 100 at x1, 100 at x1 (raising it to x2), then 150 at x2 = 300, for 500 in all.
            manager.AddPointsToScore( 150 );
            Assert.Equal( 500, Score );

            // Any hit resets the multiplier to 1 and blanks its text.
            Player.TakeDamage( 10 );
            Assert.Equal( 1, manager.pointMultiplier );
            Assert.Equal( string.Empty, Player.MultiplierText.text );

            // The count-up starts at the first step, 100, and reaches the 500 total within 0.3 s;
            // the text keeps a trailing space.
            manager.ShowScore();
            Assert.Equal( "Score: 100 ", manager.scoreMessage.text );
            Play.Do( "wait 0.3" );
            Assert.Equal( "Score: 500 ", manager.scoreMessage.text );
        }

        [Fact]
        public void SwitchesApplyTheirValueOnceThenTurnOff () {
            Play.Start( ToTheSwarm );
            var shots = ShotController.Instance;
            var spawner = GameObject.Find( "Level" ).transform.Find( "Spawner2" ).gameObject;
            var go = GameObject.Find( "Level" );
            Switch<SetRangeDroneLimit>( go, "shotController", shots.gameObject, "newInt", 4 );
            Switch<DroneShootingToggle>( go, "shotController", shots.gameObject, "newState", false );
            Switch<ChangeSpawnerObject>( go, "newSpawnerObject", spawner );
            var watch = Switch<WatchSpawnLimit>( go, "active", true );
            // Lets all four switches wake and apply before their effects are checked.
            Play.Do( "wait 0.1" );
            Assert.Equal( 4, shots.spawnIfLessThan );
            Assert.False( shots.dronesCanShoot );
            Assert.Same( spawner, shots.spawner );
            Assert.True( shots.shouldWatchForLessThan );
            // The watch switch has turned its own object off after applying.
            Assert.False( watch.activeSelf );
            // Under the limit the spawner is woken once and sends a pair.
            Assert.Equal( 5, ShotController.Instance.enemyShooterList.Count );

            var shooter = shots.enemyShooterList[0];
            Switch<ShotManual>( go, "shooter", new[] { shooter } );
            // The manual shot fires as the switch is woken, with no wait needed.
            Assert.Contains( "DroneMesh:fire", commanded );
        }

        #endregion

        #region Helpers

        private static CyborgPlayer Player {
            get { return CyborgPlayer.Instance; }
        }

        private static CyborgWeapon Weapon {
            get { return CyborgGameplayManager.Instance.weaponHolder.GetComponent<CyborgWeapon>(); }
        }

        private static int Score {
            // Reads the private score field, since only the shown text is public.
            get { return Scene.Get<int>( CyborgGameplayManager.Instance, "currentScore" ); }
        }

        private static int Shots {
            // Counts every child under the pool, so it is whatever the pool holds at the moment of
            // the call.
            get { return GameObject.Find( "PlayerProjectilePool" ).transform.childCount; }
        }

        /// <summary>Rests the gaze on the first drone found for each kill, glancing up between them.</summary>
        private static string[] Shoot ( int drones ) {
            var commands = new List<string>();
            for ( var i = 0; i < drones; i++ ) {
                commands.Add( "look Enemy 2.5" );
                commands.Add( "head 0 -30 0 0.1" );
            }
            return commands.ToArray();
        }

        /// <summary>Fires that many player shots straight into the first drone found.</summary>
        private static void Fire ( int shots ) {
            // Looked up once per call, so each call aims all its shots at the same drone, even
            // after it dies.
            var enemy = GameObject.Find( "Enemy" );
            for ( var i = 0; i < shots; i++ ) Beam( enemy.transform.position );
        }

        /// <summary>A player shot from the pool, placed just short of the point and heading at it.</summary>
        private static void Beam ( Vector3 at ) {
            var pool = CyborgGameplayManager.Instance.playerProjectilePool;
            // 0.6 m back along -z with no rotation, so the shot faces +z, toward the point.
            var beam = pool.Spawn( at - Vector3.forward * 0.6f, Quaternion.identity );
            // A basic shot with 10 damage, the unit the shooting test counts in.
            beam.GetComponent<CyborgProjectile>().ApplyProjectileValues( WeaponType.Basic, 10 );
            // Lets the shot reach the point and land before the next one is placed.
            Play.Do( "wait 0.06" );
        }

        /// <summary>A sequence switch made under the level and woken, as the scene's activation chains do.</summary>
        private static GameObject Switch<T> ( GameObject parent, params object[] fields ) where T : Component {
            var go = new GameObject( typeof( T ).Name );
            // Inactive while the component is added, so only the activation below wakes it, after
            // its fields are set.
            go.SetActive( false );
            go.transform.SetParent( parent.transform, false );
            new Scene().Add<T>( go, fields );
            go.SetActive( true );
            return go;
        }


        #endregion
    }
}
