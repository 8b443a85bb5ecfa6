/*
 * Drives the PelveTor game through scripted player commands and checks its dashes, blocking,
 * waves, scoring and finale. Some tests go through the hub with Play.Start and gaze commands until
 * scene 5 is running. Others use Load to start the program, open scene 5 directly and change the
 * spawn settings before any wave comes, then place enemies with Spawn from the shared enemy pool.
 * The constructor clears the game's static delegates so that handlers left by an earlier test's
 * objects are not called. Private fields are read by name through Scene.Get, and App.LastScore
 * holds the result of a finished game.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Common.Time;
using Example.Host;
using PelveTor;
using PelveTor.WW;
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using Xunit;

namespace Selravex.Tests {

    /// <summary>
    /// The tests share the engine, singletons and statics, so they depend on the assembly-wide
    /// CollectionBehavior setting that turns off parallel runs.
    /// </summary>
    public class PelveTorTests {

        /// <summary>
        /// The height of the arena floor. Spawn positions are built on it, and dash results are
        /// compared with it.
        /// </summary>
        private const float Floor = -1.6f;

        /// <summary>The game's static events outlive its objects: each test starts with none.</summary>
        public PelveTorTests () {
            // Types with no namespace have a null Namespace and are skipped. The StartsWith test
            // takes in PelveTor.WW along with PelveTor.
            foreach ( var type in typeof( PelveTorManager ).Assembly.GetTypes().Where( t => t.Namespace != null && t.Namespace.StartsWith( "PelveTor" ) ) ) {
                foreach ( var field in type.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic ) ) {
                    // Delegate-typed fields include events' backing fields, so nulling them drops
                    // every subscriber. Static fields of other types are left as they are.
                    if ( typeof( Delegate ).IsAssignableFrom( field.FieldType ) ) field.SetValue( null, null );
                }
            }
        }

        #region Jobs

        [Fact]
        public void GazingAtAnEnemyDashesAtItAndTheSwordCutsItDown () {
            // The hub walk logs in, picks this game and presses Go. The final 8-second wait gives
            // the first wave time to spawn.
            Play.Start( "wait 1", "look LoginButton 2", "wait 1", "look PelveTorButton 2", "wait 2", "look GoButton 3", "wait 8" );
            // Build index 5 is the game scene, the same one Load opens directly.
            Assert.Equal( 5, Play.Scene );
            // The position is taken before the dash, so the direction check below compares against
            // where the enemy stood.
            var enemy = GameObject.Find( "Parademon(Clone)" ).transform.position;

            // The look targets the enemy's Gaze child, which is what starts the dash.
            Play.Do( "look Parademon(Clone)/Gaze 2" );

            // The rig dashed along the floor toward the enemy, and the dash is cooling down.
            var rig = Dash.Instance.transform.position;
            Assert.Equal( Floor, rig.y, 3 );
            Assert.True( rig.magnitude > 5f );
            // A dot product above 0.9 between the two unit vectors means the rig lies within about
            // 25.8 degrees of the enemy's direction, as seen from the origin.
            Assert.True( Vector3.Dot( rig.normalized, enemy.normalized ) > 0.9f, "rig " + rig + " enemy " + enemy );
            // The cooldown flag is private and is read by name.
            Assert.True( Scene.Get<bool>( Dash.Instance, "dashIsOnCD" ) );

            // Turning the head for 4 s lets the sword meet the enemy. A score of 500 is one kill,
            // as KillsAndClearedWavesScore shows.
            Play.Do( "head 0 -30 0 4" );
            Assert.True( ScoreManager.Instance.Score >= 500, "score " + ScoreManager.Instance.Score );
        }

        [Fact]
        public void EnemiesComeInWavesAndWhenTheyKillThePlayerTheGameEndsOnTheScoreScreen () {
            Play.Start( "wait 1", "look LoginButton 2", "wait 1", "look PelveTorButton 2", "wait 2", "look GoButton 3", "wait 8" );
            // By the end of the 8-second wait the first wave has already produced enemies.
            Assert.True( WWManager.Instance.Enemies.Count > 0 );
            Assert.Equal( 1, SpawnManager.Instance.WaveNumber );
            var health = PlayerHealth.Instance;
            Play.Do( "look Parademon(Clone)/Gaze 2" );
            // Health is cut to 20 so that the 10-point blows seen in the landing test finish the
            // player within the next 25 s.
            health.currentHealth = 20;

            // Facing away keeps the sword off the enemies, so they keep striking.
            Play.Do( "head 180 0 0 25" );

            Assert.True( health.dead );
            Assert.Equal( "YOU LOSE", health.loseText.text );
            Assert.False( Scene.Get<bool>( WWManager.Instance, "startTimer" ) );
            var score = App.LastScore;
            // Win stays true even though the player died. Efficiency is 0 because it follows the
            // health left, as the quit test shows (745 gives 74).
            Assert.True( score.Win );
            Assert.Equal( 0, score.EfficiencyValue );

            // The score screen's home button returns to build index 0.
            Play.Do( "look ScoreHomeButton 3", "wait 2" );
            Assert.Equal( 0, Play.Scene );
        }

        [Fact]
        public void TheExamplePlaysFromTheHubThroughTheBlastToTheScoreScreenAndHome () {
            // Climbs parent folders from the test output until it finds the solution file. The
            // example script is read relative to that folder.
            var root = new DirectoryInfo( AppContext.BaseDirectory );
            while ( !File.Exists( Path.Combine( root.FullName, "Selravex.sln" ) ) ) root = root.Parent;

            // Each line of the script file is one player command. Logged gathers everything
            // written to the console while the script plays.
            var log = Play.Logged( () => Play.Start( File.ReadAllLines( Path.Combine( root.FullName, "example", "pelvetor.txt" ) ) ) );

            // The third wave is harder; then the ring, the blast and the score.
            Assert.Contains( "Difficulty Increased.", log );
            Assert.Contains( "Shorter spawn interval: 5.5", log );
            Assert.Equal( 0, Play.Scene );
            Assert.True( App.LastScore.Win );
            // By the tenth-of-health rule in the quit test, 86 matches ending with 860 to 869
            // health.
            Assert.Equal( 86, App.LastScore.EfficiencyValue );
            // The high score is kept in PlayerPrefs under "HighScore".
            Assert.True( PlayerPrefs.GetInt( "HighScore" ) > 10000 );
        }

        #endregion

        #region Dash, attack and block

        [Fact]
        public void HoldingTheButtonRaisesTheShieldThatStopsBlowsATapDoesNot () {
            // With no setup, Load delays the first wave by 1000 s, so only enemies placed by Spawn
            // take part.
            Load();
            // The sword stays down, so the enemy lives to strike. It stops a little right of the head, where its blows
            // meet the shield and the sword arm's bracer together and slide off the bracer before they reach the body.
            PlayerAttack.Instance.swordCollider.enabled = false;
            Spawn( new Vector3( 0.35f, Floor, 6f ) );
            var health = PlayerHealth.Instance;
            var shield = GameObject.Find( "Weapons" ).transform.Find( "ShieldBlocker" ).gameObject;

            // A "key" command with no duration is a short press. The log is checked so that a
            // failure inside the press handling cannot pass silently.
            var log = Play.Logged( () => Play.Do( "key Mouse0", "wait 0.5" ) );
            Assert.DoesNotContain( "Exception", log );
            Assert.False( Block.Instance.IsBlocking );

            // Let go just after the hold begins: the shield comes down and stays down.
            Play.Do( "key Mouse0 0.32", "wait 0.5" );
            Assert.False( Block.Instance.IsBlocking );
            Assert.False( shield.activeSelf );

            // Input.SetKey keeps the button down across the following commands until it is set
            // false again.
            Input.SetKey( KeyCode.Mouse0, true );
            Play.Do( "head 0 -40 0 0.6" );
            Assert.True( Block.Instance.IsBlocking );
            Assert.True( shield.activeSelf );
            Play.Do( "head 0 -40 0 8" );
            // Eight seconds of blows leave the full 1000, because all of them were blocked.
            Assert.Equal( 1000, health.currentHealth );

            Input.SetKey( KeyCode.Mouse0, false );
            // 0.2 s after release is enough for the shield to drop.
            Play.Do( "head 0 -40 0 0.2" );
            Assert.False( Block.Instance.IsBlocking );
            Assert.False( shield.activeSelf );
            Play.Do( "head 0 -40 0 4" );
            // The same stance without the shield now takes damage.
            Assert.True( health.currentHealth < 1000 );
        }

        [Fact]
        public void AnEnemyLeftAndReachedAgainLandsAnewBeforeItStrikes () {
            Load();
            PlayerAttack.Instance.swordCollider.enabled = false;
            var attack = Spawn( new Vector3( 0.35f, Floor, 6f ) ).GetComponent<EnemyAttack>();
            var health = PlayerHealth.Instance;
            var rig = Dash.Instance.transform;
            // Polls in 0.1-second steps, at most 60 times (6 s), until the private inRange flag is
            // set. This way the steps below start right at the beginning of the landing.
            for ( var i = 0; i < 60 && !Scene.Get<bool>( attack, "inRange" ); i++ ) Play.Do( "head 0 -40 0 0.1" );

            // Half a second into its landing the player steps back out of its reach and in again: the landing starts
            // over, and only then do its blows come, one in each cooldown.
            Play.Do( "head 0 -40 0 0.5" );
            // Moving the rig 6 back along z takes it out of the enemy's reach. It is then moved 6
            // forward again.
            rig.position += new Vector3( 0f, 0f, -6f );
            Play.Do( "head 0 -40 0 0.2" );
            rig.position += new Vector3( 0f, 0f, 6f );
            Play.Do( "head 0 -40 0 1.3" );
            // 1.3 s after the return, the enemy still cannot damage and health is full. So the
            // landing restarted, instead of going on from its first 0.5 s.
            Assert.False( attack.CanDamage );
            Assert.Equal( 1000, health.currentHealth );
            Play.Do( "head 0 -40 0 4" );
            // Within the next 4 s exactly one blow lands: 1000 − 10 = 990.
            Assert.Equal( 990, health.currentHealth );
        }

        [Fact]
        public void ADashStopsShortOfAWallWaitsOutItsCooldownAndSkipsNearEnemies () {
            Load();
            var dash = Dash.Instance;
            // At z = 78, facing +z, the wall's face at 85 is 7 ahead. A metre short of it is 84.
            dash.transform.position = new Vector3( 0f, Floor, 78f );
            Play.Do( "head 0 0 0 0.1" );

            // The front wall's face is 7 ahead: the dash stops a metre short, on the floor.
            dash.checkCanDash();
            // 0.6 s is long enough for a dash to finish.
            Play.Do( "wait 0.6" );
            // The rig must end within 6 cm of (0, Floor, 84).
            Assert.True( Vector3.Distance( new Vector3( 0f, Floor, 84f ), dash.transform.position ) < 0.06f, dash.transform.position.ToString() );

            // On cooldown nothing happens; after it, a dash with no wall in range goes its full 10.
            Play.Do( "head 180 0 0 0.1" );
            dash.checkCanDash();
            Play.Do( "wait 0.6" );
            // The second dash came during the cooldown, so z stays at 84.
            Assert.Equal( 84f, dash.transform.position.z, 1 );
            // Another 1.5 s, 2.1 s in all since the first dash, ends the cooldown.
            Play.Do( "wait 1.5" );
            dash.checkCanDash();
            Play.Do( "wait 0.6" );
            // Facing -z with no wall in range, the full dash of 10 goes from 84 to 74.
            Assert.Equal( 74f, dash.transform.position.z, 1 );

            // An enemy within the minimum dash distance can't be gazed at; one beyond it can (they come from behind,
            // out of the sword's reach).
            var near = Spawn( new Vector3( 0f, Floor, 72f ) ).transform.Find( "Gaze" ).GetComponent<Collider>();
            // Seen from z = 74, the near enemy is 2 away and the far one 8 away, so the minimum
            // dash distance lies between them.
            var far = Spawn( new Vector3( 0f, Floor, 66f ) ).transform.Find( "Gaze" ).GetComponent<Collider>();
            Play.Do( "head 0 -60 0 2" );
            Assert.False( near.enabled );
            Assert.True( far.enabled );

            // The dead don't dash.
            PlayerHealth.Instance.dead = true;
            Play.Do( "head 180 0 0 2" );
            dash.checkCanDash();
            Play.Do( "wait 0.6" );
            // z stays at 74 while the player is dead.
            Assert.Equal( 74f, dash.transform.position.z, 1 );
        }

        [Fact]
        public void HitsWhileDashingAreIgnoredAndQuittingScoresATenthOfTheHealth () {
            Load();
            var health = PlayerHealth.Instance;
            Play.Do( "head 0 0 0 0.1" );
            // The dash starts facing +z. A 0.1-second wait lands mid-dash.
            Dash.Instance.checkCanDash();
            Play.Do( "wait 0.1" );
            Assert.True( Dash.Instance.IsDashing );
            health.takeDamage( 100 );
            // The 100 damage taken while dashing is dropped, so health stays 1000.
            Assert.Equal( 1000, health.currentHealth );

            Play.Do( "wait 1" );
            // The dash has ended, so 255 applies: 1000 − 255 = 745.
            health.takeDamage( 255 );
            Assert.Equal( 745, health.currentHealth );
            UnityEngine.Object.FindObjectOfType<PelveTorManager>().GameQuit();
            // 745 / 10 = 74.5, and the stored efficiency is 74.
            Assert.Equal( 74, App.LastScore.EfficiencyValue );
            Assert.True( App.LastScore.Win );
        }

        #endregion

        #region Waves, enemies, crystal and score

        [Fact]
        public void SpawnersHoldOffWhileThePlayerIsNearOrTheCapIsReached () {
            // The setup runs before any wave. A 100 m distance keeps the player inside every
            // spawner's hold-off range.
            Load( s => s.spawnerPlayerDistance = 100f );
            Play.Do( "wait 4" );
            Assert.Empty( WWManager.Instance.Enemies );

            // A cap of 0 means no enemy may be spawned.
            Load( s => s.maxAllowedEnemies = 0 );
            Play.Do( "wait 4" );
            Assert.Empty( WWManager.Instance.Enemies );

            // Otherwise a group of one to three comes from a spawner's spawn positions.
            Load( s => { } );
            Play.Do( "wait 4" );
            var enemies = WWManager.Instance.Enemies;
            Assert.InRange( enemies.Count, 1, 3 );
            // Every enemy stands more than 6 from the centre line on x, where the two side
            // spawners are.
            Assert.All( enemies, e => Assert.True( Mathf.Abs( e.transform.position.x ) > 6f ) );
        }

        [Fact]
        public void AWaveStartsFromTheSpawnPointsLeftEvenFewerThanItAsksForOrNone () {
            // One spawn point more is asked for than are left: each one left spawns.
            Load( s => s.multiSpawn = 3 );
            // multiSpawn = 3 asks for one more point than the two spawners give. The run must
            // neither throw nor skip the ones available.
            var log = Play.Logged( () => Play.Do( "wait 4" ) );
            Assert.DoesNotContain( "Exception", log );
            var enemies = WWManager.Instance.Enemies;
            Assert.Contains( enemies, e => e.transform.position.x < -6f );
            Assert.Contains( enemies, e => e.transform.position.x > 6f );

            // With none yet (both join at the second wave), nothing spawns.
            Load( s => { GameObject.Find( "SpawnerLeft" ).GetComponent<Spawner>().activeWave = 2; GameObject.Find( "SpawnerRight" ).GetComponent<Spawner>().activeWave = 2; } );
            // Both spawners are set to join at wave 2, so wave 1 finds no spawn point at all.
            log = Play.Logged( () => Play.Do( "wait 4" ) );
            Assert.DoesNotContain( "Exception", log );
            Assert.Empty( WWManager.Instance.Enemies );
        }

        [Fact]
        public void KillsAndClearedWavesScoreAndTheHighScoreIsKept () {
            Load();
            var score = ScoreManager.Instance;
            var enemy = Spawn( new Vector3( 0f, Floor, 12f ) );
            var health = enemy.GetComponent<EnemyHealth>();
            Play.Do( "wait 0.1" );

            // A fresh enemy has 50 health (see the pool test). A 25-point sword hit leaves 25 and
            // scores nothing.
            health.takeDamage( 25, DamageType.sword );
            Assert.Equal( 25, health.currentHealth );
            Assert.Equal( 0, score.Score );
            health.takeDamage( 100, DamageType.none );
            // The next 100 damage stops at 0 health and the kill scores 500.
            Assert.Equal( 0, health.currentHealth );
            Assert.True( health.Dying );
            Assert.Equal( 500, score.Score );
            health.takeDamage( 100, DamageType.none );
            // Damage to an enemy already dying scores no second kill.
            Assert.Equal( 500, score.Score );

            // The body dissolves and goes back to the pool.
            Play.Do( "wait 2.5" );
            // 2.5 s later the dissolved body is inactive and has been removed from WWManager's
            // list.
            Assert.False( enemy.activeSelf );
            Assert.Empty( WWManager.Instance.Enemies );

            // Falling out of the arena kills.
            var faller = Spawn( new Vector3( 0f, -30f, 12f ) );
            // Spawned at y = −30, well under the floor, the enemy counts as dead within 0.1 s,
            // adding a second 500.
            Play.Do( "wait 0.1" );
            Assert.True( faller.GetComponent<EnemyHealth>().Dying );
            Assert.Equal( 1000, score.Score );

            score.updateScore( ScoreTypes.waveClear );
            // A cleared wave adds 1000 (1000 → 2000), and the high score follows it up to 2000.
            Assert.Equal( 2000, score.Score );
            Assert.Equal( 2000, PlayerPrefs.GetInt( "HighScore" ) );
        }

        [Fact]
        public void AnEnemyKilledWhileDownComesBackFromThePoolToFallAfresh () {
            Load();
            var enemy = Spawn( new Vector3( 0f, Floor, 12f ) );
            var move = enemy.GetComponent<EnemyMove>();
            Play.Do( "wait 1.2" );
            // The enemy is knocked over after its 1.2-second landing and then killed while still
            // down.
            move.KnockOver();
            enemy.GetComponent<EnemyHealth>().takeDamage( 100, DamageType.none );
            Play.Do( "wait 3" );
            Assert.False( enemy.activeSelf );

            // The pool hands back the same inactive object instead of creating a new one.
            Assert.Same( enemy, Spawn( new Vector3( 0f, Floor, 12f ) ) );
            Play.Do( "wait 1.2" );
            move.KnockOver();
            Play.Do( "wait 0.1" );
            // The reused enemy can be knocked over again and has its full 50 health, so nothing
            // from its earlier death carried over.
            Assert.True( move.KnockedOver );
            Assert.Equal( 50, enemy.GetComponent<EnemyHealth>().currentHealth );
        }

        [Fact]
        public void TheCrystalCountsTheEnemiesAroundItAndThePlayerMayComeNear () {
            Load();
            var crystal = GameObject.Find( "Crystal" ).transform.position;
            // The player stands 1 m from the crystal on its −z side, to check that being this
            // close does not throw.
            Dash.Instance.transform.position = crystal + new Vector3( 0f, 0f, -1f );

            var log = Play.Logged( () => Play.Do( "wait 0.5" ) );
            Assert.DoesNotContain( "Exception", log );

            Spawn( crystal + new Vector3( 0f, 0f, 1f ) );
            Play.Do( "wait 0.1" );
            // One enemy placed 1 m on the other side is counted among the crystal's nearby
            // enemies.
            Assert.Equal( 1, WWEnemyManager.Instance.nearbyEnemies.amount );
        }

        [Fact]
        public void AnEnemyStoppedNearThePlayerHoldsItsPlaceAgainstThoseArrivingBehindIt () {
            Load();
            PlayerAttack.Instance.swordCollider.enabled = false;
            var first = Spawn( new Vector3( 0f, Floor, 5f ) );
            // The first enemy walks in from z = 5 and has stopped by 3 s.
            Play.Do( "head 0 -40 0 3" );
            var stopped = first.transform.position;
            Spawn( new Vector3( 0f, Floor, 7f ) );
            Spawn( new Vector3( 0.2f, Floor, 9f ) );
            Play.Do( "head 0 -40 0 4" );
            // The first enemy's position must be exactly the same, not just close, after two more
            // enemies press in from behind (one 0.2 m off to the side).
            Assert.Equal( stopped, first.transform.position );
        }

        #endregion

        #region Finale

        [Fact]
        public void AfterTheTimerARingSpawnsAndAGazeAtItBlastsEveryEnemyInSlowMotion () {
            // Passing a setup skips Load's 1000-second delay. This one zeroes the final timer on
            // WWManager instead of changing the spawner.
            Load( s => WWManager.Instance.finalSpawnTimer = 0 );
            Play.Do( "head 0 -40 0 8" );
            var spawning = SpawnManager.Instance;
            Assert.True( spawning.readyForBoosh );
            var ring = WWManager.Instance.Enemies.ToArray();
            // The ring has 10 enemies, all between z = 20 and z = 50.
            Assert.Equal( 10, ring.Length );
            Assert.All( ring, e => Assert.InRange( e.transform.position.z, 20f, 50f ) );

            // The blast's slow motion is read on the level clock from the application's time
            // manager.
            var clock = App.ApplicationManager.TimeManager.GetClockController<SelravexClockController>().LevelClock;
            Play.Do( "look Parademon(Clone)/Gaze 3", "head 0 -40 0 1.5" );
            // During the blast, the level clock runs at half speed.
            Assert.Equal( 0.5f, clock.localTimeScale );
            Assert.All( ring, e => Assert.True( e.GetComponent<EnemyHealth>().Dying ) );
            // Each of the 10 enemies adds 600: a kill's 500 plus 100 more, so 6000 in all.
            Assert.Equal( 10 * ( 100 + 500 ), ScoreManager.Instance.Score );

            // The blast carries each enemy along its own path to its target, even as others come or go back to the
            // pool.
            var boosh = UnityEngine.Object.FindObjectOfType<Boosh>();
            // Both lists are copied before more spawning changes anything. Index i is paired with
            // ring[i] by order.
            var starts = Scene.Get<System.Collections.Generic.List<Vector3>>( boosh, "startPositions" ).ToArray();
            var targets = Scene.Get<System.Collections.Generic.List<Vector3>>( boosh, "targetPositions" ).ToArray();
            // An extra enemy behind the player changes the enemy list while the blast is running.
            Spawn( new Vector3( 0f, Floor, -10f ) );
            var log = Play.Logged( () => Play.Do( "head 0 -40 0 6" ) );
            Assert.DoesNotContain( "Exception", log );
            for ( var i = 0; i < ring.Length; i++ ) {
                var p = ring[i].transform.position;
                // along projects the enemy's movement onto the unit vector from start to target.
                // Dividing by the path length gives the lerp fraction. For example, start z = 20,
                // target z = 40, p at z = 30: along = 10, the fraction is 0.5, and the lerp lands
                // on p, so the distance is 0.
                var along = Vector3.Dot( p - starts[i], ( targets[i] - starts[i] ).normalized );
                Assert.True( Vector3.Distance( p, Vector3.Lerp( starts[i], targets[i], along / Vector3.Distance( starts[i], targets[i] ) ) ) < 0.01f, i + ": " + p );
            }
            // After the blast the level clock is back at full speed. Full health gives an
            // efficiency of 100.
            Assert.Equal( 1f, clock.localTimeScale );
            Assert.True( App.LastScore.Win );
            Assert.Equal( 100, App.LastScore.EfficiencyValue );
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Loads the scene straight, as the engine would without the hub, and sets the spawning values first: the
        /// game begins at once, and no wave comes unless <paramref name="setup"/> asks.
        /// </summary>
        private static void Load ( Action<SpawnManager> setup = null ) {
            // With no commands, the program starts and stays in the hub scene until the load
            // below.
            Play.Start();
            SceneManager.LoadScene( 5 );
            // One engine step lets the loaded scene's objects come up before SpawnManager.Instance
            // is read.
            Engine.Step();
            var spawning = SpawnManager.Instance;
            // The setup replaces the 1000-second delay, so any test with a setup gets the scene's
            // own first-spawn delay.
            if ( setup != null ) setup( spawning ); else spawning.firstSpawnDelay = 1000f;
            Play.Do( "wait 0.1" );
        }

        private static GameObject Spawn ( Vector3 position ) {
            // The object returned may be a pooled one used before, as AnEnemyKilledWhileDown
            // shows.
            return SpawnManager.Instance.enemyPool.Spawn( position, Quaternion.identity );
        }


        #endregion
    }
}
