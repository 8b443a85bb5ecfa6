/*
 * Holds a per-car downforce value and duration set in the inspector. When a modifier zone triggers
 * it, it passes them to the car's CarController, which sets the downforce and restores its
 * baseline after that many seconds of timeline time. The controller reference is fetched in Awake,
 * so the zone must not trigger before that.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Lormeren.Car.DownForce
{
    [RequireComponent(typeof(CarController))]
    public class CarDownForceModifierProperties : MonoBehaviour
    {
        private CarController carController;

        [SerializeField, UsedImplicitly]
        private TargetValueData targetValueData = new TargetValueData();

        /// <summary>
        ///     Apply the down force modifier to the car for the configured number of seconds.
        /// </summary>
        internal void ApplyDownForceModifier()
        {
            carController.ApplyDownForceModifierProperty(targetValueData.DownForce, targetValueData.Seconds);
        }

        private void Awake()
        {
            carController = GetComponent<CarController>();
        }

        [Serializable]
        private class TargetValueData
        {
            [SerializeField]
            private int downForce;

            [SerializeField]
            private int seconds;

            public int DownForce
            {
                get { return downForce; }
                set { downForce = value; }
            }

            public int Seconds
            {
                get { return seconds; }
                set { seconds = value; }
            }
        }
    }
}
