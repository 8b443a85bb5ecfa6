/*
 * Turns presses of Mouse0 into tap, double-tap, hold and hold-release events. A press starts
 * timer, which counts Chronos timeline time while the button stays down and raises HoldAction
 * after holdTime. A release either ends that hold or counts toward a tap and starts releaseTimer,
 * which raises TapAction if no second release comes within singleTapTime, or DoubleTapAction if
 * one does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Chronos;


namespace PelveTor.WW
{
	/// <summary>
	/// Taps and holds.
	/// </summary>
	public class PlayerInputs : Common.Singleton<PlayerInputs> 
	{
		Timeline timeline;

		[Tooltip("After this length of time, if another tap hasn't been registered, a single tap event will fire. If another tap HAS been registered, a double click will fire.")]
		public float singleTapTime = 0.2f;
		[Tooltip("This is the length of time a tap needs to be held before it's registered as a hold.")]
		public float holdTime = 0.25f;

		int releaseCount;
		float tapTime;
		float releaseTime;
		bool tap = false;
		bool isHolding;

		public delegate void PlayerActions();
		public static event PlayerActions TapAction;
		public static event PlayerActions HoldAction;
		public static event PlayerActions HoldReleaseAction;
		public static event PlayerActions DoubleTapAction;

		void OnEnable ()
		{
			timeline = GetComponentInParent<Timeline>();
			TapAction += emptySubscribe;
			DoubleTapAction += emptySubscribe;
		}

		void OnDisable ()
		{
			TapAction -= emptySubscribe;
			DoubleTapAction -= emptySubscribe;
		}

		void emptySubscribe ()
		{
			//So that taps can never have no subscribers
		}

		// The headset's button is Mouse0.
		void Update ()
		{
			if (Input.GetKeyDown(KeyCode.Mouse0))
			{
				checkTapStart();
			}
			if (Input.GetKeyUp(KeyCode.Mouse0))
			{
				checkTapStop();
			}
		}

		void checkTapStart ()
		{
			tap = true;
			tapTime = 0;
			StartCoroutine(timer());
		}

		void checkTapStop ()
		{
			tap = false;
			if (isHolding)
			{
				isHolding = false;
				releaseCount = 0;
				releaseTime = 0;
				HoldReleaseAction();
			}
			else 
			{
				// A third release after a double tap starts a fresh count at one, with its own
				// timer from zero.
				if (releaseCount == 2)
				{	//if we've hit two, skip back to one
					releaseCount = 0;
					releaseTime = 0;
					releaseCount++;
				}
				else
				{	//otherwise, count up
					releaseCount++;
				}

				//start tracking the time between release one and two to determine if it's a single tap or double tap
				StartCoroutine(releaseTimer());
			}

		}

		void resetVars()
		{
			releaseCount = 0;
			releaseTime = 0;
		}


		IEnumerator releaseTimer()
		{
			while (releaseCount < 2)
			{
				if (releaseTime > singleTapTime)
				{
					StopCoroutine(releaseTimer());
					TapAction();
					resetVars();
					break;
				}
				releaseTime += timeline.deltaTime;
				yield return releaseTime;
			}

			if (releaseCount == 2 && releaseTime <= singleTapTime)
			{
				// Two releaseTimer coroutines can be live here: the one just started runs to this
				// point at once and fires the double tap, and this large value makes the older one
				// fail the check when it resumes, so the event fires once. Example with
				// singleTapTime 0.2: releases 0.15 s apart give a releaseTime near 0.15, which is
				// a double tap.
				releaseTime = 100f;
				DoubleTapAction();
			}

			StopCoroutine(releaseTimer());

		}



		IEnumerator timer ()
		{
			while (tap)
			{
				if (tapTime >= holdTime)
				{
					// Clearing tap ends the loop, and isHolding makes the coming release raise
					// HoldReleaseAction instead of counting toward a tap.
					tap = false;
					HoldAction();
					isHolding = true;
					StopCoroutine(releaseTimer());
					StopCoroutine(timer());
					break;
				}
				tapTime += timeline.deltaTime;
				yield return tapTime;
			}

			StopCoroutine(timer());

		}
	}
}
