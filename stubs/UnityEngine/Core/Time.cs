// Stand-in for the engine (UnityEngine): Time, driven by the host's fixed simulated frames (no wall clock).
namespace UnityEngine {

    public static class Time {
        internal const float Frame = 0.02f;
        internal static double timeExact;
        internal static double unscaledExact;
        internal static double levelLoadExact;
        private static float scale = 1f;

        public static float time { get { return (float)timeExact; } }
        public static float unscaledTime { get { return (float)unscaledExact; } }
        public static float timeSinceLevelLoad { get { return (float)( timeExact - levelLoadExact ); } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// In this stub fixedDeltaTime is scaled by timeScale and has no setter. Unity's
        /// fixedDeltaTime is a settable value that timeScale does not change.
        /// </summary>
        public static float fixedDeltaTime { get { return Frame * scale; } }
        public static int frameCount { get; internal set; }

        public static float timeScale {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        /// <summary>Advances the clocks by one frame.</summary>
        internal static void NextFrame() {
            frameCount++;
            unscaledDeltaTime = Frame;
            deltaTime = Frame * scale;
            unscaledExact += Frame;
            timeExact += (double)Frame * scale;
        }

        internal static void Reset() {
            timeExact = unscaledExact = levelLoadExact = 0;
            scale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
