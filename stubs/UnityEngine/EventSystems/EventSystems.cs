// Stand-in for the engine (UnityEngine.EventSystems): the pointer event data and handler interfaces the gaze input sends through.
namespace UnityEngine.EventSystems {

    /// <summary>The scene's event system; only the current one is kept.</summary>
    public class EventSystem : MonoBehaviour {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData {
        public BaseEventData( EventSystem eventSystem ) { }
    }

    public class PointerEventData : BaseEventData {
        public PointerEventData( EventSystem eventSystem ) : base( eventSystem ) { }

        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult {
        public GameObject gameObject { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler {
        void OnPointerClick( PointerEventData eventData );
    }

    public interface IPointerEnterHandler : IEventSystemHandler {
        void OnPointerEnter( PointerEventData eventData );
    }

    public interface IPointerExitHandler : IEventSystemHandler {
        void OnPointerExit( PointerEventData eventData );
    }

    public interface ISelectHandler : IEventSystemHandler {
        void OnSelect( BaseEventData eventData );
    }

    /// <summary>Marks the camera whose view the pointer rays are cast from; turning it off stops them.</summary>
    public class PhysicsRaycaster : MonoBehaviour { }
}
