using System;
using System.Collections;
using System.Collections.Generic;
using Chronos;
using UnityEngine;

namespace Cyborg
{
	/// <summary>
	/// Used to generate animation based drones
	/// </summary>
	public class DroneOutroGenerator : MonoBehaviour
	{
		#region Fields

		/// <summary>
		/// Reference list of triggers from animation component
		/// </summary>
		public List<string> triggers = new List<string>();

		/// <summary>
		/// Source vector3 position if needed
		/// </summary>
		public GameObject source = null;

		/// <summary>
		/// The max amount of drones to generate
		/// </summary>
		public int totalCount;

		/// <summary>
		/// The max delay time variance
		/// </summary>
		public float delayMax;

		/// <summary>
		/// The current processed Time-Machine state
		/// </summary>
		private Timeline timeline = null;

		/// <summary>
		/// Used to just grab a random trigger from the list for next generation
		/// </summary>
		private string useRandomTrigger = string.Empty;

		/// <summary>
		/// Counts the total drones generated to check with max total generate count
		/// </summary>
		private int counter = 0;

		/// <summary>
		/// Flag to generate next drone
		/// </summary>
		private bool doNext = false;

		/// <summary>
		/// Main gameplay instance cached for references
		/// </summary>
		private CyborgGameplayManager cyborgGameplaymanagerRef;

		#endregion Fields

		/// <summary>
		/// Initialize and set provided references
		/// </summary>
		private void Awake()
		{
			this.cyborgGameplaymanagerRef = CyborgGameplayManager.Instance;
			this.timeline = cyborgGameplaymanagerRef.timelineWatch.GetComponent<Timeline>();
		}

		/// <summary>
		/// Used to initially call for drone generation upon being active
		/// </summary>
		private void OnEnable()
		{
			counter = 0;
			doNext = true;
		}

		/// <summary>
		/// Used to start next drone generation until the counter has been leveled out
		/// </summary>
		private void Update()
		{
			// Spawns totalCount drones. doNext blocks a second coroutine until CreateDrone sets it
			// again.
			if (doNext && counter < totalCount)
			{
				StartCoroutine(DelayedEnableDrone(UnityEngine.Random.Range(0.0f, delayMax)));
				doNext = false;
			}
		}

		#region Custom

		/// <summary>
		/// Used to delay second process of generation before actual trigger
		/// </summary>
		/// <param name="duration">The total time to delay callout</param>
		/// <returns>Processing order</returns>
		private IEnumerator DelayedEnableDrone(float duration)
		{
			yield return timeline.WaitForSeconds(duration);
			CreateDrone();
		}

		/// <summary>
		/// Used to apply random assignment of animation trigger - spawn from pool object
		/// </summary>
		private void CreateDrone()
		{
			// triggers must hold at least one entry, or indexing fails here.
			this.useRandomTrigger = triggers[UnityEngine.Random.Range(0, triggers.Count)];
			var go = CyborgGameplayManager.Instance.outroDronePool.Spawn(source.transform.position, Quaternion.identity);
			go.GetComponent<Animator>().SetTrigger(useRandomTrigger);

			this.counter++;
			this.doNext = true;
		}

		#endregion Custom
	}
}
