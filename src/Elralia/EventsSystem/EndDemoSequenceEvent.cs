/*
 * Event payload carrying one integer step of the showroom demo sequence to listeners registered
 * for this type.
 */
using UnityEngine;

//*******************************************************
// Interactes in the showroom demo sequence
//*******************************************************
namespace Elralia.EventsSystem
{
	public class EndDemoSequenceEvent : GameEvent
	{
		public int sequenceStep;

		public EndDemoSequenceEvent(int step)
		{
			sequenceStep = step;
		}
	}
}
