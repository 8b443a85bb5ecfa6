/*
 * Fades a single AudioSource in and out on the Chronos timeline's clock, so pausing or scaling the
 * timeline also slows or freezes a fade. fadeIn and fadeOut only set a target volume, a speed and
 * the playing flag. Update moves the volume toward the target each frame and starts or stops the
 * source as the volume leaves or reaches zero. Start silences the source so the first fadeIn ramps
 * up from zero.
 */
using UnityEngine;
using Chronos;

namespace Elralia.Audio
{
    public class AudioHandler : MonoBehaviour
    {
        [SerializeField]
        private Timeline timeline;

        public AudioSource audioSource;
        /// <summary>
        /// Either 0 or 1; Update eases the volume toward it.
        /// </summary>
        private float volumeTarget;
        private float fadeSpeed = 1f;

        /// <summary>
        /// True after fadeIn and false after fadeOut, so repeated calls of the same kind are
        /// ignored.
        /// </summary>
        private bool playing;

        void Start()
        {

            audioSource.Stop();
            playing = false;
            audioSource.volume = 0;
            volumeTarget = 0;


        }

        private void Update()
        {
            if (audioSource != null)
            {
                if (audioSource.volume != volumeTarget)
                {
                    // Lerp with t = deltaTime * fadeSpeed covers a share of the remaining gap each
                    // frame, e.g. 1/60 s at speed 1 closes about 1.7% of it. A paused timeline
                    // gives t = 0 and holds the volume.
                    audioSource.volume = Mathf.Lerp(audioSource.volume, volumeTarget, timeline.deltaTime * fadeSpeed);
                }

                if (audioSource.volume == 0 && audioSource.isPlaying)
                {
                    audioSource.Stop();
                }
                // The first frame after fadeIn lifts the volume above 0, and Play starts the
                // source here, before the reset check below.
                if (audioSource.volume > 0 && !audioSource.isPlaying)
                {
                    audioSource.Play();
                }
                // A clip that ended by itself resets the state, so the next fadeIn can start it
                // again. While the timeline stands still a fade-in waiting to start is kept.
                if (!audioSource.isPlaying && timeline.deltaTime > 0)
                {
                    playing = false;
                    audioSource.volume = 0;
                    volumeTarget = 0;
                }
            }
        }

        /// <summary>
        /// jumpTo is the playback position in seconds that the clip starts from.
        /// </summary>
        public void fadeIn(float fadeInSpeed = 1, float jumpTo = 0)
        {
            if (!playing)
            {
                volumeTarget = 1;
                fadeSpeed = fadeInSpeed;
                playing = true;
                audioSource.time = jumpTo;
            }

        }
        public void fadeOut(float fadeOutSpeed = 1)
        {
            if (playing)
            {
                volumeTarget = 0;
                fadeSpeed = fadeOutSpeed;
                playing = false;
            }
        }
    }


}
