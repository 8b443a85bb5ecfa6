/*
 * Builds the application as a scene file would. Start registers the clip timings the menus'
 * animators need and hooks a handler that builds each scene as it loads. It then makes the objects
 * created once (application manager, clocks, player rig and pre-level menu), wakes them and loads
 * scene 0. Every object goes through a Scene, whose roots stay asleep until Done, so each
 * component's fields are set before it wakes. Button and GameMenus are shared with the scene
 * builders, and LastScore reads the result after the commands have run.
 */
using System;
using System.Collections.Generic;
using BelraRex;
using Chronos;
using Common.Game;
using Common.Scripts.Game;
using Common.Time;
using Common.TransitionEffect;
using Common.UI;
using Common.UI.EndGame;
using Common.UI.Loading;
using Common.UI.Pausing;
using LannoLor.Application;
using LannoLor.Application.Input.ReticleSystem;
using LoadGame;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example.Host {

    /// <summary>
    /// The engine's part at start-up: the application's root objects, made once, then scene 0 (the hub); each scene's
    /// objects are made when that scene loads.
    /// </summary>
    public static class App {

        /// <summary>The scenes by number (the <see cref="SelravexGame"/> values).</summary>
        public static readonly Dictionary<int, Action<Scene>> Scenes = new Dictionary<int, Action<Scene>> {
            { (int)SelravexGame.BelraRex, Example.Scenes.Hub.Build },
            { (int)SelravexGame.Cyborg, Example.Scenes.Cyborg.Build },
            { (int)SelravexGame.Lormeren, Example.Scenes.Lormeren.Build },
            { (int)SelravexGame.ElraLia, Example.Scenes.Elralia.Build },
            { (int)SelravexGame.Flash, Example.Scenes.Flash.Build },
            { (int)SelravexGame.PelveTor, Example.Scenes.PelveTor.Build },
        };

        /// <summary>
        /// Set once by Start. It is null before Start runs, so LastScore can only be read after
        /// Start.
        /// </summary>
        public static ApplicationManager ApplicationManager { get; private set; }

        /// <summary>
        /// Order matters: clips are registered and the load handler is hooked before anything wakes
        /// or scene 0 loads, so the first animator commands and the hub's own load already find
        /// them.
        /// </summary>
        public static void Start () {
            // One parameter gets one clip per value. Set to true, it sends TransitionPoint with 1
            // after half a second; set to false, it sends it with 0. Clips.Add replaces a clip
            // with the same value and event, so registering again does not double them.
            Clips.Add( "TransitionOn", true, 0.5f, "TransitionPoint", 1 );
            Clips.Add( "TransitionOn", false, 0.5f, "TransitionPoint", 0 );
            // A menu's "on" clip brings its panel of buttons in and takes it away at its end, so a gone menu
            // does not stand in the gaze.
            Clips.Add( "on", true, 0.5f, "TransitionPoint", 1, ( go, t ) => Panel( go, true ) );
            // Run calls during with progress below 1 on each frame and with exactly 1 at the end.
            // When the menu is turned off, its panel stays shown while the clip plays and is
            // hidden only at that last call.
            Clips.Add( "on", false, 0.5f, "TransitionPoint", 0, ( go, t ) => Panel( go, t < 1f ) );
            // A null value means any setting of the parameter starts this clip, and Go is sent
            // three seconds later.
            Clips.Add( "showCountDown", null, 3f, "Go" );
            Clips.Add( "scoreOn", true, 2f, "ScoringMenuDone", null, ( go, t ) => {
                // Only active score screens are fed, so the inactive views keep their lerpTime.
                // ScoreAnimFinished runs once, at the final call, because progress reaches 1 only
                // there.
                foreach ( var screen in go.GetComponentsInChildren<SetupScoreScreen>( false ) ) {
                    Scene.Set( screen, "lerpTime", t );
                    if ( t >= 1f ) screen.ScoreAnimFinished();
                }
            } );

            // Runs for every load, scene 0 included. The loading scene's part comes first, then
            // the scene's own builder if its build index is in Scenes (an index without one gets
            // only the loading part and the props), then the props. Done wakes all of it together.
            SceneManager.sceneLoaded += ( scene, mode ) => {
                Console.WriteLine( "== scene {0} ({1}) loaded", scene.buildIndex, (SelravexGame)scene.buildIndex );
                var build = new Scene();
                LoadingScene( build );
                if ( Scenes.TryGetValue( scene.buildIndex, out var builder ) ) builder( build );
                Example.Scenes.Props.Build( build, scene.buildIndex );
                build.Done();
            };

            // The root scene gathers the objects made once; none of them wakes until root.Done
            // below.
            var root = new Scene();
            ApplicationManager = root.Add<ApplicationManager>( root.Object( "ApplicationManager" ) );

            var time = root.Object( "Timekeeper" );
            root.Add<Timekeeper>( time );
            // Five clocks sit on one object. Only Level gets a parent key, Game; the other four
            // get an empty one.
            foreach ( var key in new[] { "Root", "SystemUI", "UI", "Game", "Level" } ) {
                var clock = time.AddComponent<GlobalClock>();
                clock.key = key;
                clock.parentKey = key == "Level" ? "Game" : "";
            }
            root.Add<SelravexClockController>( time );
            // Kept across scene loads, so every scene's Timeline components find these same
            // clocks.
            UnityEngine.Object.DontDestroyOnLoad( time );

            // The rig is kept across loads. Its camera is tagged MainCamera, so Camera.main finds
            // it, and the reticle rides one unit ahead of it.
            var rig = root.Object( "PlayerRig" );
            var head = root.Object( "Head", rig.transform );
            var eye = root.Object( "Main Camera", head.transform );
            eye.tag = "MainCamera";
            root.Add<Camera>( eye );
            // The PhysicsRaycaster lets the gaze hit 3D colliders, which is why every button and
            // toggle below gets a BoxCollider.
            root.Add<PhysicsRaycaster>( eye );
            root.Add<Reticle>( root.Object( "Reticle", eye.transform, new Vector3( 0f, 0f, 1f ) ) );
            UnityEngine.Object.DontDestroyOnLoad( rig );

            LoadingMenu( root );
            // Wakes ApplicationManager, Timekeeper, PlayerRig and LoadingMenu, in the order they
            // were made.
            root.Done();
            // This load goes through the handler above, which builds the hub. Engine.Step then
            // runs one frame before Start returns and commands are read.
            SceneManager.LoadScene( 0 );
            Engine.Step();
        }

        /// <summary>
        /// Shows or hides the menu's child named Panel; a menu without one is left as it is.
        /// </summary>
        private static void Panel ( GameObject menu, bool shown ) {
            var panel = menu.transform.Find( "Panel" );
            if ( panel != null ) panel.gameObject.SetActive( shown );
        }

        /// <summary>The loading scene's part of each load: the mute settings, with their audio listener.</summary>
        private static void LoadingScene ( Scene scene ) {
            // Built anew on every load, so each scene gets its own listener; the two snapshots
            // carry only names.
            var go = scene.Object( "LoadGame" );
            scene.Add<LoadGameMuteSettings>( go,
                "muted", new AudioMixerSnapshot { name = "Muted" },
                "notMuted", new AudioMixerSnapshot { name = "NotMuted" },
                "audioListener", scene.Add<AudioListener>( go ) );
        }

        /// <summary>
        /// The pre-level menu: a menu a game, its Go and Home buttons (on a panel its "on" clip shows) and the
        /// transition cube.
        /// </summary>
        private static void LoadingMenu ( Scene root ) {
            // The menu sits two units ahead of the origin. Its Panel starts inactive, so the
            // buttons stay hidden until the "on" clip's first frame shows it.
            var go = root.Object( "LoadingMenu", null, new Vector3( 0f, 0f, 2f ) );
            root.Add<Animator>( go );
            var panel = root.Object( "Panel", go.transform, Vector3.zero, false );
            var menus = new GameObject[5];
            // Game menus are indexed by game value minus one: value i + 1 sits at index i, so
            // Flash's menu is menus[(int)SelravexGame.Flash - 1].
            for ( var i = 0; i < menus.Length; i++ ) {
                menus[i] = root.Object( (SelravexGame)( i + 1 ) + "Menu", panel.transform );
            }
            // Each toggle saves to its own preference key, but only the yaw toggle is handed to
            // ToggleFlashInstructions and wired to it.
            var invertYaw = Toggle( root, "InvertYawToggle", menus[(int)SelravexGame.Flash - 1].transform, "Flash.InvertedYaw", new Vector3( -0.5f, -0.5f, 0f ) );
            var invertRoll = Toggle( root, "InvertRollToggle", menus[(int)SelravexGame.Flash - 1].transform, "Flash.InvertedRoll", new Vector3( 0.5f, -0.5f, 0f ) );
            root.Add<ToggleFlashInstructions>( menus[(int)SelravexGame.Flash - 1],
                "instruction", root.Object( "Instruction", menus[(int)SelravexGame.Flash - 1].transform ),
                "instructionInverted", root.Object( "InstructionInverted", menus[(int)SelravexGame.Flash - 1].transform ),
                "toggle", invertYaw.GetComponent<Toggle>() );
            // Whatever the new value is, each change calls ToggleAnimation.
            invertYaw.GetComponent<Toggle>().onValueChanged.AddListener( on => menus[(int)SelravexGame.Flash - 1].GetComponent<ToggleFlashInstructions>().ToggleAnimation() );

            var cube = root.Object( "TransitionCube", go.transform );
            root.Add<Animator>( cube );
            // Add sets each name and value pair by reflection. Scene.Set copies an array into the
            // field's element type when the array's type differs from the field's.
            var menu = root.Add<CountDown>( go,
                "gameMenus", menus,
                "goButton", Button( root, "GoButton", panel.transform, new Vector3( 0.5f, 0f, 0f ) ),
                "homeButton", Button( root, "HomeButton", panel.transform, new Vector3( -0.5f, 0f, 0f ) ),
                "transitionCube", root.Add<TransitionCube>( cube ),
                "playerPrefToggles", new[] { invertYaw, invertRoll } );
            // Scene.Get reads back the button just stored, so clicks reach the CountDown's
            // PressedPlay and Home.
            Scene.Get<Button>( menu, "goButton" ).onClick.AddListener( menu.PressedPlay );
            Scene.Get<Button>( menu, "homeButton" ).onClick.AddListener( menu.Home );
        }

        /// <summary>A gaze button: a collider the reticle can rest on and a UI button.</summary>
        public static Button Button ( Scene scene, string name, Transform parent, Vector3 localPosition ) {
            // The box, 0.4 by 0.2 and 0.05 deep, is what the camera's raycaster hits; without it,
            // the button cannot be gazed at.
            var go = scene.Object( name, parent, localPosition );
            scene.Add<BoxCollider>( go ).size = new Vector3( 0.4f, 0.2f, 0.05f );
            return scene.Add<Button>( go );
        }

        /// <summary>
        /// Built like Button, with a CustomDwellTime of 1 and a PlayerPrefToggle bound to the given
        /// preference key.
        /// </summary>
        private static PlayerPrefToggle Toggle ( Scene scene, string name, Transform parent, string key, Vector3 localPosition ) {
            var go = scene.Object( name, parent, localPosition );
            scene.Add<BoxCollider>( go ).size = new Vector3( 0.4f, 0.2f, 0.05f );
            scene.Add<Toggle>( go );
            scene.Add<CustomDwellTime>( go, "customDwellTime", 1f );
            return scene.Add<PlayerPrefToggle>( go, "preferenceKey", key );
        }

        /// <summary>
        /// The scoring and pause menus a game scene holds: the score screen with one win/fail view a game and its own
        /// transition cube, its buttons on a panel its "on" clip shows; and the pause button, below the view, with its
        /// menu.
        /// </summary>
        public static void GameMenus ( Scene scene ) {
            // Like the loading menu, this menu sits two units ahead with an inactive Panel. Its
            // one Animator is shared by every score screen.
            var go = scene.Object( "ScoringMenu", null, new Vector3( 0f, 0f, 2f ) );
            var animator = scene.Add<Animator>( go );
            var panel = scene.Object( "Panel", go.transform, Vector3.zero, false );
            // Name and value pairs, handed whole to Add, which sets each logo field in turn.
            var logos = new object[] {
                "cyborgLogo", new Sprite { name = "CyborgLogo" }, "lormerenLogo", new Sprite { name = "LormerenLogo" },
                "elraliaLogo", new Sprite { name = "ElraliaLogo" }, "flashLogo", new Sprite { name = "FlashLogo" },
                "wwLogo", new Sprite { name = "PelveTorLogo" }, "belrarexLogo", new Sprite { name = "BelraRexLogo" } };
            var views = new WinLooseView[5];
            // Views follow the loading menu's indexing: view i is named after game value i + 1,
            // and lastGameIndex 5 below is the highest value this loop reaches.
            for ( var i = 0; i < views.Length; i++ ) {
                var view = scene.Object( (SelravexGame)( i + 1 ) + "Score", go.transform );
                var text = scene.Add<Text>( scene.Object( "ScoreText", view.transform ) );
                scene.Add<Image>( scene.Object( "Logo", view.transform ) );
                // Both Add calls reach one component, because Add reuses a component already on
                // the object. The first call sets the logos; the second sets the text, animator
                // and logo object.
                scene.Add<SetupScoreScreen>( view, logos );
                scene.Add<SetupScoreScreen>( view, "scoreText", text, "animator", animator, "logoObject", view.transform.Find( "Logo" ).gameObject );
                views[i] = scene.Add<WinLooseView>( view,
                    "winView", scene.Object( "WinView", view.transform ),
                    "failView", scene.Object( "FailView", view.transform ) );
            }
            var cube = scene.Object( "ScoreTransitionCube", go.transform );
            scene.Add<Animator>( cube );
            // The three buttons sit on the hidden panel: replay to the left, home below and next
            // to the right.
            var menu = scene.Add<UIScoringMenu>( go,
                "replayButton", Button( scene, "ReplayButton", panel.transform, new Vector3( -0.5f, 0f, 0f ) ),
                "homeButton", Button( scene, "ScoreHomeButton", panel.transform, new Vector3( 0f, -0.3f, 0f ) ),
                "nextButton", Button( scene, "NextButton", panel.transform, new Vector3( 0.5f, 0f, 0f ) ),
                "transitionCube", scene.Add<TransitionCube>( cube ),
                "scoreAudioSource", scene.Add<AudioSource>( go ),
                "winLooseViews", views,
                "lastGameIndex", 5 );
            Scene.Get<Button>( menu, "replayButton" ).onClick.AddListener( menu.Replay );
            Scene.Get<Button>( menu, "homeButton" ).onClick.AddListener( menu.Home );
            Scene.Get<Button>( menu, "nextButton" ).onClick.AddListener( menu.Next );

            // The menu stands at the head and turns with its yaw.
            var pause = scene.Object( "PauseMenu" );
            // The pause panel starts inactive, 1.5 ahead. The pause button sets Open to true, and
            // the panel's Resume button sets it back to false.
            var pausePanel = scene.Object( "PausePanel", pause.transform, new Vector3( 0f, 0f, 1.5f ), false );
            var pauseMenu = scene.Add<UIPauseMenu>( pause, "menu", pausePanel );
            // This button stays outside the panel, 0.9 below the view, so it can be gazed at while
            // the panel is closed.
            var open = Button( scene, "PauseButton", pause.transform, new Vector3( 0f, -0.9f, 1.5f ) );
            scene.Add<OpenPauseButton>( open.gameObject );
            open.onClick.AddListener( () => pauseMenu.Open = true );
            Button( scene, "ResumeButton", pausePanel.transform, new Vector3( 0f, 0.3f, 0f ) ).onClick.AddListener( () => pauseMenu.Open = false );
            Button( scene, "PauseHomeButton", pausePanel.transform, new Vector3( 0f, -0.3f, 0f ) ).onClick.AddListener( pauseMenu.Home );
        }

        /// <summary>The last score the scoring part holds, as the score screen shows it.</summary>
        public static SelravexScore LastScore {
            // Needs Start to have run, since it reads through ApplicationManager; Program prints
            // "Score: none" for a null result.
            get { return ApplicationManager.ScoringManager.GetLastScore<SelravexScore>(); }
        }
    }
}
