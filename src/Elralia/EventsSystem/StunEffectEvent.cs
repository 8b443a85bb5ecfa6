/*
 * Event payload for stun state, holding a length in seconds and an active flag. StunEffect reuses
 * one instance, raising it active at the start and with zero and false at the end.
 */
using UnityEngine;

//*******************************************************
// Activate the stun-effect
//*******************************************************
namespace Elralia.EventsSystem
{
    public class StunEffectEvent : GameEvent
    {
		public float stunTimeLength; // 3 seconds is base time for stun-effects
        public bool stunActive;

        public StunEffectEvent(float _stunTimeLength, bool _stunActive)
		{
            stunTimeLength = _stunTimeLength;
            stunActive = _stunActive;
        }
	}
}
