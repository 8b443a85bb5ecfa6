/*
 * Event payload for a hit on the boss level, carrying the hit object's name, its world position
 * and whether the hit killed it.
 */
using UnityEngine;

//*******************************************************
// Target-hit on Boss-level
// Stun-effects and possible target-ramps
//*******************************************************
namespace Elralia.EventsSystem
{
    public class BossTargetHitEvent : GameEvent
    {
		public string hitObjectName;
		public Vector3 hitObjPosition;
		public bool isKilled;

		public BossTargetHitEvent(string name, Vector3 pos, bool killed)
		{
			hitObjectName = name;
			hitObjPosition = pos;
			isKilled = killed;
		}
	}
}
