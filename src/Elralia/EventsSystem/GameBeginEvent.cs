/*
 * Start signal with no fields; FogFarPlaneClip handles it to set the camera's clip plane.
 */
namespace Elralia.EventsSystem
{
    public class GameBeginEvent : GameEvent
    {
        public GameBeginEvent() { }
    }
}
