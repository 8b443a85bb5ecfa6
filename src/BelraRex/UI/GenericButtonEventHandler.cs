/*
 * Forwards the event system's pointer enter, click and exit callbacks to three UnityEvents, one
 * per callback, set up in the inspector. This lets a UI element trigger arbitrary actions without
 * its own script. The callbacks arrive only if the object can receive pointer raycasts.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace BelraRex.UI
{
    public class GenericButtonEventHandler : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler
    {
        /// <summary>
        /// Starts as an empty event, so Invoke does nothing when no listener is assigned.
        /// </summary>
        [SerializeField, UsedImplicitly]
        private UnityEvent onPointerEnterAction = new UnityEvent();

        [SerializeField, UsedImplicitly]
        private UnityEvent onClickAction = new UnityEvent();

        [SerializeField, UsedImplicitly]
        private UnityEvent onPointerExitAction = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            onClickAction.Invoke();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            onPointerEnterAction.Invoke();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            onPointerExitAction.Invoke();
        }
    }
}
