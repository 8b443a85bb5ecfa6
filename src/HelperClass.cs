/*
 * Static maths and collection helpers, each standing alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class HelperClass {

    public static float remapRange (float oldmin, float oldmax, float newmin, float newmax, float value) {
        var oldRange = oldmax - oldmin;
        var newRange = newmax - newmin;
        // Maps linearly without clamping; remapRange(0, 10, 0, 100, 5) gives 50.
        return ((value - oldmin) * newRange / oldRange) + newmin;
    }

    public static float remapRangeClamped (float oldmin, float oldmax, float newmin, float newmax, float value) {
        var oldRange = oldmax - oldmin;
        var newRange = newmax - newmin;
        // Clamping between the smaller and larger bound lets reversed targets work: 0..10 onto
        // 100..0 with value 15 gives -50, clamped to 0.
        return Mathf.Clamp( ( ( value - oldmin ) * newRange / oldRange ) + newmin, Mathf.Min( newmin, newmax ), Mathf.Max( newmin, newmax ) );
    }

    public static bool nearlyEqual(Vector3 a, Vector3 b, float tolerance) {
        var diff = a - b;
        float distance = Mathf.Sqrt( Mathf.Pow( diff.x, 2 ) + Mathf.Pow( diff.y, 2 ) + Mathf.Pow( diff.z, 2 ) );
        return distance <= tolerance;
    }

    public static bool nearlyEqual (float a, float b, float tolerance) {
        // Magnitudes are compared, so 3 and -3 differ by 0 and count as equal.
        var diff = Mathf.Abs( Mathf.Abs( a ) - Mathf.Abs( b ) );
        return diff <= tolerance;
    }

    public static bool nearlyEqual ( int a, int b, int tolerance ) {
        var diff = Mathf.Abs( Mathf.Abs( a ) - Mathf.Abs( b ) );
        return diff <= tolerance;
    }

    public static bool IsBetween<T>( this T value, T start, T end ) {
        var comparerer = Comparer<T>.Default;
        return comparerer.Compare( value, start ) >= 0 && comparerer.Compare( value, end ) <= 0;
    }

    public static void Shuffle<T>( this IList<T> ts ) {
        var count = ts.Count;
        var last = count - 1;
        // Each pass swaps position i with a random index from i to count-1, as the int Range
        // excludes its maximum; the last element has nothing left to swap with, and empty or
        // one-item lists skip the loop.
        for ( var i = 0 ; i < last ; ++i ) {
            var r = UnityEngine.Random.Range( i, count );
            var tmp = ts[i];
            ts[i] = ts[r];
            ts[r] = tmp;
        }
    }

    public static T RandomEnumValue<T>() {
        Array values = Enum.GetValues( typeof( T ) );
        int random = UnityEngine.Random.Range( 0, values.Length );
        return (T)values.GetValue( random );
    }
}
