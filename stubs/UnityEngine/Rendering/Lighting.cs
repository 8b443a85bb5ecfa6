// Stand-in for the engine (UnityEngine): Light, Canvas and RenderSettings as plain holders of their values.
namespace UnityEngine {

    public sealed class Light : Behaviour {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public sealed class Canvas : Behaviour { }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public sealed class RenderSettings {
        public static Color fogColor { get; set; } = new Color( 0.5f, 0.5f, 0.5f, 1f );
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogEndDistance { get; set; } = 300f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
    }
}
