/*
 * Turns a trigger into an obstacle hit. In Awake, each instance registers itself with the
 * FlashManager as one possible collision and listens to its InteractionEvents trigger-enter event.
 * When anything under a FlashController enters, it slows the player, counts the hit, raises the
 * hit event and can reset the player.
 */
using LannoLor.Application.Game;
using UnityEngine;

namespace Flash
{
    public class FlashEvent : MonoBehaviour
    {
        [SerializeField]
        private FlashManager flashManager;
        [SerializeField]
        private InteractionEvents eventComponent;
        [SerializeField]
        private bool reset = false;
        [SerializeField]
        private float speedDecreaseAmount = 20f;
        [SerializeField]
        private float resetZPosition = -100.0f;

        private void Awake()
        {
            if (eventComponent == null)
            {
                eventComponent = GetComponent<InteractionEvents>();
            }

            // Without a manager the listener is never added, so this obstacle neither counts
            // toward the total nor reacts.
            if (flashManager == null)
            {
                Debug.LogErrorFormat("{0} :: Missing FlashManager", name);
                return;
            }

            flashManager.TotalPossibleCollisions += 1;
            eventComponent.OnTriggerEnterEvent.AddListener(TriggerEnterEvent);
        }

        private void TriggerEnterEvent(Collider inboundCollider)
        {
            // Searches upward from the entering collider, so a hit on the player's child collider
            // object still finds the controller; anything else is ignored.
            FlashController flashController = inboundCollider.transform.GetComponentInParent<FlashController>();

            if (flashController == null)
            {
                return;
            }

            // The property setter subtracts, so this lowers speed by speedDecreaseAmount rather
            // than setting it, floored at zero.
            flashController.CurrentSpeed = speedDecreaseAmount;
            flashManager.CollisionOccurrences += 1;
            flashController.OnHitObject.Invoke();

            if (reset)
            {
                // Moves the player by resetZPosition along Z from where it is, with -100 by
                // default, putting it back 100 units.
                flashController.ResetFlash(resetZPosition);
            }
        }

        private void OnDestroy()
        {
            eventComponent.OnTriggerEnterEvent.RemoveListener(TriggerEnterEvent);
        }
    }
}
