using Example.Host;
using Elralia;

namespace Example.Scenes {

    /// <summary>The Elralia game's scene: its game manager and what its jobs need.</summary>
    public static class Elralia {

        public static void Build ( Scene scene ) {
            scene.Add<ElraliaGameManager>( scene.Object( "ElraliaGameManager" ) );
            App.GameMenus( scene );
        }
    }
}
