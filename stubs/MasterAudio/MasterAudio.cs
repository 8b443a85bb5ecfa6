// Stand-in for Master Audio (an audio manager asset): custom events played through the engine's AudioSource,
// with mute and pause states that outlive scene loads.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio {

    /// <summary>
    /// A sound group is an AudioSource named by its object; the scene wires groups to custom events with
    /// WireCustomEvent. Muted and paused are separate static states.
    /// </summary>
    public static class MasterAudio {

        #region Fields

        private static readonly Dictionary<string, List<AudioSource>> eventGroups = new Dictionary<string, List<AudioSource>>();
        private static readonly Dictionary<AudioSource, Transform> playedFor = new Dictionary<AudioSource, Transform>();
        private static bool muted;
        private static bool paused;

        #endregion

        #region Public Methods

        /// <summary>
        /// Host hook: firing eventName plays group (the group's name is its object's name).
        /// An event may have several groups.
        /// </summary>
        public static void WireCustomEvent ( string eventName, AudioSource group ) {
            List<AudioSource> groups;
            if ( !eventGroups.TryGetValue( eventName, out groups ) ) {
                groups = new List<AudioSource>();
                eventGroups.Add( eventName, groups );
            }
            groups.RemoveAll( g => g == null );
            groups.Add( group );
            group.mute = muted;
        }

        /// <summary>
        /// Plays the groups wired to eventName at origin's position. While muted they play muted; while
        /// paused they start paused and sound on unpause. The last argument has no use here.
        /// </summary>
        public static void FireCustomEvent ( string eventName, Transform origin, bool flag ) {
            List<AudioSource> groups;
            if ( !eventGroups.TryGetValue( eventName, out groups ) ) return;
            foreach ( var group in groups ) {
                if ( group == null ) continue;
                group.transform.position = origin.position;
                group.mute = muted;
                group.Play();
                if ( paused ) group.Pause();
                playedFor[group] = origin;
            }
        }

        /// <summary>
        /// Stops the group named groupName where it last played for t; nothing when there is none.
        /// </summary>
        public static void StopSoundGroupOfTransform ( Transform t, string groupName ) {
            foreach ( var group in Groups() ) {
                Transform origin;
                if ( group.name != groupName || !playedFor.TryGetValue( group, out origin ) || origin != t ) continue;
                group.Stop();
                playedFor.Remove( group );
            }
        }

        public static void MuteEverything () {
            muted = true;
            foreach ( var group in Groups() ) group.mute = true;
        }

        public static void UnmuteEverything () {
            muted = false;
            foreach ( var group in Groups() ) group.mute = false;
        }

        /// <summary>
        /// Pauses the sound groups and the playlists.
        /// </summary>
        public static void PauseEverything () {
            PauseMixer();
            PauseAllPlaylists();
        }

        public static void UnpauseEverything () {
            UnpauseMixer();
            UnpauseAllPlaylists();
        }

        /// <summary>
        /// Pauses every sound group; sounds fired meanwhile start paused.
        /// </summary>
        public static void PauseMixer () {
            paused = true;
            foreach ( var group in Groups() ) group.Pause();
        }

        public static void UnpauseMixer () {
            paused = false;
            foreach ( var group in Groups() ) group.UnPause();
        }

        /// <summary>
        /// Music playlists: none is ever started here, so there is nothing to pause.
        /// </summary>
        public static void PauseAllPlaylists () { }

        public static void UnpauseAllPlaylists () { }

        #endregion

        #region Helpers

        /// <summary>
        /// Every wired group that still exists.
        /// </summary>
        private static List<AudioSource> Groups () {
            var all = new List<AudioSource>();
            foreach ( var groups in eventGroups.Values ) {
                foreach ( var group in groups ) {
                    if ( group != null && !all.Contains( group ) ) all.Add( group );
                }
            }
            return all;
        }

        #endregion
    }
}
