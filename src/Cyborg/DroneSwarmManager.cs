using System;
using System.Collections.Generic;
using LannoLor.Application.Game;
using UnityEngine;

namespace Cyborg
{
	/// <summary>
	/// Swarm Manager controller for processed drone swarms
	/// </summary>
	public class DroneSwarmManager : Common.Singleton<DroneSwarmManager>
	{
		#region Fields

		/// <summary>
		/// Active drone instance - main movement
		/// </summary>
		public DroneMovement mainPrefab;

		/// <summary>
		/// List of Defined swarm configurations for drone
		/// </summary>
		[SerializeField]
		private List<GroupConfiguration> definedGroups = new List<GroupConfiguration>();

		/// <summary>
		/// Keeps track of all active swarm on state drones
		/// </summary>
		[SerializeField]
		private List<SwarmController> activeGroups = new List<SwarmController>();

		#endregion Fields

		#region Properties

		/// <summary>
		/// Gets Currently processing swarm configurations, that are actively 'swarming' or 'calling'
		/// </summary>
		public List<GroupConfiguration> DefinedGroups
		{
			get
			{
				return this.definedGroups;
			}
		}

		/// <summary>
		/// Gets the list of active drone swarms suspended and active in the current scene
		/// </summary>
		public List<SwarmController> ActiveGroups
		{
			get
			{
				return this.activeGroups;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Used to send a broadcast to all subscribed drones to self-destroy in respective pools
		/// </summary>
		public static event Action DestroyAllDrones = () => { };

		/// <summary>
		/// Used to toggle a swarm group on from defined selected settings
		/// </summary>
		/// <param name="groupID">The group id associated with the parent component</param>
		public void ActivateGroup(string groupID)
		{
			for (int a = 0; a < this.definedGroups.Count; a++)
			{
				if (this.definedGroups[a].GroupID == groupID)
				{
					GameObject go = CyborgGameplayManager.Instance.swarmControllerPool.Spawn(Vector3.zero, Quaternion.identity);
					SwarmController sc = go.GetComponent<SwarmController>();
					// Only successfully initialised controllers are tracked. A failed one stays
					// spawned from the pool but is not added.
					if (sc.Init(this.definedGroups[a]))
					{
						this.activeGroups.Add(sc);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Used to activate with index in parameter
		/// </summary>
		/// <param name="groupIndex">The group index to activate and turn on</param>
		public void ActivateGroup(int groupIndex)
		{
			// Negative indices are not rejected here.
			if (groupIndex > this.definedGroups.Count - 1)
			{
				return;
			}

			GameObject go = CyborgGameplayManager.Instance.swarmControllerPool.Spawn(Vector3.zero, Quaternion.identity);
			SwarmController sc = go.GetComponent<SwarmController>();

			// Overwrites the shared configuration's SpawnPoint, so the random choice stays for
			// later activations too.
			if (this.definedGroups[groupIndex].RandomSpawnPoints.Count - 1 >= 0)
			{
				this.definedGroups[groupIndex].SpawnPoint = this.definedGroups[groupIndex].RandomSpawnPoints[UnityEngine.Random.Range(0, this.definedGroups[groupIndex].RandomSpawnPoints.Count)];
			}

			if (sc.Init(this.definedGroups[groupIndex]))
			{
				this.activeGroups.Add(sc);
			}
		}

		/// <summary>
		/// Destroys all current active drones in the current scene
		/// </summary>
		public void DestroyAll()
		{
			// The event starts with an empty handler, so invoking is valid even with no drones
			// subscribed.
			DestroyAllDrones?.Invoke();
		}

		/// <summary>
		/// Used once all drones within a group are clear as defined to call back this custom swarm state group is finished
		/// </summary>
		/// <param name="controller">The targeted controller to respond to as 'finished'</param>
		public void GroupFinished(SwarmController controller)
		{
			if (this.activeGroups.Contains(controller))
			{
				this.activeGroups.Remove(controller);
			}
		}

		#endregion Methods
	}
}
