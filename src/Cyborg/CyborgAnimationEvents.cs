/*
 * ReenableFlying forwards to ReturnToFlock on droneParent's DroneMovement.
 */
using UnityEngine;

namespace Cyborg
{
    public class CyborgAnimationEvents : MonoBehaviour
    {
        public GameObject droneParent;


        void ReenableFlying()
        {
            droneParent.GetComponent<DroneMovement>().ReturnToFlock();
        }

    }
}
