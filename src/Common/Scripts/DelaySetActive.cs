/*
 * Deactivates its own game object after a delay in seconds, using Unity's Invoke to schedule the
 * private Set call.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Common.Scripts
{
    [UsedImplicitly]
    public class DelaySetActive : MonoBehaviour
    {
        public void SetActive(float delay)
        {
            Invoke(nameof(Set), delay);
        }

        private void Set()
        {
            gameObject.SetActive(false);
        }
    }
}
