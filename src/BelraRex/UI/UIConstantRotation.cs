/*
 * Spins the object by adding eulerRotationSpeed degrees to its local Euler angles each frame, so
 * the rate depends on frame rate.
 */
using UnityEngine;

namespace BelraRex.UI
{
    public class UIConstantRotation : MonoBehaviour
    {
        public Vector3 eulerRotationSpeed;

        private void LateUpdate()
        {
            transform.localRotation =
                Quaternion.Euler(transform.localRotation.eulerAngles + eulerRotationSpeed);
        }
    }
}
