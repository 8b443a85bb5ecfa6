/*
 * Sets the steering-wheel Animator's Blend parameter every physics step. It takes the player's
 * HeadRotation, maps it through HelperClass.remapRangeClamped with fixed bounds, and multiplies it
 * by increment.
 */
using Common.Scripts;
using JetBrains.Annotations;
using UnityEngine;

namespace Lormeren.Animator
{
    [RequireComponent(typeof(UnityEngine.Animator))]
    public class SteeringWheelControl : MonoBehaviour
    {
        [SerializeField] [UsedImplicitly] private Car.CarUserControl carUserControl;

        [SerializeField] [UsedImplicitly] private float increment;

        private static readonly int BlendHash = UnityEngine.Animator.StringToHash("Blend");
        private UnityEngine.Animator animator;

        private void Awake()
        {
            animator = GetComponent<UnityEngine.Animator>();
            // Awake sets increment to 1, replacing any value serialized in the inspector.
            increment = 1.0f;
        }

        private void FixedUpdate()
        {
            animator.SetFloat(BlendHash,
                HelperClass.remapRangeClamped(0.5f, -0.5f, 1f, 0f, carUserControl.HeadRotation) * increment);
        }
    }
}
