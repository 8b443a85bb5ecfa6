using BelraRex.UI;
using UnityEngine;
using Xunit;

namespace Selravex.Tests {

    public class HubTests {

        [Fact]
        public void GazingAtLoginSwapsStartupButtonsForHomeButtons () {
            Play.Start( "wait 1" );
            var login = GameObject.Find( "LoginButton/Background" );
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

            Play.Do( "look LoginButton 1" );
            var grown = content.localScale.x;
            Assert.True( grown > rest.x );

            Play.Do( "head 0 60 0 1" );
            Assert.True( content.localScale.x < grown );
        }

        [Fact]
        public void HomeButtonLoadsItsGameThroughTheLoadingMenu () {
            Play.Start( "wait 1", "look LoginButton 3", "wait 1", "look CyborgButton 3", "wait 2" );
            Assert.Equal( 1, Play.Scene );
        }
    }
}
