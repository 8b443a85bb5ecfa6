using Example.Host;

namespace Example.Scenes {

    /// <summary>The small shared components each scene places on its objects.</summary>
    public static class Props {

        public static void Build ( Scene scene, int sceneIndex ) {
        }
    }
}
