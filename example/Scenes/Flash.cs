using Example.Host;
using Flash;

namespace Example.Scenes {

    /// <summary>The Flash game's scene: its game manager and what its jobs need.</summary>
    public static class Flash {

        public static void Build ( Scene scene ) {
            scene.Add<FlashManager>( scene.Object( "FlashManager" ) );
            App.GameMenus( scene );
        }
    }
}
