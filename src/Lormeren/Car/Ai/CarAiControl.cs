using JetBrains.Annotations;
using UnityEngine;

namespace Lormeren.Car.Ai
{
    /// <summary>
    /// The rivals' driver: while Driving it drives its own CarController at full throttle,
    /// steering toward the target the scene gives it, the way CarUserControl drives the player's
    /// car from the head.
    /// </summary>
    [RequireComponent(typeof (CarController))]
    public class CarAiControl : MonoBehaviour
    {
        private CarController carController;

        [SerializeField, UsedImplicitly]
        private Transform target;

        /// <summary>
        /// Steering per degree of the target's bearing; e.g. 0.05 gives full lock at 20 degrees.
        /// </summary>
        [SerializeField, UsedImplicitly]
        private float steerSensitivity = 0.05f;

        public bool Driving { get; set; }

        private void Awake()
        {
            carController = GetComponent<CarController>();
        }

        private void FixedUpdate()
        {
            if (!Driving)
            {
                return;
            }

            // The bearing is measured in the car's own frame, positive to the right; Move clamps
            // the steering to -1 to 1.
            var local = transform.InverseTransformPoint(target.position);
            var bearing = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
            carController.Move(bearing * steerSensitivity, 1, 0, 0f);
        }
    }
}
