using UnityEngine;

//***************************************************************
// Event to transmit, when the Player got hit by something
// this is an all-purpose player-hit-event
//***************************************************************

namespace Elralia.EventsSystem
{
    /// <summary>
    /// The hit source travels as a layer name string, so listeners compare names. The two flags
    /// record what the player was doing at impact.
    /// </summary>
    public class PlayerWasHitEvent : GameEvent
    {
		public string hitLayerName; // identify what layer hit the player
        public bool wasDashing;	// has this happened while player was dashing
        public bool wasStriking; // has this happened while player was striking

        public PlayerWasHitEvent(string _hitLayerName, bool _wasDashing, bool _wasStriking)
        {
            hitLayerName = _hitLayerName;
            wasDashing = _wasDashing;
            wasStriking = _wasStriking;
        }
    }
}
