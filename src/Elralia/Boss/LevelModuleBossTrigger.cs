/*
 * Keeps its child objects hidden until an object on the boss layer enters its trigger, then shows
 * them and hides them again later. The hide comes after disableTimer seconds on the Chronos
 * timeline when no particle system is assigned, or otherwise once particleDisableTime is no longer
 * alive. If triggerSlowDown is set, Update starts a custom slow-down on the player when the main
 * camera comes within slowDownRange of slowDownRangeCenter, and the particle-based hide waits for
 * that. Gizmos draw the range and the children.
 */
using System.Collections;
using UnityEngine;
using Elralia.Player;
using Chronos;

namespace Elralia.Boss
{
	public class LevelModuleBossTrigger : MonoBehaviour
	{
		[SerializeField]
		private Timeline timeline = null;
		public Animation bossAnim;
		private bool gameRunning;
		public bool useDisableTimer;
		public float disableTimer = 2.5f;
		public ParticleSystem particleDisableTime;
		bool active;
		public Collider thisTriggerCollider;
		Transform[] childTransforms;
		PlayerControl playerControl;
		public float slowDownScale = 1.0f;
		public float slowDownDuration = 1.0f;
		public bool triggerSlowDown;
		public float slowDownRange;
		public GameObject slowDownRangeCenter;

		void Awake()
		{
			gameRunning = true;
			thisTriggerCollider = GetComponent<Collider>();
			// Cached including inactive objects, so ToggleChildTransforms can reach children that
			// OnEnable has already hidden. The array also holds this object's own transform.
			childTransforms = GetComponentsInChildren<Transform>(true);
		}
		void OnEnable()
		{
			playerControl = GameObject.Find("AM_Character").GetComponent<PlayerControl>();

			if (slowDownRangeCenter == null)
			{
				slowDownRangeCenter = gameObject;
			}

			// Without the inactive flag, only active children are returned; inactive ones are
			// already hidden.
			foreach (Transform child in GetComponentsInChildren<Transform>())
			{
				if (child.gameObject != gameObject)
				{
					child.gameObject.SetActive(false);
				}
			}

		}

		void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.layer == LayerMask.NameToLayer(ElraliaGameManager.BossLayerName))
			{
				BossTriggerActivate();
			}
		}

		void Update()
		{
			if (triggerSlowDown && playerControl != null)
			{
				// Fires once, because triggerSlowDown is cleared here. It also arms the
				// particle-based hide.
				if (Vector3.Distance(slowDownRangeCenter.transform.position, Camera.main.transform.position) < slowDownRange)
				{
					playerControl.slowDown.startCustomSlowDown(slowDownScale, slowDownDuration, false);
					triggerSlowDown = false;
					active = true;
				}
			}

			if (particleDisableTime != null && active)
			{
				if (!particleDisableTime.IsAlive())
				{
					if (triggerSlowDown)
					{
						playerControl.slowDown.interruptSlowDown();
					}
					foreach (Transform child in GetComponentsInChildren<Transform>())
					{
						if (child.gameObject != gameObject)
						{
							child.gameObject.SetActive(false);
						}
					}
					// Clearing active makes the hide run only once per activation.
					active = false;
				}
			}
		}

		void BossTriggerActivate()
		{
			// The coroutine timer is used only when no particle system is assigned.
			if (useDisableTimer && particleDisableTime == null)
			{
				StartCoroutine(Timer());
			}
			// With no slow-down to wait for, the particle timer starts timing the hide at once.
			if (!triggerSlowDown)
			{
				active = true;
			}
			ToggleChildTransforms(true);
		}

		void ToggleChildTransforms(bool toggleOn)
		{
			for (int i = 0; i < childTransforms.Length; i++)
			{
				childTransforms[i].gameObject.SetActive(toggleOn);
			}
		}

		void OnDrawGizmos()
		{
			// gameRunning is false until Awake runs, so these gizmos draw only while the scene is
			// not playing.
			if (gameRunning == false)
			{
				Gizmos.color = new Color(1f, 0f, 0f, 0.2f);
				if (slowDownRangeCenter != null)
				{
					Gizmos.DrawWireSphere(slowDownRangeCenter.transform.position, slowDownRange);
				}
				else
				{
					Gizmos.DrawWireSphere(transform.position, slowDownRange);
				}

				foreach (Transform child in GetComponentsInChildren<Transform>(true))
				{
					if (child.gameObject != gameObject)
					{
						Gizmos.color = new Color(1f, 1f, 0f, 0.2f);
						Gizmos.DrawLine(transform.position, child.transform.position);
						Gizmos.DrawWireCube(child.transform.position, Vector3.one * 0.2f);
					}
				}
			}
		}

		void OnDrawGizmosSelected()
		{
			// The colour changes only outside play, but the lines below are drawn in both cases.
			if (gameRunning == false)
			{
				Gizmos.color = new Color(1f, 0f, 0f, 1f);
			}

			foreach (Transform child in GetComponentsInChildren<Transform>(true))
			{
				if (child.gameObject != gameObject)
				{
					Gizmos.DrawLine(transform.position, child.transform.position);
					Gizmos.DrawWireSphere(child.transform.position, 0.1f);
				}
			}
		}

		IEnumerator Timer()
		{
			// The wait follows this timeline's time, so slowing the timeline delays the hide.
			yield return timeline.WaitForSeconds(disableTimer);

			foreach (Transform child in GetComponentsInChildren<Transform>())
			{
				if (child.gameObject != gameObject)
				{
					child.gameObject.SetActive(false);
				}
			}

			yield return null;
		}
	}
}
