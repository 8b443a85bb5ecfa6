/*
 * Tests the hub, scene 0, through gaze and head commands: login swapping the startup buttons for
 * the home buttons, buttons that grow under gaze, loading a game and coming back, button sets,
 * menus that follow the head, the screen saver and the settings menu. The constructor replaces the
 * Lormeren scene builder in App.Scenes with a light one that holds only a GameManager and the game
 * menus, so tests that go into that game only pass through. Dispose puts the saved builder back.
 * MasterAudio is unmuted and unpaused first because its state outlives a test.
 */
using System;
using BelraRex.UI;
using Common.Game;
using DarkTonic.MasterAudio;
using Example.Host;
using LannoLor.Application.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Selravex.Tests {

    public class HubTests : IDisposable {

        /// <summary>
        /// A field initialiser runs before the constructor body, so this captures the real builder
        /// before it is replaced.
        /// </summary>
        private readonly Action<Scene> lormeren = App.Scenes[(int)SelravexGame.Lormeren];

        public HubTests () {
            MasterAudio.UnmuteEverything();
            MasterAudio.UnpauseEverything();
            // A light game scene where the hub's jobs only pass through a game.
            App.Scenes[(int)SelravexGame.Lormeren] = scene => {
                scene.Add<GameManager>( scene.Object( "Game" ) );
                App.GameMenus( scene );
            };
        }

        public void Dispose () {
            App.Scenes[(int)SelravexGame.Lormeren] = lormeren;
        }

        private static GameObject Background ( string button ) {
            // GameObject.Find only returns active objects, but Transform.Find also reaches an
            // inactive child, so this works while the background is hidden.
            return GameObject.Find( button ).transform.Find( "Background" ).gameObject;
        }

        [Fact]
        public void GazingAtLoginSwapsStartupButtonsForHomeButtons () {
            Play.Start( "wait 1" );
            var login = GameObject.Find( "LoginButton/Background" );
            // Before login the home button's background cannot be found while it is hidden.
            Assert.Null( GameObject.Find( "CyborgButton/Background" ) );

            Play.Do( "look LoginButton 3", "wait 1" );

            Assert.False( login.activeInHierarchy );
            Assert.True( GameObject.Find( "CyborgButton" ).transform.Find( "Background" ).gameObject.activeSelf );
            Assert.Null( GameObject.Find( "ScreenSaver" ) );
        }

        [Fact]
        public void ButtonGrowsWhileGazedAndDecaysAfter () {
            Play.Start( "wait 1" );
            var content = GameObject.Find( "LoginButton" ).transform.Find( "Content" );
            var rest = content.localScale;

            // One second of gaze grows the content past its resting scale.
            Play.Do( "look LoginButton 1" );
            var grown = content.localScale.x;
            Assert.True( grown > rest.x );

            // Pitching the head 60 degrees takes the gaze off the button, and the scale shrinks
            // back.
            Play.Do( "head 0 60 0 1" );
            Assert.True( content.localScale.x < grown );
        }

        [Fact]
        public void HomeButtonLoadsItsGameThroughTheLoadingMenu () {
            // The commands go through login and the Lormeren button, then allow 2 s for the
            // loading menu to finish.
            Play.Start( "wait 1", "look LoginButton 3", "wait 1", "look LormerenButton 3", "wait 2" );
            Assert.Equal( (int)SelravexGame.Lormeren, Play.Scene );
        }

        [Fact]
        public void BackInTheHubAfterLoginTheHomeScreenShowsAtOnce () {
            Play.Start( "wait 1", "look LoginButton 2", "wait 1", "look LormerenButton 2", "head 0 0 0 2", "look HomeButton 2" );
            Assert.Equal( 0, Play.Scene );
            // The wait gives the hub one update to set up its home screen.
            Play.Do( "wait 0.1" );

            Assert.True( Background( "LormerenButton" ).activeSelf );
            Assert.Null( GameObject.Find( "ScreenSaver" ) );
            Assert.Null( GameObject.Find( "GazeLoginPanel" ) );
            Assert.False( Background( "LoginButton" ).activeSelf );
        }

        [Fact]
        public void AButtonSetSwitchedOffWhileItsShowWaitsShowsOnALaterRequest () {
            Play.Start( "wait 1" );
            var home = GameObject.Find( "HomeButtons" );
            var set = home.GetComponent<UIManageButtonSet>();
            // The show waits half a second; deactivating the set stops that wait before it
            // finishes.
            set.showButtons( 0.5f );
            home.SetActive( false );
            home.SetActive( true );

            // A new request with no delay still shows the buttons even though the earlier show
            // never completed.
            set.showButtons( 0f );
            Play.Do( "wait 1" );
            Assert.True( Background( "CyborgButton" ).activeSelf );
        }

        [Fact]
        public void AGazeMenuWithoutABackgroundFollowsTheHeadWithoutErrors () {
            Play.Start( "wait 0.1" );
            UIBodySpaceMenuController menu = null;
            var log = Play.Logged( () => {
                // A fresh object has no background child, which the menu must tolerate.
                menu = new GameObject( "BareMenu" ).AddComponent<UIBodySpaceMenuController>();
                menu.maxDelta = 0.5f;
                Play.Do( "head 40 0 0 2" );
            } );

            Assert.DoesNotContain( "Exception", log );
            // After 2 s of a 40-degree yaw the menu has turned to 40 as well, to one decimal.
            Assert.Equal( 40f, menu.transform.eulerAngles.y, 1 );
        }

        [Fact]
        public void AFlashingButtonTakesNoGazeAndNoClicks () {
            // Gazing at login sets the home buttons flashing in.
            Play.Start( "look LoginButton 1.6" );
            var cyborg = GameObject.Find( "CyborgButton" ).GetComponent<UIBatComputerButton>();
            var image = Background( "CyborgButton" ).GetComponent<Image>();
            Play.Do( "wait 0.6" );
            Assert.False( image.raycastTarget );

            // Calling the handlers directly with no event data shows that they ignore input while
            // the button flashes.
            cyborg.OnPointerEnter( null );
            cyborg.OnPointerClick( null );
            Play.Do( "wait 0.5" );
            Assert.Equal( 0, Play.Scene );
            // The ignored gaze never starts the fill, and the ignored click loads no scene.
            Assert.Equal( 0f, image.fillAmount );
            // Once the flashing ends, the button takes gaze again.
            Assert.True( image.raycastTarget );
        }

        [Fact]
        public void TheScreenSaverBouncesInsideItsBounds () {
            Play.Start();
            var saver = GameObject.Find( "ScreenSaver" ).transform;
            var left = false;
            var down = false;
            // 400 steps of 0.02 s give 8 s of movement, with every position checked.
            for ( var i = 0; i < 400; i++ ) {
                Play.Do( "head 0 -40 0 0.02" );
                var p = saver.localPosition;
                // The bounds are ±1 across and ±0.5 up and down, with 0.02 allowed for one step's
                // overshoot.
                Assert.InRange( p.x, -1.02f, 1.02f );
                Assert.InRange( p.y, -0.52f, 0.52f );
                left |= p.x < 0f;
                down |= p.y < 0f;
            }
            // Reaching both negative sides shows that it bounces rather than drifting only one
            // way.
            Assert.True( left && down );
        }

        [Fact]
        public void TheSettingsButtonGrowsOnGazeAndOpensTheMenuThatFollowsTheHeadUnlessPinned () {
            Play.Start( "wait 1" );
            var button = GameObject.Find( "SettingsButton" ).transform;
            Play.Do( "look SettingsButton 1" );
            Assert.True( button.localScale.x > 1.05f );
            // A total of 1.6 s of gaze opens the menu and hides the button.
            Play.Do( "look SettingsButton 0.6" );
            Assert.Null( GameObject.Find( "SettingsButton" ) );
            Assert.NotNull( GameObject.Find( "SettingsPanel" ) );

            var menu = GameObject.Find( "SettingsMenu" ).transform;
            Play.Do( "look PinButton 2", "head 90 0 0 1" );
            var pinned = menu.eulerAngles.y;
            // Pinned, the menu stays within 30 degrees of forward even though the head has turned
            // 90.
            Assert.True( pinned < 30f || pinned > 330f );

            Play.Do( "look UnpinButton 2", "head 90 0 0 2" );
            // Unpinned, the menu turns partway towards the head within 2 s.
            Assert.InRange( menu.eulerAngles.y, 45f, 90f );

            Play.Do( "look ResumeSettingsButton 2" );
            Assert.Null( GameObject.Find( "SettingsPanel" ) );
            Assert.NotNull( GameObject.Find( "SettingsButton" ) );
        }
    }
}
