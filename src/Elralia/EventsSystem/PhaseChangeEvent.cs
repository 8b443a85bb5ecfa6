/*
 * Event payload announcing a phase change with the new phase number and that phase's speed.
 */
using UnityEngine;

namespace Elralia.EventsSystem
{
    public class PhaseChangeEvent : GameEvent
    {
        public int currentPhase;
        public float currentPhaseSpeed;

        public PhaseChangeEvent(int phase, float phaseSpeed)
        {
            currentPhase = phase;
            currentPhaseSpeed = phaseSpeed;
        }
    }
}
