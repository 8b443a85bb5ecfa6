using System;
using System.IO;
using System.Reflection;
using Example.Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Selravex.Tests {

    /// <summary>Starts the program afresh, as the example does, and plays the player's commands.</summary>
    internal static class Play {

        public static void Start ( params string[] commands ) {
            Engine.Reset();
            // The hub remembers a login for the session in statics: a new session starts logged out.
            typeof( BelraRex.BelraRexManager ).GetField( "loggedIn", BindingFlags.Static | BindingFlags.NonPublic ).SetValue( null, false );
            App.Start();
            Do( commands );
        }

        public static void Do ( params string[] commands ) {
            foreach ( var command in commands ) Player.Do( command );
        }

        /// <summary>What the code logs while the action runs.</summary>
        public static string Logged ( Action action ) {
            var was = Console.Out;
            var log = new StringWriter();
            Console.SetOut( log );
            try {
                action();
            } finally {
                Console.SetOut( was );
            }
            return log.ToString();
        }

        public static int Scene {
            get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex; }
        }
    }
}
