/*
 * Moves a car back to a respawn point's position and rotation. This happens at once when the car
 * enters this object's trigger, or after it has stayed in contact with this collider for more than
 * half a second of timeline time. OnCollisionEnter records the car's controller, collider and
 * contact time, and OnCollisionStay compares the current contact against them. The timeline is
 * taken from the root object in Awake.
 */
using UnityEngine;

namespace Lormeren.Car
{
    [RequireComponent(typeof (BoxCollider))]
    public class CarRespawn : MonoBehaviour
    {
        [SerializeField]
        private CarRespawnPosition RespawnPosition;

        private readonly float waitTime = 0.5F;
        private float lastOkTime;
        private CarController carController;
        private Collider carCollider;
        private Chronos.Timeline timeline;

        private void OnCollisionEnter(Collision collision)
        {
            // A contact from any rigidbody without a CarController sets this to null, which makes
            // OnCollisionStay return early until a car touches again.
            carController = collision.rigidbody.gameObject.GetComponent<CarController>();
            if (carController != null)
            {
                carCollider = collision.collider;
                lastOkTime = timeline.time;
            }
        }

        private void OnCollisionStay(Collision collisionInfo)
        {
            if (carCollider == null)
            {
                return;
            }

            if (carController == null)
            {
                return;
            }

            if (RespawnPosition == null)
            {
                return;
            }

            // Only the collider recorded on entry counts, and only once timeline time passes the
            // entry time plus waitTime. Position and rotation are copied and velocity is left as
            // it is.
            if (collisionInfo.collider == carCollider && timeline.time > lastOkTime + waitTime)
            {
                carController.transform.position = RespawnPosition.transform.position;
                carController.transform.rotation = RespawnPosition.transform.rotation;
            }
        }

        private void Awake()
        {
            timeline = gameObject.transform.root.gameObject.GetComponent<Chronos.Timeline>();
        }

        private void OnTriggerEnter(Collider other)
        {
            carController = other.gameObject.GetComponent<CarController>();
            if (carController != null)
            {
                carController.transform.position = RespawnPosition.transform.position;
                carController.transform.rotation = RespawnPosition.transform.rotation;
            }
        }
    }
}
