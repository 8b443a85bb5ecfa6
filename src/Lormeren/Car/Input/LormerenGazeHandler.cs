/*
 * Fires two ray-based projectiles at a gazed object and spins a reticle animator while doing so.
 * Pointer entry only starts the spin and records the hit collider. A click starts firing plus a
 * timer; after firingDuration the timer stops firing and disables the recorded collider so the
 * gaze leaves it. A second timer re-enables that collider after firingCoolDown. isShooting lets
 * StartFiring raise firingStart only on the first call of a burst, and lets StopFiring raise
 * firingStop only while shooting. All timers count delta time from the root object's Chronos
 * timeline.
 */
using System.Collections;
using JetBrains.Annotations;
using LannoLor.Application.Game;
using LannoLor.Application.Input.ReticleSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Lormeren.Car.Input
{
	public class LormerenGazeHandler : MonoBehaviour, IPointerExitHandler, IPointerClickHandler, IPointerEnterHandler, ICustomAutoTrigger, ICustomDwellTime
	{
		private static readonly int SpinHash = UnityEngine.Animator.StringToHash("Spin");

		[SerializeField, UsedImplicitly]
		private RayBasedProjectile rayBasedProjectileLeft;

		[SerializeField, UsedImplicitly]
		private RayBasedProjectile rayBasedProjectileRight;

		[SerializeField, UsedImplicitly]
		private UnityEngine.Animator animator;

		[SerializeField, UsedImplicitly]
		private float delay;

		[SerializeField, UsedImplicitly]
		private float spinSpeed;

		[SerializeField, UsedImplicitly]
		private float customDwellTime;

		[SerializeField, UsedImplicitly]
		private float firingDuration;

		[SerializeField, UsedImplicitly]
		private float firingCoolDown;

		[SerializeField, UsedImplicitly]
		private UnityEvent firingStart;

		[SerializeField, UsedImplicitly]
		private UnityEvent firingStop;

		private Collider selectedGameObject;
		private Chronos.Timeline timeline;
		private bool isShooting;

		private readonly WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

		public float ResetDelay
		{
			get { return firingCoolDown; }
		}

		float ICustomDwellTime.CustomDwellTime
		{
			get { return customDwellTime; }
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			// animate reticle
			if (animator)
			{
				animator.SetFloat(SpinHash, spinSpeed);
			}

			// Stored so the burst can disable this collider later; it is null if the object has no
			// Collider, and SwitchColliderOff allows for that.
			selectedGameObject = eventData.pointerCurrentRaycast.gameObject.GetComponent<Collider>();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			selectedGameObject = eventData.pointerCurrentRaycast.gameObject.GetComponent<Collider>();

			StartFiring();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			StopFiring();
		}

		public void StartFiring()
		{
			// Each call starts another timer by name, so overlapping calls each run their own
			// disable and later re-enable.
			StartCoroutine("SwitchColliderOffEnumerator", firingDuration);

			if (rayBasedProjectileLeft)
			{
				rayBasedProjectileLeft.ContinuousFiring();
			}

			if (rayBasedProjectileRight)
			{
				rayBasedProjectileRight.ContinuousFiring();
			}

			if (!isShooting)
			{
				firingStart.Invoke();
				isShooting = true;
			}
		}

		private IEnumerator SwitchColliderOffEnumerator(float seconds)
		{
			var myInverter = true;
			float startTime = 0;
			while (myInverter)
			{
				startTime += timeline.deltaTime;

				// For example, a firingDuration of 2 ends on the first frame whose summed delta
				// time exceeds 2.
				if (startTime > seconds)
				{
					SwitchColliderOff();
					// SwitchColliderOff has already stopped firing, so this call finds isShooting
					// false and raises no event.
					StopFiring();
					myInverter = false;
				}

				yield return waitForEndOfFrame;
			}
		}

		private void SwitchColliderOff()
		{
			StopFiring();

			// Raised here whatever isShooting is, after StopFiring may already have raised it.
			firingStop.Invoke();

			if (selectedGameObject == null)
			{
				return;
			}

			// The target's collider is switched off so the gaze drops from it. The collider comes
			// back after firingCoolDown.
			selectedGameObject.enabled = false;
			StartCoroutine("SwitchColliderOnEnumerator", firingCoolDown);
		}

		private IEnumerator SwitchColliderOnEnumerator(float seconds)
		{
			var myInverter = true;
			float startTime = 0;
			// Firing is stopped again at the start of the cooldown, before any time is counted.
			StopFiring();
			while (myInverter)
			{
				startTime += timeline.deltaTime;

				if (startTime > seconds)
				{
					SwitchColliderOn();
					myInverter = false;
				}

				yield return waitForEndOfFrame;
			}
		}

		private void SwitchColliderOn()
		{
			if (selectedGameObject == null)
			{
				return;
			}

			selectedGameObject.enabled = true;
		}

		public void StopFiring()
		{
			if (rayBasedProjectileLeft)
			{
				rayBasedProjectileLeft.StopContinuousFiring();
			}

			if (rayBasedProjectileRight)
			{
				rayBasedProjectileRight.StopContinuousFiring();
			}

			// remove reticle animation
			if (animator)
			{
				animator.SetFloat(SpinHash, 0);
			}

			if (isShooting)
			{
				firingStop.Invoke();
				isShooting = false;
			}
		}

		[UsedImplicitly]
		private IEnumerator Spin(float start, float finish)
		{
			var myInverter = true;
			float startTime = 0;
			float t = 0;
			while (myInverter)
			{
				startTime += timeline.deltaTime;
				t += timeline.deltaTime/delay;
				Mathf.Clamp01(t);

				animator.SetFloat(SpinHash, Mathf.Lerp(start, finish, t));

				if (startTime > delay)
				{
					myInverter = false;
					animator.SetFloat(SpinHash, 0);
				}
				yield return waitForEndOfFrame;
			}
		}

		private void Awake()
		{
			// Every timer in this class reads this timeline, so Awake must run before firing
			// starts.
			timeline = gameObject.transform.root.gameObject.GetComponent<Chronos.Timeline>();
		}
	}
}
