using BelraRex;
using BelraRex.UI;
using Example.Host;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes {

    /// <summary>Scene 0, the hub: the start-up screen with its login button, then the home screen's game buttons.</summary>
    public static class Hub {

        public static void Build ( Scene scene ) {
            var go = scene.Object( "BelraRexManager" );
            var manager = scene.Add<BelraRexManager>( go );

            var screen = scene.Object( "Screen", null, new Vector3( 0f, 0f, 3f ) );
            var startup = scene.Object( "StartupButtons", screen.transform );
            var login = Button( scene, "LoginButton", startup.transform, Vector3.zero, true );
            var home = scene.Object( "HomeButtons", screen.transform );
            var games = new[] {
                Button( scene, "CyborgButton", home.transform, new Vector3( -1f, 0.5f, 0f ), false ),
                Button( scene, "LormerenButton", home.transform, new Vector3( 0f, 0.5f, 0f ), false ),
                Button( scene, "ElraliaButton", home.transform, new Vector3( 1f, 0.5f, 0f ), false ),
                Button( scene, "FlashButton", home.transform, new Vector3( -0.5f, -0.5f, 0f ), false ),
                Button( scene, "PelveTorButton", home.transform, new Vector3( 0.5f, -0.5f, 0f ), false ),
            };
            var startupSet = Set( scene, startup, login );
            var homeSet = Set( scene, home, games );
            var saver = scene.Object( "ScreenSaver", screen.transform );
            scene.Add<UIBatComputerScreenSaver>( saver, "maxBounds", new Vector2( 1f, 0.5f ), "speed", 0.5f );
            var panel = scene.Object( "GazeLoginPanel", screen.transform );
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
            Scene.On( games[0], "onClickAction", manager.LoadCyborg );
            Scene.On( games[1], "onClickAction", manager.LoadLormeren );
            Scene.On( games[2], "onClickAction", manager.LoadElralia );
            Scene.On( games[3], "onClickAction", manager.LoadFlash );
            Scene.On( games[4], "onClickAction", manager.LoadPelveTor );
        }

        private static UIBatComputerButton Button ( Scene scene, string name, Transform parent, Vector3 localPosition, bool shown ) {
            var go = scene.Object( name, parent, localPosition );
            // The background is what the gaze hits, so a hidden button can't be pressed.
            var background = scene.Object( "Background", go.transform );
            scene.Add<BoxCollider>( background ).size = new Vector3( 0.8f, 0.4f, 0.05f );
            return scene.Add<UIBatComputerButton>( go,
                "showButtonOnSceneStart", shown,
                "highlightOffset", new Vector3( 0f, 0f, -0.1f ),
                "highlightScaleMult", new Vector3( 1.1f, 1.1f, 1f ), "highlightContentScaleMult", 1.2f,
                "customDwellTime", 1.5f,
                "pulseSpeed", 2f, "pulseInterval", 1f,
                "border", scene.Add<Image>( scene.Object( "Border", go.transform ) ),
                "background", scene.Add<Image>( background ),
                "content", scene.Add<Image>( scene.Object( "Content", go.transform ) ) );
        }

        private static UIManageButtonSet Set ( Scene scene, GameObject go, params UIBatComputerButton[] buttons ) {
            var set = new UIManageButtonSet.buttonTiming[buttons.Length];
            for ( var i = 0; i < buttons.Length; i++ ) {
                set[i] = new UIManageButtonSet.buttonTiming { UIBatComputerButton = buttons[i], flashDuration = 0.5f, flashFrequency = 10f };
            }
            return scene.Add<UIManageButtonSet>( go, "buttonSet", set );
        }
    }
}
