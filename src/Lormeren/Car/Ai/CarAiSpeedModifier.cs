/*
 * A trigger zone: when a rigidbody carrying CarAiSpeedModifierProperties enters, it applies that
 * car's configured torque and top-speed values for this zone's triggerPosition.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Lormeren.Car.Ai
{
    [RequireComponent(typeof(BoxCollider))]
    public class CarAiSpeedModifier : MonoBehaviour
    {
        [SerializeField] private TriggerPosition triggerPosition;

        private void OnTriggerEnter(Collider other)
        {
            // Colliders without a rigidbody are ignored. The properties are looked up on the
            // rigidbody's object, not the collider's.
            if (other.attachedRigidbody == null)
                return;

            var gameObjectComponent =
            other.attachedRigidbody.gameObject.GetComponent<CarAiSpeedModifierProperties>();

            if (gameObjectComponent != null)
            {
                gameObjectComponent.ApplySpeedModifier(triggerPosition, TargetType.FullTorqueOverAllWheels);
                gameObjectComponent.ApplySpeedModifier(triggerPosition, TargetType.TopSpeed);
            }
        }
    }
}
