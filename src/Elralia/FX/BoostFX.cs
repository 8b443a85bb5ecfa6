/*
 * Shows a boost trail whenever a BoostPlayerEvent arrives. Awake subscribes and then hides the
 * object, so the listener stays registered while the object is inactive. Each event reactivates
 * the object and restarts the routine. The routine grows local Z from 0 to fullZScale over a
 * quarter of the dash, holds for half, shrinks over the last quarter, and then deactivates the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Chronos;
using Elralia.EventsSystem;

namespace Elralia.FX
{
	public class BoostFX : MonoBehaviour
	{
		[SerializeField]
		Timeline timeline;

		float boostDuration;
		[SerializeField]
		float fullZScale = 7.5f;
		Coroutine boostRoutine = null;

		void Awake()
		{
			EventsJunction.instance.AddListener<BoostPlayerEvent>(HandleBoost);
			gameObject.SetActive(false);
		}

		void OnDestroy()
		{
			EventsJunction.instance.RemoveListener<BoostPlayerEvent>(HandleBoost);
		}

		void HandleBoost(BoostPlayerEvent ev)
		{
			gameObject.SetActive(true);
			boostDuration = ev.dashDuration;
			// A boost that arrives mid-animation stops the running routine, so two routines never
			// write the scale at once.
			if (boostRoutine != null)
            {
				StopCoroutine(boostRoutine);
            }
			boostRoutine = StartCoroutine(BoostRoutine());
		}

		IEnumerator BoostRoutine()
		{
			var t = 0f;
			var dur = boostDuration / 4f;
			var scale = transform.localScale;
			while (t < dur)
			{
				scale.z = Mathf.Lerp(0, fullZScale, t/dur);
				transform.localScale = scale;
				t += timeline.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			// For example, a 2-second dash grows for 0.5 s, holds for 1 s, then shrinks for 0.5 s.
			yield return new WaitForSeconds(boostDuration / 2f);


			t = 0f;
			scale = transform.localScale;
			while (t < dur)
			{
				scale.z = Mathf.Lerp(fullZScale, 0, t / dur);
				transform.localScale = scale;
				t += timeline.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			gameObject.SetActive(false);
		}
	}
}
