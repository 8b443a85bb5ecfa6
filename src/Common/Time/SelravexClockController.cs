/*
 * Collects the GlobalClock components on its object into fixed slots by key and drives two of them
 * when the pause state changes. Awake maps each clock's key to a slot through ClockKeyToId, the
 * pause setter eases slots 3 and 2 to a stopped or full time scale, and LevelClock reads slot 4,
 * so both depend on Awake having filled those slots.
 */
using System;
using Chronos;
using LannoLor.Application.Time;
using JetBrains.Annotations;
using UnityEngine;

namespace Common.Time {

    /// <summary>
    /// Controller for the game time module hierarchy of global clocks.
    /// </summary>
    public class SelravexClockController : ClockController {

        #region Fields

        /// <summary>
        /// One slot per recognised key, indexed by the enum value; a slot stays null when no clock
        /// with that key exists on this object.
        /// </summary>
        private readonly ClockSettings[] clockSettings = new ClockSettings[5];

        #endregion

        #region Properties

        public override bool GamePaused {
            set {
                // Skipping an unchanged value avoids restarting the one-second ease on both
                // clocks.
                if ( GamePaused == value ) return;

                base.GamePaused = value;

                clockSettings[3].GlobalClock.LerpTimeScale( value ? 0f : 1f, 1f, true );
                clockSettings[2].GlobalClock.LerpTimeScale( value ? 0f : 1f, 1f, true );
            }
        }

        public GlobalClock LevelClock {
            // Throws unless a clock keyed "Level" was found in Awake.
            get { return clockSettings[4].GlobalClock; }
        }

        #endregion

        #region Unity Messages

        private void Awake () {
            var clocks = GetComponents<GlobalClock>();
            for ( var i = 0 ; i < clocks.Length ; i++ ) {
                var id = ClockKeyToId( clocks[i].key );
                // Unknown keys come back as Total after ClockKeyToId logs them and are skipped; a
                // repeated key overwrites the earlier clock in its slot.
                if ( id == ClockId.Total ) continue;
                clockSettings[(int)id] = new ClockSettings( clocks[i] );
            }
        }

        #endregion

        #region Helpers

        private static ClockId ClockKeyToId ( [NotNull] string key ) {
            if ( key.Equals("Root", StringComparison.OrdinalIgnoreCase) ) { return ClockId.Root; }
            if ( key.Equals("SystemUI", StringComparison.OrdinalIgnoreCase) ) { return ClockId.SystemUI; }
            if ( key.Equals("UI", StringComparison.OrdinalIgnoreCase) ) { return ClockId.UI; }
            if ( key.Equals("Game", StringComparison.OrdinalIgnoreCase) ) { return ClockId.Game; }
            if ( key.Equals("Level", StringComparison.OrdinalIgnoreCase) ) { return ClockId.Level; }
            Debug.LogErrorFormat( "Failed to find the matching ClockID for the key {0}", key );
            return ClockId.Total;
        }

        #endregion

        #region Private Classes

        private class ClockSettings {
            internal readonly  GlobalClock GlobalClock;

            public ClockSettings ( GlobalClock globalClock ) {
                GlobalClock = globalClock;
            }
        }
        #endregion

    }
}
