/*
 * Builds the hub scene: one manager object, a screen holding a start-up button set and a home
 * button set, the computer's sounds, a screen saver with a gaze login panel, and a settings menu.
 * Build makes the sounds first, because every button's hover plays through the cue player they
 * return. It then makes the buttons, groups them into sets and hands the sets, the saver and the
 * panel to the login controller. The login click switches from the start-up set to the home set
 * and starts the chatter, and each home button loads one game through the manager. Settings comes
 * last and reuses the manager and the saver.
 */
using BelraRex;
using BelraRex.UI;
using Chronos;
using Common.Game;
using Common.Scripts.Audio;
using Cyborg;
using DarkTonic.MasterAudio;
using Example.Host;
using Temp;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes {

    /// <summary>
    /// Scene 0, the hub: the start-up screen with its login button, then the home screen's game buttons; the
    /// computer's sounds; and the settings menu that follows the head (mute, slow motion, pin).
    /// </summary>
    public static class Hub {

        public static void Build ( Scene scene ) {
            var go = scene.Object( "BelraRexManager" );
            var manager = scene.Add<BelraRexManager>( go );

            var screen = scene.Object( "Screen", null, new Vector3( 0f, 0f, 3f ) );
            MasterAudioEventRandom chatter;
            // This has to run before any Button call, since each button's hover sound is played by
            // the returned cue; the random chatter comes back through the out parameter.
            var sound = Sounds( scene, screen, out chatter );
            var startup = scene.Object( "StartupButtons", screen.transform );
            var login = Button( scene, sound, "LoginButton", startup.transform, Vector3.zero, true );
            var home = scene.Object( "HomeButtons", screen.transform );
            // The order of this array matters: indices 0 to 4 are wired to the five Load calls
            // below, so reorder both together. Only the login button is created shown.
            var games = new[] {
                Button( scene, sound, "CyborgButton", home.transform, new Vector3( -1f, 0.5f, 0f ), false ),
                Button( scene, sound, "LormerenButton", home.transform, new Vector3( 0f, 0.5f, 0f ), false ),
                Button( scene, sound, "ElraliaButton", home.transform, new Vector3( 1f, 0.5f, 0f ), false ),
                Button( scene, sound, "FlashButton", home.transform, new Vector3( -0.5f, -0.5f, 0f ), false ),
                Button( scene, sound, "PelveTorButton", home.transform, new Vector3( 0.5f, -0.5f, 0f ), false ),
            };
            // Set takes params, so the lone login button becomes a set of one.
            var startupSet = Set( scene, startup, login );
            var homeSet = Set( scene, home, games );
            var saver = scene.Object( "ScreenSaver", screen.transform );
            scene.Add<UIBatComputerScreenSaver>( saver, "maxBounds", new Vector2( 1f, 0.5f ), "speed", 0.5f );
            scene.Add<LocalClock>( saver, "globalClockKey", "Level" );
            var panel = scene.Object( "GazeLoginPanel", screen.transform );
            // The login controller sits on the manager's object, not on the screen, and only gets
            // references to the two sets, the saver and the panel.
            scene.Add<LoginController>( go,
                "startupScreenButtonSet", startupSet,
                "homeScreenButtonSet", homeSet,
                "screenSaveGameObject", saver,
                "gazeLoginPanelGameObject", panel );

            // The login button's click, as the scene wires it.
            Scene.On( login, "onClickAction", manager.HasLoggedIn );
            Scene.On( login, "onClickAction", () => startupSet.hideButtons( 0f ) );
            Scene.On( login, "onClickAction", () => homeSet.showButtons( 0.5f ) );
            Scene.On( login, "onClickAction", () => saver.SetActive( false ) );
            Scene.On( login, "onClickAction", () => panel.SetActive( false ) );
            // The chatter only starts once the user has logged in; nothing before this click
            // starts it.
            Scene.On( login, "onClickAction", chatter.StartRandom );
            Scene.On( games[0], "onClickAction", manager.LoadCyborg );
            Scene.On( games[1], "onClickAction", manager.LoadLormeren );
            Scene.On( games[2], "onClickAction", manager.LoadElralia );
            Scene.On( games[3], "onClickAction", manager.LoadFlash );
            Scene.On( games[4], "onClickAction", manager.LoadPelveTor );

            // The saver is passed on so that slow motion can list it among its local game objects.
            Settings( scene, manager, saver );
        }

        /// <summary>
        /// The sound groups the hub's custom events play, the screen's cue player and the computer's random chatter.
        /// </summary>
        private static MasterAudioEvent Sounds ( Scene scene, GameObject screen, out MasterAudioEventRandom chatter ) {
            var sounds = scene.Object( "HubSounds" );
            // Each name gets its own child object and AudioSource, wired as a custom event of that
            // name. These strings must match the event names used below and the "ButtonHover"
            // played in Button.
            foreach ( var name in new[] { "ButtonHover", "ComputerBeep", "ComputerChirp" } ) {
                MasterAudio.WireCustomEvent( name, scene.Add<AudioSource>( scene.Object( name, sounds.transform ) ) );
            }
            // The cue player is given the screen as its position.
            var cue = scene.Add<MasterAudioEvent>( screen, "position", screen );
            // Both chatter entries go through the same cue, one per computer sound, with a delay
            // of 2.
            chatter = scene.Add<MasterAudioEventRandom>( sounds,
                "masterAudioEvent", new[] {
                    new AudioEvent { audioevent = cue, eventName = "ComputerBeep" },
                    new AudioEvent { audioevent = cue, eventName = "ComputerChirp" } },
                "delay", 2f );
            return cue;
        }

        /// <summary>
        /// The settings menu: it stays with the head, its button below the view; the button opens the panel with
        /// mute and unmute (and their icons), slow motion, pin, unpin and resume. The time slower is a test script,
        /// off unless enabled.
        /// </summary>
        private static void Settings ( Scene scene, BelraRexManager manager, GameObject saver ) {
            var go = scene.Object( "SettingsMenu" );
            // The button is placed relative to the menu root, 0.9 below and 1.5 ahead, with the
            // panel at the same depth.
            var open = scene.Object( "SettingsButton", go.transform, new Vector3( 0f, -0.9f, 1.5f ) );
            scene.Add<BoxCollider>( open ).size = new Vector3( 0.3f, 0.15f, 0.05f );
            var button = scene.Add<UIPauseButton>( open,
                "customDwellTime", 1.5f, "gameManager", manager,
                "highlightOffset", new Vector3( 0f, 0f, -0.05f ), "highlightScaleMult", new Vector3( 1.2f, 1.2f, 1f ) );
            var panel = scene.Object( "SettingsPanel", go.transform, new Vector3( 0f, 0f, 1.5f ) );
            var background = scene.Object( "SettingsBackground", panel.transform, new Vector3( 0f, 0f, 0.1f ) );
            scene.Add<MeshRenderer>( background ).material = new Material( (Shader)null );
            // The menu controller gets the background, the panel and the open button. Its
            // slowSpeed of 0 and its max delta values are passed as they stand.
            var menu = scene.Add<UIBodySpaceMenuController>( go,
                "slowSpeed", 0f, "maxDelta", 0.5f, "menuMaxDeltaOffset", 0.1f,
                "menuBackground", background, "menu", panel, "pauseButton", open );

            var muted = scene.Object( "MutedIcon", panel.transform, new Vector3( -0.3f, 0.45f, 0f ) );
            var unmuted = scene.Object( "UnmutedIcon", panel.transform, new Vector3( 0.3f, 0.45f, 0f ) );
            // The mute controls sit on the menu root, and their two show events toggle the muted
            // and unmuted icons as a pair, so exactly one of them is active.
            var controls = scene.Add<MasterAudioControls>( go, "gm", manager );
            Scene.On( controls, "settingsShowMuted", () => { muted.SetActive( true ); unmuted.SetActive( false ); } );
            Scene.On( controls, "settingsShowUnmuted", () => { muted.SetActive( false ); unmuted.SetActive( true ); } );
            Scene.On( button, "onClickAction", menu.openMenu );
            // This is added after openMenu, so opening the panel also refreshes the icons to the
            // current mute state.
            Scene.On( button, "onClickAction", controls.CheckMuteSettings );

            // The slow motion is given a global target scale of 0.25 reached over 1, and a local
            // scale of 0.5 for the listed objects.
            var slowMotion = scene.Add<SelravexSlowMotion>( go,
                "gameManager", manager, "localGameObjects", new[] { saver },
                "targetGlobalTimeScale", 0.25f, "durationToTargetTimeScale", 1f, "targetLocalTimeScale", 0.5f );
            scene.Add<temp_TimeSlower>( scene.Object( "TimeSlower", go.transform ), "gameManager", manager ).enabled = false;

            Scene.On( Gaze( scene, "MuteButton", panel, new Vector3( -0.3f, 0.25f, 0f ) ), "onClickAction", controls.MuteAllSet );
            Scene.On( Gaze( scene, "UnmuteButton", panel, new Vector3( 0.3f, 0.25f, 0f ) ), "onClickAction", controls.UnmuteAllSet );
            Scene.On( Gaze( scene, "SlowMotionButton", panel, new Vector3( 0f, 0f, 0f ) ), "onClickAction", slowMotion.Execute );
            Scene.On( Gaze( scene, "ResumeSettingsButton", panel, new Vector3( 0f, -0.25f, 0f ) ), "onClickAction", menu.resumeGame );
            Scene.On( Gaze( scene, "PinButton", panel, new Vector3( -0.3f, -0.45f, 0f ) ), "onClickAction", menu.pin );
            Scene.On( Gaze( scene, "UnpinButton", panel, new Vector3( 0.3f, -0.45f, 0f ) ), "onClickAction", menu.unpin );
            // The mute and unmute buttons are found again by name under the panel, so this loop
            // must come after the Gaze calls above and use the same names. If a name is changed,
            // Find returns null and the GetComponent call fails. Each of these clicks then
            // refreshes the icons as well.
            foreach ( var name in new[] { "MuteButton", "UnmuteButton" } ) {
                Scene.On( panel.transform.Find( name ).GetComponent<GenericButtonEventHandler>(), "onClickAction", controls.CheckMuteSettings );
            }
        }

        /// <summary>A plain gaze button of the settings panel.</summary>
        private static GenericButtonEventHandler Gaze ( Scene scene, string name, GameObject panel, Vector3 localPosition ) {
            var go = scene.Object( name, panel.transform, localPosition );
            // This collider is the button's gaze target, a little smaller than the home screen's
            // 0.8 by 0.4 backgrounds.
            scene.Add<BoxCollider>( go ).size = new Vector3( 0.25f, 0.12f, 0.05f );
            return scene.Add<GenericButtonEventHandler>( go );
        }

        private static UIBatComputerButton Button ( Scene scene, MasterAudioEvent sound, string name, Transform parent, Vector3 localPosition, bool shown ) {
            var go = scene.Object( name, parent, localPosition );
            // The background is what the gaze hits, so a hidden button can't be pressed.
            var background = scene.Object( "Background", go.transform );
            scene.Add<BoxCollider>( background ).size = new Vector3( 0.8f, 0.4f, 0.05f );
            // All home and login buttons share the same dwell time (1.5), highlight and pulse
            // settings, and they differ only in name, position and whether they start shown.
            var button = scene.Add<UIBatComputerButton>( go,
                "showButtonOnSceneStart", shown,
                "highlightOffset", new Vector3( 0f, 0f, -0.1f ),
                "highlightScaleMult", new Vector3( 1.1f, 1.1f, 1f ), "highlightContentScaleMult", 1.2f,
                "customDwellTime", 1.5f,
                "pulseSpeed", 2f, "pulseInterval", 1f,
                "border", scene.Add<Image>( scene.Object( "Border", go.transform ) ),
                "background", scene.Add<Image>( background ),
                "content", scene.Add<Image>( scene.Object( "Content", go.transform ) ) );
            // Each button plays the same "ButtonHover" event through the shared cue when the
            // pointer enters.
            Scene.On( button, "onPointerEnterAction", () => sound.Play( "ButtonHover" ) );
            return button;
        }

        private static UIManageButtonSet Set ( Scene scene, GameObject go, params UIBatComputerButton[] buttons ) {
            // One timing entry is made per button, all with a flash duration of 0.5 and a
            // frequency of 10. With no buttons, the set is empty.
            var set = new UIManageButtonSet.buttonTiming[buttons.Length];
            for ( var i = 0; i < buttons.Length; i++ ) {
                set[i] = new UIManageButtonSet.buttonTiming { UIBatComputerButton = buttons[i], flashDuration = 0.5f, flashFrequency = 10f };
            }
            return scene.Add<UIManageButtonSet>( go, "buttonSet", set );
        }
    }
}
