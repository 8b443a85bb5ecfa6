using UnityEngine;

namespace Cyborg
{
	/// <summary>
	/// Toggle state for shooting of attacked drones
	/// </summary>
	public class DroneShootingToggle : MonoBehaviour
	{
		/// <summary>
		/// The potential new state of shooting from drones
		/// </summary>
		public bool newState = false;

		/// <summary>
		/// Shooting controller instance
		/// </summary>
		public GameObject shotController = null;

		/// <summary>
		/// Used to assign out new state of shooting - once
		/// </summary>
		private void Update()
		{
			// Applies the flag on the first frame and then disables itself. Re-enabling the object
			// applies it again.
			this.shotController.GetComponent<ShotController>().dronesCanShoot = newState;
			this.gameObject.SetActive(false);
		}
	}
}
