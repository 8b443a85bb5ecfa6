/*
 * Drives an idle wiggle. Each frame it sets local rotation and local position on every axis to
 * sin((frameCount + offset) * speed) * mult.
 */
using UnityEngine;

namespace Elralia.FX
{
	public class HomingFishWiggle : MonoBehaviour
    {
		public Vector3 wiggleMult;
		public Vector3 wiggleSpeed;
		public Vector3 wiggleOffset;

		public Vector3 positionMult;
		public Vector3 positionSpeed;
		public Vector3 positionOffset;
		
		// Use this for initialization
		void Start()
		{
		}
		
		void Update()
		{
			// The input is the frame count, not elapsed time, so one cycle takes 2π/speed frames;
			// a speed of 0.1 gives about 63 frames.
			transform.localRotation = Quaternion.Euler(
				Mathf.Sin((Time.frameCount + wiggleOffset.x) * wiggleSpeed.x) * wiggleMult.x,
				Mathf.Sin((Time.frameCount + wiggleOffset.y) * wiggleSpeed.y) * wiggleMult.y,
				Mathf.Sin((Time.frameCount + wiggleOffset.z) * wiggleSpeed.z) * wiggleMult.z);

			// Local position is overwritten every frame, so any other offset on this transform is
			// replaced.
			transform.localPosition = new Vector3(
				Mathf.Sin((Time.frameCount + positionOffset.x) * positionSpeed.x) * positionMult.x,
				Mathf.Sin((Time.frameCount + positionOffset.y) * positionSpeed.y) * positionMult.y,
				Mathf.Sin((Time.frameCount + positionOffset.z) * positionSpeed.z) * positionMult.z);
		}
	}
}
