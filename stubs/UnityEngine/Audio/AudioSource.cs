// Stand-in for the engine (UnityEngine, UnityEngine.Audio): audio parts as plain playing/paused/stopped state; nothing is heard.
namespace UnityEngine {

    /// <summary>Plays from Play until Stop (there are no clips to run out); a paused source is not playing.</summary>
    public sealed class AudioSource : Behaviour {
        private bool playing;
        private bool paused;

        public bool isPlaying { get { return playing && !paused; } }
        public float volume { get; set; } = 1f;
        public float time { get; set; }
        public bool mute { get; set; }

        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = playing; }
        public void UnPause() { paused = false; }
    }

    public sealed class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio {

    /// <summary>A mixer snapshot: nothing is mixed, so a transition ends at once; it is logged, as the mix is heard.</summary>
    public class AudioMixerSnapshot : Object {
        public void TransitionTo( float timeToReach ) { Debug.Log( "Audio mixer snapshot " + name ); }
    }
}
