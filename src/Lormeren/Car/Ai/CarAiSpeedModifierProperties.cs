/*
 * Holds a car's speed settings as a table indexed first by TriggerPosition, then by TargetType,
 * and passes the looked-up integer to the car's CarController. CarAiSpeedModifier calls
 * ApplySpeedModifier once per target type when the car enters a zone. The controller is cached in
 * Awake, so calls must come after it. Both indexers reject the Total enum value with
 * ArgumentException and any other unnamed value with ArgumentOutOfRangeException.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Lormeren.Car.Ai
{
    [RequireComponent(typeof(CarController))]
    public class CarAiSpeedModifierProperties : MonoBehaviour
    {
        [SerializeField] private LocationData locationData = new LocationData();

        private CarController carController;

        internal void ApplySpeedModifier(TriggerPosition triggerPosition, TargetType targetType)
        {
            // Two lookups select the integer: position picks a TargetValueData, then target type
            // picks a field. For example, MiddleBehind with TopSpeed returns MiddleBehind's
            // TopSpeed value.
            carController.ApplySpeedModifierProperty(locationData[triggerPosition][targetType], targetType);
        }

        private void Awake()
        {
            carController = GetComponent<CarController>();
        }

        [Serializable]
        private class TargetValueData
        {
            /// <summary>
            /// Inspector-set integers, one for each usable TargetType, read only through the
            /// indexer below.
            /// </summary>
            [SerializeField] [UsedImplicitly] private int FullTorqueOverAllWheels;
            [SerializeField] [UsedImplicitly] private int TopSpeed;

            internal int this[TargetType targetType]
            {
                get
                {
                    switch (targetType)
                    {
                        case TargetType.FullTorqueOverAllWheels:
                            return FullTorqueOverAllWheels;
                        case TargetType.TopSpeed:
                            return TopSpeed;
                        // Total is listed separately so it fails with a clear message instead of
                        // the generic out-of-range error.
                        case TargetType.Total:
                            throw new ArgumentException("Total is not accepted", nameof(targetType));
                        default:
                            throw new ArgumentOutOfRangeException(nameof(targetType), targetType, null);
                    }
                }
            }
        }

        [Serializable]
        private class LocationData
        {
            /// <summary>
            /// One entry for each usable TriggerPosition, selected by the indexer below.
            /// </summary>
            [SerializeField] private TargetValueData NearInFront;
            [SerializeField] private TargetValueData MiddleInFront;

            [SerializeField] private TargetValueData FarInFront;
            [SerializeField] private TargetValueData NearBehind;

            [SerializeField] private TargetValueData MiddleBehind;

            [SerializeField] private TargetValueData FarBehind;

            internal TargetValueData this[TriggerPosition triggerPosition]
            {
                get
                {
                    switch (triggerPosition)
                    {
                        case TriggerPosition.NearInFront:
                            return NearInFront;
                        case TriggerPosition.MiddleInFront:
                            return MiddleInFront;
                        case TriggerPosition.FarInFront:
                            return FarInFront;
                        case TriggerPosition.NearBehind:
                            return NearBehind;
                        case TriggerPosition.MiddleBehind:
                            return MiddleBehind;
                        case TriggerPosition.FarBehind:
                            return FarBehind;
                        case TriggerPosition.Total:
                            throw new ArgumentException("Total is not accepted", nameof(triggerPosition));
                        default:
                            throw new ArgumentOutOfRangeException(nameof(triggerPosition), triggerPosition, null);
                    }
                }
            }
        }
    }
}
