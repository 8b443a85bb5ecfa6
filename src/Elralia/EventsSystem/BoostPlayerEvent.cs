/*
 * Carries a dash's duration, speed and delta multiplier through EventsJunction; BoostFX reads only
 * dashDuration to time its trail.
 */
using UnityEngine;

//*******************************************************
// dash-speed  and position from player
//*******************************************************
namespace Elralia.EventsSystem
{
    public class BoostPlayerEvent : GameEvent
    {
		public float dashDuration;
		public float dashSpeed;
		public float dashDeltaMult;

		public BoostPlayerEvent(float dur, float speed, float delt)
		{
			dashDuration = dur;
			dashSpeed = speed;
			dashDeltaMult = delt;
		}
	}
}
