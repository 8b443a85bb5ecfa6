/*
 * A trigger volume that invokes animEvent when a collider on the boss layer enters it. When
 * disableAfterTrigger is set, it then deactivates its own GameObject, so the event fires only
 * once.
 */
using Elralia.Environment;
using UnityEngine;

namespace Elralia.Boss
{
    public class BossAnimationTrigger : MonoBehaviour
    {
        [SerializeField]
        private bool disableAfterTrigger = true;

        public UnityEngine.Events.UnityEvent animEvent;

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer.Equals(LayerMask.NameToLayer(ElraliaGameManager.BossLayerName)))
            {
                // Without an assigned event the volume stays active, even when disableAfterTrigger
                // is set.
                if (animEvent != null)
                {
                    animEvent.Invoke();

                    if (disableAfterTrigger)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
