/*
 * Animates a targeting reticle whose state callers set through targetFound, lockingOn, locked,
 * noTarget, inRange and noTargetDash. Those methods mostly set targets for scale, color, spin and
 * trail time. Update eases the current values toward the targets each frame, turns the reticle
 * toward the current target or along the camera's forward, and writes the color to one material
 * shared by all trails. Color.clear and a zero scale act as markers that stop Update from easing
 * color and scale.
 */
using UnityEngine;
using Chronos;

namespace Elralia.FX
{
	public class ReticleFX : MonoBehaviour
	{

		public Transform container;
		public TrailRenderer[] trails;

		public Color normalColor;
		public Color snapColor;
		public Color lockedColor;
		public Color noDashColor;
		private Color currentColor;
		private Color targetColor;

		private Material trailMat;

		[HideInInspector]
		public float rotateSpeed = -5f;
		[HideInInspector]
		public float targetWidth;
		private float currentWidth;
		private float currentRotateSpeed;
		public Vector3 targetScale = Vector3.one;
		private Vector3 currentScale = Vector3.one;

		[HideInInspector]
		public Transform currentTransform;

		[SerializeField]
		Timeline timeline;

		void Awake()
		{
			// One copy of the first trail's material is given to every trail, so the single color
			// write in Update recolors them all.
			if (trails[0] != null)
			{
				trailMat = new Material(trails[0].GetComponent<Renderer>().material);
			}

			foreach (TrailRenderer tr in trails)
			{
				tr.material = trailMat;
			}
		}
		void Start()
		{
			noTarget();
		}

		void Update()
		{
			// Spin eases with t = deltaTime * 10, but the scale and width steps below are fixed
			// amounts per frame.
			currentRotateSpeed = Mathf.SmoothStep(currentRotateSpeed, rotateSpeed, timeline.deltaTime * 10f);
			currentScale = Vector3.MoveTowards(currentScale, targetScale, 0.5f);
			// currentWidth feeds TrailRenderer.time, the trail's lifetime in seconds. With a step
			// of 5 per frame it effectively jumps straight to the target.
			currentWidth = Mathf.MoveTowards(currentWidth, targetWidth, 5);

            //rotation
            if (currentTransform != null)
			{
                // Aims at the target as seen from the camera's grandparent, turning at most 5
                // degrees per frame; with no target it turns toward the camera's forward at 0.5
                // degrees per frame.
                transform.rotation = Quaternion.RotateTowards(transform.rotation,
                                                              Quaternion.LookRotation(currentTransform.position - Camera.main.transform.parent.parent.position),
                                                              5);
			}
			else
			{
				transform.rotation = Quaternion.RotateTowards(transform.rotation, 
					Quaternion.LookRotation(Camera.main.transform.forward), 0.5f);
			}

			//rotating in place
			if (rotateSpeed != 0)
				container.Rotate(container.transform.forward, currentRotateSpeed);

			//scaling
			if (targetScale != Vector3.zero)
				container.transform.localScale = currentScale;

			//colors
			if (targetColor != Color.clear)
				currentColor = Color.Lerp(currentColor, targetColor, timeline.deltaTime);

			// When lockingOn sets targetColor to Color.clear, easing stops, so a color that
			// locked() assigns directly stays in place.
			trailMat.color = currentColor;

			foreach (TrailRenderer tr in trails)
			{
				tr.time = currentWidth;
			}
		}


		public void targetFound(Transform t)
		{
			targetScale = new Vector3(5f, 5f, 5f);
			currentTransform = t;
			targetColor = snapColor;
			rotateSpeed = -5;
			targetWidth = 0.08f;
		}

		public void lockingOn(float alpha)
		{
			// A zero targetScale stops Update from writing the scale, so this method drives the
			// scale itself from alpha.
			targetScale = Vector3.zero;
			targetColor = Color.clear;
			rotateSpeed = 0f;
			// Alpha runs from 0 to 1; for example, alpha 0.5 from an eased scale of 5 gives 2.55.
			container.transform.localScale = Vector3.Lerp(currentScale, new Vector3(0.1f, 0.1f, 0.1f), alpha);
			container.Rotate(container.transform.forward, Mathf.Lerp(currentRotateSpeed, 0, alpha));
			targetWidth = 0.2f;

			
		}

		public void locked()
		{
			currentColor = lockedColor;
		}

		public void noTarget()
		{
			targetScale = new Vector3(0.2f, 0.2f, 0.2f);
			currentTransform = null;
			rotateSpeed = 0f;
			targetColor = normalColor;
			targetWidth = 0.05f;
			// Turns the container at most 1 degree per call toward no rotation, so it levels fully
			// only over repeated calls.
			container.transform.rotation = Quaternion.RotateTowards(container.transform.rotation, Quaternion.Euler(0, 0, 0), 1);
			
		}

		public void inRange()
		{
			// Pulses between 1 and 2 from the frame count, so it keeps pulsing only if called
			// every frame; sin = 0 gives 1.5.
			targetScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), new Vector3(2f, 2f, 2f), (Mathf.Sin(Time.frameCount * 0.1f) + 1) * 0.5f);
			rotateSpeed = -5;
		}

		public void noTargetDash()
		{
			targetWidth = 0.05f;
			rotateSpeed = 0f;
			targetScale = new Vector3(6f, 6f, 6f);
			container.transform.rotation = Quaternion.RotateTowards(container.transform.rotation, Quaternion.Euler(0, 0, 0), 1);
		}
	}
}
