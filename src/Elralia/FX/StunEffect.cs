/*
 * Plays a one-shot stun. Enabling the object starts a coroutine that raises StunEffectEvent as
 * active with stunTimer. The coroutine then keeps the object on the main camera and scales it
 * toward expansionSize over stunTimer seconds of timeline time. Finally it raises the event as
 * inactive and destroys the object. A single event instance is built in Awake and changed for both
 * raises.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Chronos;
using Elralia.EventsSystem;

namespace Elralia.FX
{
	public class StunEffect : MonoBehaviour
	{
		private bool activated = false;

		[SerializeField]
		private Timeline timeline;

		public Vector3 expansionSize = new Vector3(5f, 5f, 5f);
		public float stunTimer = 2;

		StunEffectEvent stunEffectEvent;

		
		private void Awake()
		{ 
			stunEffectEvent = new StunEffectEvent(0f, false); 
		}

		
		void OnEnable()
		{
			ActivateStunEffect();
		}

		
		public void ActivateStunEffect()
		{
			// The activated flag stops a second coroutine from starting if this is called while
			// one is running.
			if (!activated)
			{
				activated = true;
				StartCoroutine(_ActivateStunEffect());
			}
		}
		
		IEnumerator _ActivateStunEffect()
		{
			float currentTime = 0.0f;

			Vector3 origScale = transform.localScale;

			StunEffectEventSend(stunTimer, true);

			while (currentTime <= stunTimer)
			{
				// currentTime / stunTimer reaches 1 at the end; with stunTimer 2 and currentTime
				// 1, the scale is halfway to expansionSize.
				transform.localScale = Vector3.Lerp(origScale, expansionSize, currentTime / stunTimer);
				transform.position = Camera.main.transform.position;
				currentTime += timeline.deltaTime;
				yield return null;
			}

			StunEffectEventSend(0f, false);
			activated = false;
			Destroy(gameObject);
		}

		
		IEnumerator DilateTime(float timer)
		{
			float downTime = stunTimer / 3f;
			float _timer = stunTimer / 3f;
			while (downTime > 0.25f)
			{
				Time.timeScale = downTime / _timer;
				downTime -= timeline.deltaTime;
				yield return null;
			}
			while (downTime < _timer)
			{
				Time.timeScale = downTime / _timer;
				downTime += timeline.deltaTime;
				yield return null;
			}

			Time.timeScale = 1;
			yield return null;
		}

		
		private void StunEffectEventSend(float timeLength, bool active)
		{
			stunEffectEvent.stunTimeLength = timeLength;
			stunEffectEvent.stunActive = active;
			EventsJunction.instance.Raise<StunEffectEvent>(stunEffectEvent);
		}
	}
}
