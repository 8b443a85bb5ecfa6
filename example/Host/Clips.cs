using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example.Host {

    /// <summary>
    /// Stands in for the animation clips, which are assets: when code tells an animator to play a clip, the clip's
    /// event is sent to the animator's object after the clip's time, as the engine would.
    /// </summary>
    public static class Clips {

        private sealed class Clip {
            internal bool? When;
            internal float Seconds;
            internal string Event;
            internal object Argument;
            internal Action<GameObject, float> During;
        }

        private static readonly Dictionary<string, List<Clip>> clips = new Dictionary<string, List<Clip>>();

        static Clips () {
            Animator.Commanded += OnCommanded;
        }

        /// <summary>
        /// When <paramref name="parameter"/> is set (to <paramref name="when"/>, or at all when null), sends
        /// <paramref name="animationEvent"/> after <paramref name="seconds"/>; <paramref name="during"/> gets the clip's
        /// progress each frame. Adding the same clip again replaces it.
        /// </summary>
        public static void Add ( string parameter, bool? when, float seconds, string animationEvent, object argument = null, Action<GameObject, float> during = null ) {
            if ( !clips.TryGetValue( parameter, out var list ) ) clips[parameter] = list = new List<Clip>();
            list.RemoveAll( c => c.When == when && c.Event == animationEvent );
            list.Add( new Clip { When = when, Seconds = seconds, Event = animationEvent, Argument = argument, During = during } );
        }

        /// <summary>Sends a message by name to every component of the object that has it.</summary>
        public static void Send ( GameObject go, string method, object argument = null ) {
            foreach ( var component in go.GetComponents<Component>() ) {
                for ( var t = component.GetType(); t != null; t = t.BaseType ) {
                    var m = t.GetMethod( method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
                    if ( m == null ) continue;
                    m.Invoke( component, argument == null ? null : new[] { argument } );
                    break;
                }
            }
        }

        private static void OnCommanded ( Animator animator, string parameter ) {
            if ( !clips.TryGetValue( parameter, out var list ) || !animator.gameObject.activeInHierarchy ) return;
            var player = animator.GetComponent<ClipPlayer>() ?? animator.gameObject.AddComponent<ClipPlayer>();
            // A bool set to the value it has starts no transition, so its clips don't play again.
            if ( list.Exists( c => c.When != null ) && !player.Changed( parameter, animator.GetBool( parameter ) ) ) return;
            foreach ( var clip in list ) {
                if ( clip.When == null || animator.GetBool( parameter ) == clip.When ) {
                    player.Play( parameter, Run( animator.gameObject, clip ) );
                }
            }
        }

        private static IEnumerator Run ( GameObject go, Clip clip ) {
            for ( var t = 0f; t < clip.Seconds; t += Time.deltaTime ) {
                clip.During?.Invoke( go, t / clip.Seconds );
                yield return null;
            }
            clip.During?.Invoke( go, 1f );
            Send( go, clip.Event, clip.Argument );
        }

        /// <summary>Plays one clip a parameter: a new command for it replaces the running clip.</summary>
        internal sealed class ClipPlayer : MonoBehaviour {
            private readonly Dictionary<string, Coroutine> playing = new Dictionary<string, Coroutine>();
            private readonly Dictionary<string, bool> values = new Dictionary<string, bool>();

            /// <summary>Whether the bool differs from the last value set (false at first, as on a new animator).</summary>
            internal bool Changed ( string parameter, bool value ) {
                values.TryGetValue( parameter, out var last );
                values[parameter] = value;
                return last != value;
            }

            internal void Play ( string parameter, IEnumerator clip ) {
                if ( playing.TryGetValue( parameter, out var running ) && running != null ) StopCoroutine( running );
                playing[parameter] = StartCoroutine( clip );
            }
        }
    }
}
