using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Selravex.Tests {

    public class LormerenTests {

        static double Cpu () { return Process.GetCurrentProcess().TotalProcessorTime.TotalMilliseconds; }

        [Fact]
        public void Debug () {
            Play.Start( "wait 1", "look LoginButton 2", "wait 1", "look LormerenButton 2", "wait 2", "look GoButton 3", "head 0 0 0 3" );
            var c = Cpu();
            for ( var i = 0; i < 200; i++ ) Engine.Step();
            Console.WriteLine( "DBG base " + ( Cpu() - c ) );
            foreach ( var ai in UnityEngine.Object.FindObjectsOfType<Lormeren.Car.Ai.CarAiControl>() ) ai.Driving = false;
            UnityEngine.Object.FindObjectOfType<Lormeren.Car.CarUserControl>().Driving = false;
            c = Cpu();
            for ( var i = 0; i < 200; i++ ) Engine.Step();
            Console.WriteLine( "DBG no move " + ( Cpu() - c ) );
            foreach ( var w in UnityEngine.Object.FindObjectsOfType<WheelCollider>() ) w.enabled = false;
            c = Cpu();
            for ( var i = 0; i < 200; i++ ) Engine.Step();
            Console.WriteLine( "DBG no wheels " + ( Cpu() - c ) );
            foreach ( var w in UnityEngine.Object.FindObjectsOfType<Lormeren.Car.Wheels.WheelRotation>() ) w.enabled = false;
            c = Cpu();
            for ( var i = 0; i < 200; i++ ) Engine.Step();
            Console.WriteLine( "DBG no wheelrot " + ( Cpu() - c ) );
            foreach ( var w in UnityEngine.Object.FindObjectsOfType<Rigidbody>() ) w.gameObject.SetActive( false );
            c = Cpu();
            for ( var i = 0; i < 200; i++ ) Engine.Step();
            Console.WriteLine( "DBG no cars " + ( Cpu() - c ) );
        }
    }
}
