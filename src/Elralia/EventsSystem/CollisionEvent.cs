/*
 * Event payload pairing the name of the object that was hit with its world position, sent through
 * EventsJunction.
 */
using UnityEngine;

namespace Elralia.EventsSystem
{
    public class CollisionEvent : GameEvent
    {
        public string hitObjectName;
        public Vector3 hitObjPosition;

        public CollisionEvent(string name, Vector3 pos)
        {
            hitObjectName= name;
            hitObjPosition = pos;
        }
    }
}
