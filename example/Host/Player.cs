/*
 * Replays the player's commands one line at a time. look and head turn the camera, key presses and
 * releases an input key, wait lets time pass, and show prints an object's state. Time passes only
 * through Engine.Step, called once per frame by Hold and by key, so each command finishes its
 * frames before the next line is read. show reads components by reflection and prints their plain
 * fields, engine properties and material values.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example.Host {

    /// <summary>
    /// Stands in for the headset: the player's commands, one a line, turn the head, hold keys, wait, and show objects.
    /// </summary>
    public static class Player {

        /// <summary>
        /// Numbers parse and print with a dot whatever the machine's locale is.
        /// </summary>
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static void Do ( string line ) {
            var words = line.Split( new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries );
            // Blank lines and lines whose first word starts with # are skipped without being
            // echoed.
            if ( words.Length == 0 || words[0].StartsWith( "#" ) ) return;
            Console.WriteLine( "> " + line.Trim() );
            switch ( words[0] ) {
                case "look":
                    // GameObject.Find returns only active objects, so an inactive target is
                    // reported as missing and no frames run.
                    var target = GameObject.Find( words[1] );
                    if ( target == null ) { Console.WriteLine( "no object " + words[1] ); return; }
                    // The aim is taken again before every frame, so a moving target is followed; a
                    // target destroyed meanwhile compares equal to null and is no longer aimed at.
                    Hold( Seconds( words, 2 ), () => {
                        if ( target == null ) return;
                        var eye = Camera.main.transform;
                        eye.rotation = Quaternion.LookRotation( target.transform.position - eye.position );
                    } );
                    break;
                case "head":
                    // The words are yaw, pitch, roll, mapped to Euler's y, x and z. With no
                    // duration Hold runs no frame, so the pose is not applied: "head 90 0 0 1"
                    // turns the head 90 degrees for one second.
                    var pose = Quaternion.Euler( Number( words[2] ), Number( words[1] ), Number( words[3] ) );
                    Hold( Seconds( words, 4 ), () => Camera.main.transform.localRotation = pose );
                    break;
                case "wait":
                    Hold( Seconds( words, 1 ), null );
                    break;
                case "key":
                    // Enum.Parse needs an exact KeyCode name.
                    var key = (KeyCode)Enum.Parse( typeof( KeyCode ), words[1] );
                    Input.SetKey( key, true );
                    // The key is held down for the given time, or for one frame; the step after
                    // the release lets the release be seen.
                    if ( words.Length > 2 ) Hold( Seconds( words, 2 ), null ); else Engine.Step();
                    Input.SetKey( key, false );
                    Engine.Step();
                    break;
                case "show":
                    Show( words[1] );
                    break;
                default:
                    Console.WriteLine( "unknown command " + words[0] );
                    break;
            }
        }

        /// <summary>Runs frames for that long, doing <paramref name="each"/> before every frame.</summary>
        private static void Hold ( float seconds, Action each ) {
            // Steps by unscaled time, so a zero time scale does not stall the loop, and by 0.02
            // when no frame time is known yet. The small margin absorbs float rounding: 0.1
            // seconds at 0.02 gives five frames, at t = 0, 0.02, 0.04, 0.06 and 0.08.
            for ( var t = 0f; t < seconds - 0.0001f; t += Time.unscaledDeltaTime > 0f ? Time.unscaledDeltaTime : 0.02f ) {
                each?.Invoke();
                Engine.Step();
            }
        }

        /// <summary>
        /// Prints the transform first, then one line per component.
        /// </summary>
        private static void Show ( string name ) {
            var go = GameObject.Find( name );
            if ( go == null ) { Console.WriteLine( name + ": not found or inactive" ); return; }
            Console.WriteLine( "{0}: active={1} position={2} rotation={3} scale={4}", go.name, go.activeInHierarchy, go.transform.position,
                go.transform.eulerAngles, go.transform.localScale );
            foreach ( var component in go.GetComponents<Component>() ) {
                // Fields come from the game's own classes only; names containing "<" are compiler
                // backing fields and are skipped.
                var fields = component.GetType().GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic )
                    .Where( f => f.DeclaringType.Assembly != typeof( GameObject ).Assembly && !f.Name.Contains( "<" ) && Simple( f.FieldType ) )
                    .Select( f => f.Name + "=" + Text( f.GetValue( component ) ) );
                // The engine's own parts show their plain values (a light's intensity, a camera's far plane...).
                var values = component is Transform ? Enumerable.Empty<string>() : component.GetType().GetProperties( BindingFlags.Instance | BindingFlags.Public )
                    .Where( p => p.DeclaringType.Assembly == typeof( GameObject ).Assembly && p.GetIndexParameters().Length == 0 && Simple( p.PropertyType )
                        && ( p.PropertyType.IsValueType || p.PropertyType == typeof( string ) && p.DeclaringType != typeof( UnityEngine.Object ) && p.DeclaringType != typeof( Component ) ) )
                    .Select( p => p.Name + "=" + Text( p.GetValue( component ) ) );
                // Because && binds tighter than ||, the exclusion of UnityEngine.Object and
                // Component applies only to string properties, so value-type properties are shown
                // from any engine class.
                Console.WriteLine( "  {0}: {1}", component.GetType().Name, string.Join( ", ", fields.Concat( values ) ) );
                // Renderers also list each shared material, skipping empty slots.
                if ( component is Renderer renderer ) {
                    foreach ( var material in renderer.sharedMaterials.Where( m => m != null ) ) {
                        Console.WriteLine( "    material {0}: {1}", material.name, Values( material ) );
                    }
                }
            }
        }

        /// <summary>The values set on a material, read from the engine stand-in's keeping.</summary>
        private static string Values ( Material material ) {
            // Prints every entry of each private dictionary field on Material as field.key=value.
            return string.Join( ", ", typeof( Material ).GetFields( BindingFlags.Instance | BindingFlags.NonPublic )
                .Where( f => typeof( System.Collections.IDictionary ).IsAssignableFrom( f.FieldType ) )
                .SelectMany( f => {
                    var values = (System.Collections.IDictionary)f.GetValue( material );
                    return values.Keys.Cast<object>().Select( k => f.Name + "." + k + "=" + Text( values[k] ) );
                } ) );
        }

        /// <summary>
        /// Any engine object counts as plain, because Text prints it by name.
        /// </summary>
        private static bool Simple ( Type type ) {
            return type.IsPrimitive || type.IsEnum || type == typeof( string ) || type == typeof( Vector3 ) || type == typeof( Vector2 )
                || type == typeof( Quaternion ) || type == typeof( Color ) || typeof( UnityEngine.Object ).IsAssignableFrom( type );
        }

        /// <summary>
        /// Unity's == makes a destroyed object compare equal to null, so it prints "null" instead
        /// of throwing on name. Floats keep at most three decimals: 1.23456 prints as 1.235, 0.5 as
        /// 0.5.
        /// </summary>
        private static string Text ( object value ) {
            if ( value is UnityEngine.Object o ) return o == null ? "null" : o.name;
            if ( value is float f ) return f.ToString( "0.###", Invariant );
            return value == null ? "null" : value.ToString();
        }

        /// <summary>
        /// A missing duration is 0, which gives Hold no frames to run.
        /// </summary>
        private static float Seconds ( string[] words, int index ) {
            return words.Length > index ? Number( words[index] ) : 0f;
        }

        private static float Number ( string word ) {
            return float.Parse( word, Invariant );
        }
    }
}
