/*
 * Event payload for a trap trigger on the boss level. It has the same fields as
 * BossTargetHitEvent, but EventsJunction keys listeners by exact type, so each has its own
 * listeners.
 */
using UnityEngine;

//*******************************************************
// Boss-Level, a trigger has been hit, makes the vortex
//*******************************************************
namespace Elralia.EventsSystem
{
    public class BossTriggerTrapEvent : GameEvent
    {
		public string hitObjectName;
		public Vector3 hitObjPosition;
		public bool isKilled;

		public BossTriggerTrapEvent(string name, Vector3 pos, bool killed)
		{
			hitObjectName = name;
			hitObjPosition = pos;
			isKilled = killed;
		}
	}
}
