/*
 * Drives a hub-and-games app through scripted gaze and head steps (Play.Start, Play.Do) and checks
 * the pre-level menu, pause, score screen, audio, fading and clock scales. The constructor
 * replaces the Flash and PelveTor entries of App.Scenes with Build, which creates a TestGame plus
 * the menus a game scene holds. Dispose writes back the copy taken when the instance was made.
 * TestGame appends its hook calls and pause events to Calls, so tests can compare exact call
 * order. Tests reach the running game through Game after navigating into it. Some tests reset the
 * Engine and clear a private static login flag first, so a fresh start reads saved preferences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Chronos;
using Common;
using Common.Game;
using Common.Scripts.Audio;
using Common.Scripts.Game;
using Common.Time;
using Common.UI;
using Common.UI.EndGame;
using Cyborg;
using DarkTonic.MasterAudio;
using Example.Host;
using LannoLor.Application.Game;
using LannoLor.Application.UI.Pausing;
using LannoLor.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Selravex.Tests {

    /// <summary>
    /// The shared jobs: the pre-level menu, pause, the score screen, audio and time. They play in a game scene of the
    /// tests' own (a plain game manager with the menus every game scene holds), put in place of a game for the test.
    /// </summary>
    public class SharedTests : IDisposable {

        /// <summary>A game that records the level hooks and pause events it gets.</summary>
        public class TestGame : GameManager {
            /// <summary>
            /// Entries are appended in arrival order, and tests compare the whole sequence, so any
            /// extra or reordered hook makes those asserts fail.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            private void Awake () {
                // The GamePaused flag picks the entry: true records "paused", false records
                // "resumed".
                GamePaused += paused => Calls.Add( paused ? "paused" : "resumed" );
            }

            protected override void CountDownStarted () { Calls.Add( "CountDownStarted" ); }

            protected override void BeginGame () { Calls.Add( "BeginGame" ); }

            /// <summary>Ends the level as a game does: the score first, then GameQuit.</summary>
            public void End ( bool win, int efficiency ) {
                // The score fields are set before GameQuit so the score screen reads them.
                // AGameThatEndsWithoutAScoreShowsAFail skips this and calls GameQuit alone.
                var score = GetScore<SelravexScore>();
                score.Win = win;
                score.EfficiencyValue = efficiency;
                GameQuit();
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this copy holds the scene
        /// builders as they were before Flash and PelveTor are replaced.
        /// </summary>
        private readonly Dictionary<int, Action<Scene>> games = new Dictionary<int, Action<Scene>>( App.Scenes );

        public SharedTests () {
            // Each test starts with MasterAudio unmuted and unpaused, whatever an earlier test in
            // the same process left behind.
            MasterAudio.UnmuteEverything();
            MasterAudio.UnpauseEverything();
            // The test's own game stands in for Flash (the menu with toggles) and PelveTor (the last game).
            App.Scenes[(int)SelravexGame.Flash] = Build;
            App.Scenes[(int)SelravexGame.PelveTor] = Build;
        }

        public void Dispose () {
            // Writes every copied entry back, which puts the replaced Flash and PelveTor builders
            // back in place.
            foreach ( var game in games ) App.Scenes[game.Key] = game.Value;
        }

        private static void Build ( Scene scene ) {
            // The game object is added first, then App.GameMenus adds the menus a game scene
            // holds, so the pre-level, pause and score menus exist as in a real game.
            scene.Add<TestGame>( scene.Object( "TestGame" ) );
            App.GameMenus( scene );
        }

        private static TestGame Game {
            // Looked up again on each access, so after Replay reloads the scene it returns the new
            // instance. Tests that leave the game keep their own reference first.
            get { return UnityEngine.Object.FindObjectOfType<TestGame>(); }
        }

        private static GlobalClock Clock ( string key ) {
            // The cast throws InvalidCastException if the key names a clock that is not a
            // GlobalClock.
            return (GlobalClock)Timekeeper.instance.Clock( key );
        }

        /// <summary>Logs in, picks the Flash button and waits on its pre-level menu.</summary>
        private static void ToFlashMenu () {
            // Each "look" step gazes at the named object for the given seconds. The final head
            // step holds the head at zero angles for 2 s while the game's scene loads.
            Play.Start( "wait 1", "look LoginButton 2", "wait 1", "look FlashButton 2", "head 0 0 0 2" );
        }

        /// <summary>From the hub into the test's game, past the countdown.</summary>
        private static void Playing () {
            ToFlashMenu();
            // A 2 s gaze on Go, then 4 s of holding still. That covers the countdown: the first
            // test sees only CountDownStarted at 1.5 s and BeginGame by 4 s.
            Play.Do( "look GoButton 2", "head 0 0 0 4" );
        }

        // ---- Pre-level menu and countdown ----

        [Fact]
        public void GoOnTheGamesMenuCountsDownThenBeginsTheGame () {
            ToFlashMenu();
            // Only the chosen game's menu is shown, and the game gets no hook before Go.
            Assert.True( GameObject.Find( "FlashMenu" ).activeInHierarchy );
            Assert.Null( GameObject.Find( "CyborgMenu" ) );
            Assert.Empty( Game.Calls );

            // At 1.5 s the countdown has started but not finished, and the Go button is already
            // gone.
            Play.Do( "look GoButton 2", "head 0 0 0 1.5" );
            Assert.Equal( new[] { "CountDownStarted" }, Game.Calls );
            Assert.Null( GameObject.Find( "GoButton" ) );

            // 1.5 s plus 2.5 s makes 4 s in all, the same hold Playing uses.
            Play.Do( "wait 2.5" );
            Assert.Equal( new[] { "CountDownStarted", "BeginGame" }, Game.Calls );
        }

        [Fact]
        public void FlashTogglesLoadAndSaveTheirPreferencesAndTheInstructionsFollow () {
            Engine.Reset();
            // Set after Engine.Reset and before the menu loads, so the toggle starts on and the
            // inverted instruction shows.
            PlayerPrefs.SetInt( "Flash.InvertedYaw", 1 );
            ToFlashMenuKeepingPrefs();
            Assert.True( GameObject.Find( "InvertYawToggle" ).GetComponent<Toggle>().isOn );
            Assert.NotNull( GameObject.Find( "InstructionInverted" ) );
            Assert.Null( GameObject.Find( "Instruction" ) );

            // Each 1.5 s gaze flips its toggle: yaw goes from 1 to 0, roll from unset to 1. With
            // yaw off, the plain instruction replaces the inverted one.
            Play.Do( "look InvertYawToggle 1.5", "look InvertRollToggle 1.5" );
            Assert.Equal( 0, PlayerPrefs.GetInt( "Flash.InvertedYaw" ) );
            Assert.Equal( 1, PlayerPrefs.GetInt( "Flash.InvertedRoll" ) );
            Assert.NotNull( GameObject.Find( "Instruction" ) );
            Assert.Null( GameObject.Find( "InstructionInverted" ) );
        }

        private static void ToFlashMenuKeepingPrefs () {
            // Clears the private static loggedIn by reflection so the login button appears again
            // after App.Start. If the field is renamed, GetField returns null and this line throws
            // NullReferenceException.
            typeof( BelraRex.BelraRexManager ).GetField( "loggedIn", BindingFlags.Static | BindingFlags.NonPublic ).SetValue( null, false );
            App.Start();
            // The same steps as ToFlashMenu, run with Play.Do after App.Start.
            Play.Do( "wait 1", "look LoginButton 2", "wait 1", "look FlashButton 2", "head 0 0 0 2" );
        }

        [Fact]
        public void HomeOnThePreLevelMenuGoesBackWithoutStartingTheGame () {
            ToFlashMenu();
            // Kept before leaving, since Game finds nothing once the game scene is gone.
            var game = Game;
            Play.Do( "look HomeButton 2", "head 0 0 0 2" );
            // Scene 0 is the hub. The empty Calls list shows that Home left without a countdown or
            // start.
            Assert.Equal( 0, Play.Scene );
            Assert.Empty( game.Calls );
            Assert.Null( GameObject.Find( "GoButton" ) );

            // The next game's menu shows alone.
            Play.Do( "look CyborgButton 2", "head 0 0 0 2" );
            // Only the Cyborg menu shows; the Flash menu is not carried over.
            Assert.NotNull( GameObject.Find( "CyborgMenu" ) );
            Assert.Null( GameObject.Find( "FlashMenu" ) );
        }

        // ---- Pause ----

        [Fact]
        public void GazingThePauseButtonOpensThePauseMenuWhichEasesTheGameClocksToZeroAndBack () {
            Playing();
            var menu = UnityEngine.Object.FindObjectOfType<UIPauseMenu>();
            // One second of gaze freezes the menu in place but does not pause. The second second
            // completes the dwell and pauses.
            Play.Do( "look PauseButton 1" );
            Assert.Equal( PauseMode.Frozen, menu.Mode );
            Assert.False( Game.IsPaused );

            Play.Do( "look PauseButton 1" );
            Assert.True( Game.IsPaused );
            Assert.Equal( PauseMode.Menu, menu.Mode );
            Assert.NotNull( GameObject.Find( "PausePanel" ) );
            // Right after pausing, the Game clock is partway through its ease. After 1 s it
            // reaches 0.
            Assert.InRange( Clock( "Game" ).localTimeScale, 0.01f, 0.99f );
            Play.Do( "wait 1" );
            Assert.Equal( 0f, Clock( "Game" ).localTimeScale );
            Assert.Equal( 0f, Clock( "UI" ).localTimeScale );
            // Level is read through timeScale, its effective scale.
            // ChronosTimeControllerSetsAClockByKeyAndReadsItsTime shows Level time follows the
            // Game clock. SystemUI stays at 1, so the pause menu keeps running.
            Assert.Equal( 0f, Clock( "Level" ).timeScale );
            Assert.Equal( 1f, Clock( "SystemUI" ).timeScale );

            Play.Do( "look ResumeButton 2", "head 0 0 0 1" );
            Assert.False( Game.IsPaused );
            Assert.Equal( PauseMode.Normal, menu.Mode );
            Assert.Equal( 1f, Clock( "Game" ).localTimeScale );
            Assert.Equal( 1f, Clock( "Level" ).timeScale );
            // Pause and resume each raise GamePaused once, after the two level hooks.
            Assert.Equal( new[] { "CountDownStarted", "BeginGame", "paused", "resumed" }, Game.Calls );
        }

        [Fact]
        public void ThePauseMenuFollowsTheHeadUnlessItsButtonIsGazedOrItIsOpen () {
            Playing();
            var menu = GameObject.Find( "PauseMenu" ).transform;
            Play.Do( "head 40 0 0 0.1" );
            // A 40° head yaw turns the menu to 40°, compared to one decimal place.
            Assert.Equal( 40f, menu.eulerAngles.y, 1 );

            // Looking away from the button before the dwell ends unfreezes it.
            Play.Do( "look PauseButton 0.5", "head -30 0 0 0.1" );
            // The -30° yaw reads as 330 because eulerAngles are reported in 0 to 360.
            Assert.Equal( 330f, menu.eulerAngles.y, 1 );

            Play.Do( "look PauseButton 2", "head 60 0 0 0.1" );
            // The full 2 s gaze opens the menu, so it stays at 330 while the head turns to 60°.
            Assert.Equal( 330f, menu.eulerAngles.y, 1 );
        }

        [Fact]
        public void HomeOnThePauseMenuResumesAndGoesToTheHubsHomeScreen () {
            Playing();
            var game = Game;
            // Opens the pause menu with a 2 s gaze, then picks its Home button.
            Play.Do( "look PauseButton 2", "look PauseHomeButton 2", "head 0 0 0 2" );
            Assert.Equal( 0, Play.Scene );
            // "resumed" is recorded before leaving, and the Game clock is back at 1, so the hub is
            // not left paused.
            Assert.Equal( new[] { "CountDownStarted", "BeginGame", "paused", "resumed" }, game.Calls );
            Assert.Equal( 1f, Clock( "Game" ).localTimeScale );
            Assert.True( GameObject.Find( "CyborgButton" ).transform.Find( "Background" ).gameObject.activeSelf );
        }

        // ---- Score screen ----

        [Fact]
        public void AfterAWinTheScoreScreenShowsTheGamesWinViewCountsUpAndNextGoesOn () {
            Playing();
            Game.End( true, 80 );
            // After 1.5 s the score is still counting up, so the shown value lies strictly between
            // 0 and 80.
            Play.Do( "wait 1.5" );
            var view = GameObject.Find( "FlashScore" );
            Assert.True( view.transform.Find( "WinView" ).gameObject.activeSelf );
            Assert.False( view.transform.Find( "FailView" ).gameObject.activeSelf );
            Assert.Equal( "FlashLogo", view.transform.Find( "Logo" ).GetComponent<Image>().sprite.name );
            var shown = int.Parse( view.transform.Find( "ScoreText" ).GetComponent<Text>().text );
            Assert.InRange( shown, 1, 79 );

            Play.Do( "wait 2" );
            // Two seconds later the count has reached 80 and Next is enabled.
            Assert.Equal( "80", view.transform.Find( "ScoreText" ).GetComponent<Text>().text );
            Assert.True( GameObject.Find( "NextButton" ).GetComponent<Button>().interactable );

            Play.Do( "look NextButton 2", "head 0 0 0 2" );
            // Next from Flash loads PelveTor, whose replaced builder makes the test game again and
            // its pre-level menu.
            Assert.Equal( (int)SelravexGame.PelveTor, Play.Scene );
            Assert.NotNull( GameObject.Find( "PelveTorMenu" ) );
        }

        [Fact]
        public void AfterALossNextIsOffAndReplayLoadsTheGameAgain () {
            Playing();
            Game.End( false, 0 );
            // 3.5 s gives the score screen time to finish before the buttons are checked.
            Play.Do( "wait 3.5" );
            var view = GameObject.Find( "FlashScore" ).transform;
            Assert.True( view.Find( "FailView" ).gameObject.activeSelf );
            Assert.False( view.Find( "WinView" ).gameObject.activeSelf );
            Assert.False( GameObject.Find( "NextButton" ).GetComponent<Button>().interactable );

            // Kept to show that Replay builds a new TestGame rather than reusing this one.
            var ended = Game;
            Play.Do( "look ReplayButton 2", "head 0 0 0 2" );
            Assert.Equal( (int)SelravexGame.Flash, Play.Scene );
            Assert.NotSame( ended, Game );
            Assert.NotNull( GameObject.Find( "FlashMenu" ) );
        }

        [Fact]
        public void NextFromTheLastGameAndHomeGoToTheHub () {
            // Goes straight from login into PelveTor, which Next from the hub comment names as the
            // last game.
            Play.Start( "wait 1", "look LoginButton 2", "wait 1", "look PelveTorButton 2", "head 0 0 0 2", "look GoButton 2", "head 0 0 0 4" );
            Game.End( true, 50 );
            // After the last game, Next returns to the hub (scene 0), not to another game.
            Play.Do( "head 0 0 0 3.5", "look NextButton 2", "head 0 0 0 2" );
            Assert.Equal( 0, Play.Scene );

            Play.Do( "look FlashButton 2", "head 0 0 0 2", "look GoButton 2", "head 0 0 0 4" );
            Game.End( true, 50 );
            // The score screen's own Home button also returns to the hub.
            Play.Do( "head 0 0 0 3.5", "look ScoreHomeButton 2", "head 0 0 0 2" );
            Assert.Equal( 0, Play.Scene );
            Assert.True( GameObject.Find( "FlashButton" ).transform.Find( "Background" ).gameObject.activeSelf );
        }

        [Fact]
        public void AGameThatEndsWithoutAScoreShowsAFail () {
            Playing();
            // GameQuit with no score set gives the fail view: Replay on, Next off.
            Game.GameQuit();
            Play.Do( "wait 3.5" );
            Assert.True( GameObject.Find( "FlashScore" ).transform.Find( "FailView" ).gameObject.activeSelf );
            Assert.True( GameObject.Find( "ReplayButton" ).GetComponent<Button>().interactable );
            Assert.False( GameObject.Find( "NextButton" ).GetComponent<Button>().interactable );
        }

        [Fact]
        public void ALevelWithoutAViewOfItsOwnStillBringsUpTheScoreScreen () {
            // The test's game stands in for the hub: game index 0, no pre-level menu and no win/fail view.
            App.Scenes[(int)SelravexGame.BelraRex] = Build;
            // With BelraRex replaced, the start lands directly in the test game as scene 0, with
            // no login steps.
            Play.Start( "wait 1" );
            Game.End( true, 80 );
            Play.Do( "wait 3.5" );
            Assert.True( GameObject.Find( "ReplayButton" ).GetComponent<Button>().interactable );
            Assert.True( GameObject.Find( "NextButton" ).GetComponent<Button>().interactable );
            // Replay and Next still work without the per-game FlashScore view.
            Assert.Null( GameObject.Find( "FlashScore" ) );
        }

        // ---- Audio ----

        [Fact]
        public void MuteInTheHubIsSavedAndHoldsInTheGameUntilUnmuted () {
            Play.Start( "wait 1", "look LoginButton 2", "wait 1", "look SettingsButton 2", "look MuteButton 2" );
            // Muting saves 1 under Belrarex.Mute and mutes the hub's hover source.
            Assert.Equal( 1, PlayerPrefs.GetInt( "Belrarex.Mute" ) );
            Assert.True( GameObject.Find( "ButtonHover" ).GetComponent<AudioSource>().mute );
            Assert.NotNull( GameObject.Find( "MutedIcon" ) );
            Assert.Null( GameObject.Find( "UnmutedIcon" ) );

            // Play.Logged collects the log lines written during the steps. Entering Flash must
            // apply the Muted mixer snapshot.
            var log = Play.Logged( () => Play.Do( "look ResumeSettingsButton 2", "look FlashButton 2", "head 0 0 0 2" ) );
            Assert.Contains( "Audio mixer snapshot Muted", log );
            // A source wired after muting also comes out muted, so the mute holds for new cues,
            // not only existing ones.
            var cue = new GameObject( "Cue" ).AddComponent<AudioSource>();
            MasterAudio.WireCustomEvent( "Cue", cue );
            Assert.True( cue.mute );

            // The icon still shows muted after the round trip through the game.
            Play.Do( "look HomeButton 2", "head 0 0 0 2", "look SettingsButton 2" );
            Assert.NotNull( GameObject.Find( "MutedIcon" ) );
            Play.Do( "look UnmuteButton 2" );
            Assert.Equal( 0, PlayerPrefs.GetInt( "Belrarex.Mute" ) );
            Assert.False( GameObject.Find( "ButtonHover" ).GetComponent<AudioSource>().mute );
            Assert.NotNull( GameObject.Find( "UnmutedIcon" ) );
        }

        [Fact]
        public void TheLoadingMenuPicksTheMixerSnapshotFromTheSavedMuteAndKeepsOneListener () {
            // A fresh start with Belrarex.Mute set to 1 and login cleared. Logging runs across the
            // start so the snapshot choice is captured.
            var log = Play.Logged( () => {
                Engine.Reset();
                PlayerPrefs.SetInt( "Belrarex.Mute", 1 );
                typeof( BelraRex.BelraRexManager ).GetField( "loggedIn", BindingFlags.Static | BindingFlags.NonPublic ).SetValue( null, false );
                App.Start();
                Play.Do( "wait 0.1" );
            } );
            Assert.Contains( "Audio mixer snapshot Muted", log );
            // "NotMuted" contains "Muted", so the Contains check above alone would also pass for
            // the unmuted snapshot. This check rules that out.
            Assert.DoesNotContain( "NotMuted", log );
            var listener = GameObject.Find( "LoadGame" ).GetComponent<AudioListener>();
            Assert.True( listener.enabled );

            // A second listener appears, and within 0.1 s LoadGame's listener turns off, leaving
            // one enabled.
            new GameObject( "Ears" ).AddComponent<AudioListener>();
            Play.Do( "wait 0.1" );
            Assert.False( listener.enabled );
        }

        [Fact]
        public void GazingAHubButtonPlaysItsCueAndLoginStartsTheRandomChatter () {
            // The head turned away for 1 s so no button is gazed and no cue plays.
            Play.Start( "head 60 0 0 1" );
            var hover = GameObject.Find( "ButtonHover" ).GetComponent<AudioSource>();
            var beep = GameObject.Find( "ComputerBeep" ).GetComponent<AudioSource>();
            var chirp = GameObject.Find( "ComputerChirp" ).GetComponent<AudioSource>();
            Assert.False( hover.isPlaying || beep.isPlaying || chirp.isPlaying );

            Play.Do( "look LoginButton 2" );
            Assert.True( hover.isPlaying );
            Assert.True( beep.isPlaying || chirp.isPlaying );

            // One cue every 2 s, picked at random: over 12 s both are heard.
            var heard = new HashSet<string>();
            // Six 2 s rounds make 12 s. Both sources are stopped each round, so isPlaying only
            // shows a cue started in that round.
            for ( var i = 0; i < 6; i++ ) {
                beep.Stop();
                chirp.Stop();
                Play.Do( "wait 2" );
                if ( beep.isPlaying ) heard.Add( "beep" );
                if ( chirp.isPlaying ) heard.Add( "chirp" );
            }
            Assert.Equal( 2, heard.Count );
        }

        [Fact]
        public void TheRandomChatterStartsAgainAfterItsObjectWasSwitchedOffAndOn () {
            Play.Start( "wait 1", "look LoginButton 2" );
            var sounds = GameObject.Find( "HubSounds" );
            var beep = GameObject.Find( "ComputerBeep" ).GetComponent<AudioSource>();
            var chirp = GameObject.Find( "ComputerChirp" ).GetComponent<AudioSource>();
            // Turning the object off and on must not keep StartRandom from playing a cue right
            // away.
            sounds.SetActive( false );
            sounds.SetActive( true );
            beep.Stop();
            chirp.Stop();

            sounds.GetComponent<MasterAudioEventRandom>().StartRandom();
            Assert.True( beep.isPlaying || chirp.isPlaying );
        }

        // ---- Fading ----

        [Fact]
        public void AFadeStartedFromAFadesCallbackKeepsItsOwnCallback () {
            Engine.Reset();
            var fader = new GameObject( "Fader" ).AddComponent<FullScreenFader>();
            fader.fadeDuration = 0.2f;
            var done = false;
            // The callback for FadeOut starts FadeIn with its own callback. done only becomes true
            // if that inner callback runs.
            fader.FadeOut( () => fader.FadeIn( () => done = true ) );
            // Two 0.2 s fades take 0.4 s, well inside the 1 s run, so Fading should be false by
            // the end.
            Engine.Run( 1f );
            Assert.True( done );
            Assert.False( fader.Fading );
        }

        // ---- Slow motion and time ----

        [Fact]
        public void SlowMotionEasesTheLevelClockAndTheListedLocalClocks () {
            Play.Start( "wait 1", "look SettingsButton 2", "look SlowMotionButton 1.6" );
            var saver = GameObject.Find( "ScreenSaver" ).GetComponent<LocalClock>();
            // After a 1.6 s gaze the Level clock is still easing down from 1.
            Assert.InRange( Clock( "Level" ).localTimeScale, 0.3f, 0.99f );
            Play.Do( "wait 1" );
            Assert.Equal( 0.25f, Clock( "Level" ).localTimeScale );
            Assert.Equal( 0.5f, saver.localTimeScale );
            // The saver's effective scale is its local 0.5 times the Level clock's 0.25, which
            // gives 0.125.
            Assert.Equal( 0.125f, saver.timeScale );
        }

        [Fact]
        public void TheTimeSlowerHoldsTheLevelClockWhileEnabled () {
            Play.Start( "wait 1" );
            var slower = GameObject.Find( "TimeSlower" ).GetComponent<temp_TimeSlower>();
            slower.levelTime = 0.5f;
            // Enabled after levelTime is set, so the first update holds the clock at 0.5.
            slower.enabled = true;
            Play.Do( "wait 0.1" );
            Assert.Equal( 0.5f, Clock( "Level" ).localTimeScale );
            // Changed from outside, the scale returns to 0.5 within 0.1 s while the slower is
            // enabled.
            Clock( "Level" ).localTimeScale = 1f;
            Play.Do( "wait 0.1" );
            Assert.Equal( 0.5f, Clock( "Level" ).localTimeScale );

            slower.enabled = false;
            // Once disabled, the slower no longer resets the clock, and the 1 stays.
            Clock( "Level" ).localTimeScale = 1f;
            Play.Do( "wait 0.1" );
            Assert.Equal( 1f, Clock( "Level" ).localTimeScale );
        }

        [Fact]
        public void ChronosTimeControllerSetsAClockByKeyAndReadsItsTime () {
            Play.Start( "wait 1" );
            ChronosTimeController.TimeScale( "Game", 0f );
            // With Game at 0, Level time stays at this value through a 1 s wait.
            var stopped = ChronosTimeController.Time( "Level" );
            Play.Do( "wait 1" );
            Assert.Equal( stopped, ChronosTimeController.Time( "Level" ) );

            ChronosTimeController.TimeScale( "Game", 0.5f );
            Play.Do( "wait 1" );
            // At a Game scale of 0.5, a 1 s wait adds 0.5 to Level time, checked to 2 decimals.
            Assert.Equal( stopped + 0.5f, ChronosTimeController.Time( "Level" ), 2 );
        }

        [Fact]
        public void TimeErrorPaths () {
            Play.Start( "wait 0.1" );

            // An object without a LocalClock leaves a hole slow motion falls into.
            var scene = new Scene();
            // The SlowMotion component gets the running GameManager and one listed object that has
            // no LocalClock.
            var slowMotion = scene.Add<SelravexSlowMotion>( scene.Object( "SlowMotion" ),
                "gameManager", UnityEngine.Object.FindObjectOfType<GameManager>(), "localGameObjects", new[] { scene.Object( "NoClock" ) } );
            scene.Done();
            Assert.Throws<NullReferenceException>( () => slowMotion.Execute() );

            // A clock key the controller doesn't know is reported and leaves its slot empty: no level clock.
            SelravexClockController controller = null;
            var log = Play.Logged( () => {
                // The object is inactive while the clock key is set and the controller is added.
                // Its setup therefore runs only at SetActive(true), inside the logged block.
                var go = new GameObject( "OtherTime" );
                go.SetActive( false );
                go.AddComponent<GlobalClock>().key = "Slow";
                controller = go.AddComponent<SelravexClockController>();
                go.SetActive( true );
            } );
            Assert.Contains( "Failed to find the matching ClockID for the key Slow", log );
            // The unmatched key leaves no level clock, so reading LevelClock throws.
            Assert.Throws<NullReferenceException>( () => controller.LevelClock );
        }
    }
}
