/*
 * Event payload holding one number, the boss phase just completed, sent through EventsJunction.
 */
using UnityEngine;

namespace Elralia.EventsSystem
{
    public class BossAIPhaseGoalsEvent : GameEvent
    {
        public int bossPhaseCompleted;

        public BossAIPhaseGoalsEvent(int phaseCompleted)
        {
            bossPhaseCompleted = phaseCompleted;
        }
    }
}
