using UnityEngine;

//*******************************************************
// Activate the stun-effect
//*******************************************************
namespace Elralia.EventsSystem
{
    public class BossStunEffectEvent : GameEvent
    {
		/// <summary>
		/// The constructor always overwrites this 3, so listeners see the value passed in.
		/// </summary>
		public float timeStun = 3; // 3 seconds is base time for stun-effects

        public BossStunEffectEvent(float timeToStun)
		{
            timeStun = timeToStun;
		}
	}
}
