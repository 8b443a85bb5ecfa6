/*
 * After startPhase3, opens and closes a trap door lid on a random Invoke cycle. Opening tilts the
 * lid, enables its collider and activates the spawner; stopFiring, scheduled two seconds before
 * the next toggle, deactivates the spawner again. destroyTrapdoor removes the whole object.
 */
using UnityEngine;

namespace Elralia.Boss
{
	public class TrapDoorScript : MonoBehaviour
	{
		public GameObject lidHinge;
		bool hingeOpen;
		bool openHinge;
		public GameObject spawnerRef;
		public Collider colliderRef;
		float rand;

		void Start()
		{

		}

		public void destroyTrapdoor()
		{
			Destroy(gameObject);
		}

		public void startPhase3()
		{
			rand = Random.Range(-1, 6);
			Invoke("openCloseHinge", rand);
			colliderRef.enabled = false;
		}

		void openCloseHinge()
		{
			if (hingeOpen)
			{
				// Each branch schedules the next toggle with the delay drawn on the previous call,
				// then draws a new one. So the lid stays open for a delay drawn from 4..9 when it
				// closed, and stays closed for one drawn from 0..5 when it opened.
				Invoke("openCloseHinge", rand);
				rand = Random.Range(4, 10);
				lidHinge.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				colliderRef.enabled = false;
				hingeOpen = false;
			}
			else
			{
				if (!hingeOpen)
				{
					Invoke("openCloseHinge", rand);
					Invoke("stopFiring", rand - 2f);
					rand = Random.Range(0, 6);
					lidHinge.transform.rotation = Quaternion.Euler(0f, 0f, -50f);
					colliderRef.enabled = true;
					spawnerRef.SetActive(true);
					hingeOpen = true;
				}
			}
		}

		void stopFiring()
		{
			spawnerRef.SetActive(false);
		}

		void Update()
		{

		}
	}
}
