/*
 * StartDelay schedules unityEvent to fire delay seconds later using MonoBehaviour.Invoke; each
 * call adds its own pending call, so calling twice fires the event twice.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Flash
{
    public class EventDelay : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent unityEvent;

        [SerializeField]
        private float delay = 1.0f;

        public void StartDelay()
        {
            this.Invoke("DelayedEvent", delay);
        }

        private void DelayedEvent()
        {
            unityEvent.Invoke();
        }
    }

}
