/*
 * Shows a lock-on marker on its parent object. A bullseye effect plays while the parent's collider
 * is enabled, and the whole marker turns to face the main camera every frame.
 */
using UnityEngine;
using Elralia.Player;

namespace Elralia.FX{
	public class TargetIndicator : MonoBehaviour {
		// Reference to player
		PlayerControl playerControl;

		// Particle Effect
		public ParticleSystem particlesys;
		public ParticleSystem bullsEye;
		bool visible;

		// Reference to parent collider
		Collider parentCollider;
		void Awake(){
			// An object named "AM_Character" must exist, or Find returns null and GetComponent
			// throws. The parent transform must exist too.
			playerControl = GameObject.Find("AM_Character").GetComponent<PlayerControl>();
			parentCollider = transform.parent.GetComponent<Collider>();
		}

		void Start () {
		}
		void Update () {
			if(playerControl!=null && parentCollider!=null && bullsEye!=null){
				// Visible to player
				visible = Vector3.Distance(transform.position, playerControl.transform.position) < playerControl.targetLockOnDistance
						&& playerControl.charging 
						&& parentCollider.enabled;

				// Enable/Disable BullsEye
				if(parentCollider.enabled){
					if(!bullsEye.isPlaying)
						bullsEye.Play();
				} else {
					if(bullsEye.isPlaying)
						bullsEye.Stop();
				}
			}

			if(visible){
				if(!particlesys.isPlaying){
				}
			} else {
				if(particlesys.isPlaying){
				}
			}

			// The spin follows the frame count, not time. For example, frame 100 gives a 120
			// degree roll.
			particlesys.transform.localRotation = Quaternion.Euler(0,0,Time.frameCount * 1.2f);
			transform.LookAt(Camera.main.transform); 
		}
	}
}
