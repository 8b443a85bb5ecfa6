using Example.Host;
using PelveTor;

namespace Example.Scenes {

    /// <summary>The PelveTor game's scene: its game manager and what its jobs need.</summary>
    public static class PelveTor {

        public static void Build ( Scene scene ) {
            scene.Add<PelveTorManager>( scene.Object( "PelveTorManager" ) );
            App.GameMenus( scene );
        }
    }
}
