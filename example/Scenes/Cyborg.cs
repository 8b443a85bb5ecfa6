using Example.Host;
using Cyborg;

namespace Example.Scenes {

    /// <summary>The Cyborg game's scene: its game manager and what its jobs need.</summary>
    public static class Cyborg {

        public static void Build ( Scene scene ) {
            scene.Add<CyborgGameManager>( scene.Object( "CyborgGameManager" ) );
            App.GameMenus( scene );
        }
    }
}
