using System;
using System.IO;
using Example.Host;

namespace Example {

    /// <summary>
    /// Starts the application as the engine would and plays the player's commands from the file named on the command
    /// line, or from standard input; prints at the end the last score.
    /// </summary>
    public static class Program {

        public static void Main ( string[] args ) {
            var input = args.Length > 0 ? new StreamReader( args[0] ) : Console.In;
            App.Start();
            string line;
            while ( ( line = input.ReadLine() ) != null ) {
                Player.Do( line );
            }
            var score = App.LastScore;
            Console.WriteLine( score == null ? "Score: none" : string.Format( "Score: Win={0} EfficiencyValue={1}", score.Win, score.EfficiencyValue ) );
        }
    }
}
