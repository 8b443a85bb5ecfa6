/*
 * Trigger volume that, when a collider with an attached rigidbody enters, tells that rigidbody's
 * CarDownForceModifierProperties, if it has one, to apply its configured downforce change.
 */
using UnityEngine;

namespace Lormeren.Car.DownForce
{
    [RequireComponent(typeof(BoxCollider))]
    public class CarDownForceModifier : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.attachedRigidbody == null)
            {
                return;
            }

            var carDownForceModifier = other.attachedRigidbody.gameObject.GetComponent<CarDownForceModifierProperties>();
            if (carDownForceModifier != null) carDownForceModifier.ApplyDownForceModifier();
        }
    }
}
