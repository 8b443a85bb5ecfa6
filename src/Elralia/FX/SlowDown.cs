/*
 * Eases Time.timeScale down to a target, holds it there for a duration, then eases it back to 1.
 * startSlowDown and startCustomSlowDown arm the effect only when it is idle. Update steps a
 * private timeScale by slowDownMaxDelta / slowDownScale each frame and writes it to Time.timeScale
 * clamped to the range 0 to 1.
 */
using UnityEngine;
using Chronos;

namespace Elralia.FX
{
	public class SlowDown : MonoBehaviour
	{
		float timeScaleTarget = 1;
		float timeScale = 1;

		public float slowDownScale = 0.5f;
		public float slowDownMaxDelta = 0.005f;
		public float slowDownDuration = 2;

		float slowDownTimer = 0;

		[SerializeField]
		Timeline timeline;

		public GameObject boss;
		[HideInInspector]
		public bool active;

		bool endlessSlowDown = false;
		bool reset = false;
		// Use this for initialization
		void Start()
		{
			init();
		}

		void init()
		{
			timeScaleTarget = slowDownScale;
			slowDownTimer = slowDownDuration;
		}

		// Update is called once per frame 
		void Update()
		{
			if (active)
			{
				if (Time.timeScale > timeScaleTarget && slowDownTimer > 0)
				{
					// Example: a max delta of 0.005 with slowDownScale 0.5 moves the scale by 0.01
					// per frame, so going from 1 to 0.5 takes 50 frames.
					timeScale = Mathf.MoveTowards(timeScale, timeScaleTarget, slowDownMaxDelta * 1 / slowDownScale);
				}
				// The hold timer counts down only once Time.timeScale equals the target exactly.
				// Endless mode never counts it down, so only interruptSlowDown ends it.
				if (Time.timeScale == timeScaleTarget && !endlessSlowDown)//at the end of the slowDown.
				{
					slowDownTimer -= timeline.deltaTime * 1 / slowDownScale;
				}
				if (slowDownTimer <= 0)
				{
					timeScale = Mathf.MoveTowards(timeScale, 1, slowDownMaxDelta * 1 / slowDownScale);
				}
				// The effect ends only after the timer has expired and the scale is back at 1;
				// this also clears endless mode for the next start.
				if (slowDownTimer <= 0 && timeScale >= 1)
				{
					active = false;
					endlessSlowDown = false;
				}

				Time.timeScale = Mathf.Clamp01(timeScale);
			}
		}

		public void startSlowDown()
		{
			if (!active)
			{
				active = true;
				timeScaleTarget = slowDownScale;
				slowDownTimer = slowDownDuration;
			}
		}

		public void startCustomSlowDown(float scale, float duration, bool endless)
		{
			if(!active)
            {
                
                print("custom slowdown");
				active = true;
				timeScaleTarget = scale;
				slowDownTimer = duration;
				endlessSlowDown = endless;
            }
		}
		/// <summary>
		/// Zeroing the timer makes the following Updates ease back to 1, even in endless mode.
		/// </summary>
		public void interruptSlowDown()
		{
			slowDownTimer = 0;
		}


	}
}
