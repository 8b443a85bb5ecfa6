// Stand-in for the engine (UnityEngine): Animator keeps its parameters and tells the host what it was told to play; Animation (legacy) accepts Play.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    /// <summary>
    /// No clips run. Parameters are kept by name hash (a trigger stays set); every SetTrigger,
    /// SetBool, SetInteger, SetFloat, Play and CrossFade raises <see cref="Commanded"/> with the
    /// parameter or state name, so the host can stand in for the clips and their events.
    /// </summary>
    public class Animator : Behaviour {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();

        /// <summary>Host hook: raised with the parameter or state name on every command.</summary>
        public static event Action<Animator, string> Commanded;

        public float speed { get; set; } = 1f;

        /// <summary>A stable hash (FNV-1a) of the name; the name is remembered for the host hook.</summary>
        public static int StringToHash( string name ) {
            uint h = 2166136261;
            foreach ( char c in name ) h = ( h ^ c ) * 16777619;
            int id = (int)h;
            names[id] = name;
            return id;
        }

        private static string NameOf( int id ) {
            string name;
            return names.TryGetValue( id, out name ) ? name : id.ToString();
        }

        private void Raise( string name ) {
            Action<Animator, string> handler = Commanded;
            if ( handler != null ) handler( this, name );
        }

        #region Parameters

        public void SetTrigger( string name ) { SetTrigger( StringToHash( name ) ); }
        public void SetTrigger( int id ) { bools[id] = true; Raise( NameOf( id ) ); }

        public void SetBool( string name, bool value ) { SetBool( StringToHash( name ), value ); }
        public void SetBool( int id, bool value ) { bools[id] = value; Raise( NameOf( id ) ); }
        public bool GetBool( string name ) { return GetBool( StringToHash( name ) ); }
        public bool GetBool( int id ) {
            bool b;
            return bools.TryGetValue( id, out b ) && b;
        }

        public void SetFloat( string name, float value ) { SetFloat( StringToHash( name ), value ); }
        public void SetFloat( int id, float value ) { floats[id] = value; Raise( NameOf( id ) ); }

        public void SetInteger( string name, int value ) { SetInteger( StringToHash( name ), value ); }
        public void SetInteger( int id, int value ) { ints[id] = value; Raise( NameOf( id ) ); }

        #endregion

        #region States

        public void Play( string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity ) { Raise( stateName ); }
        public void CrossFade( string stateName, float normalizedTransitionDuration ) { Raise( stateName ); }

        #endregion
    }

    /// <summary>The legacy animation component: no clips run, so Play only reports success.</summary>
    public sealed class Animation : Behaviour {
        public bool Play( string animation ) { return true; }
    }
}
