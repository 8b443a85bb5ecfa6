using Example.Host;
using Lormeren;

namespace Example.Scenes {

    /// <summary>The Lormeren game's scene: its game manager and what its jobs need.</summary>
    public static class Lormeren {

        public static void Build ( Scene scene ) {
            scene.Add<LormerenGameManager>( scene.Object( "LormerenGameManager" ) );
            App.GameMenus( scene );
        }
    }
}
