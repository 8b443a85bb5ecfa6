/*
 * Applies the stored mute preference to the audio mixer at load and keeps an assigned
 * AudioListener from clashing with others. Awake disables that listener and starts a per-frame
 * poll that turns it on only when exactly one listener is found, then picks the muted or unmuted
 * snapshot from the preference.
 */
using LannoLor.Application;
using UnityEngine;
using UnityEngine.Audio;

namespace LoadGame {

    public class LoadGameMuteSettings : MonoBehaviour {

        [SerializeField] private AudioMixerSnapshot muted;
        [SerializeField] private AudioMixerSnapshot notMuted;
        [SerializeField] private AudioListener audioListener;

        private bool audioPreference;
        private ApplicationManager applicationManager;
        private Coroutine activeProcess;
        private AudioListener[] allListeners;

        private void Awake () {
            if ( audioListener != null ) {
                audioListener.enabled = false;
                if ( activeProcess == null ) {
                    activeProcess = StartCoroutine( CheckForAudioListener() );
                }
            }
            applicationManager = FindObjectOfType<ApplicationManager>();
            // The preference defaults to false, so with no saved value the unmuted snapshot is
            // used; the 0.01-second transition applies it almost at once.
            audioPreference = applicationManager.PlayerPrefsManager.GetPreference( "Belrarex.Mute", false ).Value;
            if ( audioPreference ) {
                muted.TransitionTo( 0.01f );
            } else {
                notMuted.TransitionTo( 0.01f );
            }
        }

        private void OnDisable () {
            if ( activeProcess != null ) {
                StopCoroutine( activeProcess );
            }
        }

        private System.Collections.IEnumerator CheckForAudioListener () {
            while ( true ) {
                allListeners = FindObjectsOfType<AudioListener>();
                // With no listener found, the current enabled state is left as it is.
                if ( allListeners.Length > 1 ) {
                    audioListener.enabled = false;
                } else if ( allListeners.Length == 1 ) {
                    audioListener.enabled = true;
                }
                yield return null;
            }
        }
    }
}
