/*
 * Feeds head-based input to CarController while Driving is true. Each physics step, the main
 * camera's local rotation steers the car at full throttle with no handbrake. A coroutine started
 * in Awake polls Driving every frame and invokes drivingStart once, when Driving first becomes
 * true.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

namespace Lormeren.Car
{
    [RequireComponent(typeof (CarController))]
    public class CarUserControl : MonoBehaviour
    {
        private CarController carController; // Reference to the car controller.
        private Camera mainCamera;

        [SerializeField, UsedImplicitly]
        private int steeringSensitivity;

        [SerializeField, UsedImplicitly]
        private UnityEvent drivingStart;

        public bool Driving { get; set; }

        public int SteeringSensitivity
        {
            get { return steeringSensitivity; }
            set { steeringSensitivity = value; }
        }

        public float HeadRotation { get; set; }

        private void Awake()
        {
            carController = GetComponent<CarController>();
            mainCamera = Camera.main;
            StartCoroutine(CheckDrivingBool());
        }

        private void FixedUpdate()
        {
            if (!Driving)
            {
                return;
            }

            // Uses the y component of the rotation quaternion, not an angle, and scales it down;
            // for example, 0.2 with a sensitivity of 2 gives 0.1001.
            HeadRotation = mainCamera.transform.localRotation.y/steeringSensitivity + .0001f;

            carController.Move(HeadRotation, 1, 1, 0f);
        }

        private IEnumerator CheckDrivingBool()
        {
            while (!Driving)
            {
                yield return null;
            }

            DrivingStart();
        }

        private void DrivingStart()
        {
            StopCoroutine(CheckDrivingBool());
            drivingStart.Invoke();
        }
    }
}
