// Stand-in for the engine (UnityEngine): a particle system as a plain playing/stopped state with its module values.
namespace UnityEngine {

    /// <summary>
    /// No particles are made. A playing system that does not loop ends once its duration and the
    /// particles' lifetime have passed; after Stop the last particles live out their lifetime, so
    /// IsAlive stays true that long unless Clear is called.
    /// </summary>
    public sealed class ParticleSystem : Component {
        private bool playing;
        private float elapsed;
        private float particlesLeft;

        private float mainDuration = 5f;
        private bool mainLoop = true;
        private float mainStartLifetime = 5f;
        private float mainSimulationSpeed = 1f;
        private bool mainPlayOnAwake = true;
        private float shapeRadius = 1f;
        private bool velocityOverLifetimeEnabled;

        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }

        public bool IsAlive() { return playing || particlesLeft > 0f; }

        /// <summary>Starts from the beginning unless it is already playing.</summary>
        public void Play() {
            if ( playing ) return;
            playing = true;
            elapsed = 0f;
        }

        public void Stop() {
            if ( !playing ) return;
            playing = false;
            particlesLeft = mainStartLifetime;
        }

        public void Clear() { particlesLeft = 0f; }

        #region Modules

        public MainModule main { get { return new MainModule( this ); } }
        public ShapeModule shape { get { return new ShapeModule( this ); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule( this ); } }

        /// <summary>Writes through to its system, as the engine's modules do.</summary>
        public struct MainModule {
            private readonly ParticleSystem system;
            internal MainModule( ParticleSystem system ) { this.system = system; }

            public float duration { get { return system.mainDuration; } set { system.mainDuration = value; } }
            public bool loop { get { return system.mainLoop; } set { system.mainLoop = value; } }
            public float startLifetime { get { return system.mainStartLifetime; } set { system.mainStartLifetime = value; } }
            public float simulationSpeed { get { return system.mainSimulationSpeed; } set { system.mainSimulationSpeed = value; } }
            public bool playOnAwake { get { return system.mainPlayOnAwake; } set { system.mainPlayOnAwake = value; } }
        }

        public struct ShapeModule {
            private readonly ParticleSystem system;
            internal ShapeModule( ParticleSystem system ) { this.system = system; }

            public float radius { get { return system.shapeRadius; } set { system.shapeRadius = value; } }
        }

        public struct VelocityOverLifetimeModule {
            private readonly ParticleSystem system;
            internal VelocityOverLifetimeModule( ParticleSystem system ) { this.system = system; }

            public bool enabled { get { return system.velocityOverLifetimeEnabled; } set { system.velocityOverLifetimeEnabled = value; } }
        }

        #endregion

        #region Engine messages

        private void OnEnable() {
            if ( mainPlayOnAwake ) Play();
        }

        /// <summary>Turning the object off ends the system and its particles.</summary>
        private void OnDisable() {
            playing = false;
            particlesLeft = 0f;
        }

        private void Update() {
            float dt = Time.deltaTime * mainSimulationSpeed;
            // A paused clock (or an infinite speed at time scale 0) moves nothing.
            if ( !( dt > 0f ) || float.IsInfinity( dt ) ) return;
            if ( !playing ) {
                particlesLeft = Mathf.Max( 0f, particlesLeft - dt );
                return;
            }
            elapsed += dt;
            if ( !mainLoop && elapsed >= mainDuration + mainStartLifetime ) playing = false;
        }

        #endregion
    }
}
