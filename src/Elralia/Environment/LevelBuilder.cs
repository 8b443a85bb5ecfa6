/*
 * Builds an endless track by spawning pooled level modules ahead of the camera and returning them
 * to their pools behind it, snapping each new module's entry to the previous module's exit. Awake
 * chains the preset starting and current modules, Init (called from LevelController.Start) enables
 * the per-frame work and spawns the first module, and Update watches which module contains the
 * camera. Phase changes arriving as PhaseChangeEvent select which entry of levelModulesSets
 * supplies the next module, with phase N reading set N-1.
 */
using UnityEngine;
using System.Collections.Generic;
using Elralia.EventsSystem;
using LannoLor.Application.Pools;

namespace Elralia.Environment
{
	//takes level modules as well as phase changes
	public class LevelBuilder : MonoBehaviour
	{
		public int phase = 0;

		//coupling phase progress with level modules
		[System.Serializable]
		public struct levelModuleSet
		{
			/// <summary>
			/// Pools for connector modules, used for the first spawn after a phase change when this
			/// array is not empty.
			/// </summary>
			public Pool[] levelConnectors;
			public Pool[] levelModules;
			//prefabs of all the environemnt level modules that are new to this phase
		}

		public levelModuleSet[]		levelModulesSets;

		public int spawnDistance = 1;
		public int killDistance = 1;

		private bool phaseTransition = false;

		public LevelModule[] currentModules;
		public LevelModule[] startingModules;
		private LevelModule lastStartingModule = null;

		private bool inited = false;

		void OnEnable()
		{
			Elralia.EventsSystem.EventsJunction.instance.AddListener<PhaseChangeEvent>(HandlePhaseChange);
		}

		void OnDisable()
		{
			Elralia.EventsSystem.EventsJunction.instance.RemoveListener<PhaseChangeEvent>(HandlePhaseChange);
		}

		void HandlePhaseChange(PhaseChangeEvent ev)
		{
			changePhase(ev.currentPhase);
		}

		void Awake()
		{

			if (startingModules.Length > 0)
			{
				//interconnect starting modules into one chain as well ass connect to the first live module if there is one
				bool firstConnected = false;
				// Index of the last non-null starting module seen, so null gaps are skipped when
				// chaining.
				int connectionHandle = 0;
				for (int i = 0; i < startingModules.Length; i++)
				{
					if (startingModules[i] != null)
					{
						if (firstConnected && i > 0)
						{
							startingModules[i].previousModule = startingModules[connectionHandle];
							startingModules[i].connectToPreviousLevelModule();
						}
						firstConnected = true;
						connectionHandle = i;
					}
				}
				if (firstConnected)
				{
					// New spawns attach to this module until currentModules holds any.
					lastStartingModule = startingModules[connectionHandle];
				}

			}
			//handle preset levelModules: interconnect

			if (currentModules.Length > 0)
			{
				for (int i = 0; i < currentModules.Length; i++)
				{
					// A null entry breaks the chain, since both neighbours must be non-null to
					// link.
					if (i > 0 && currentModules[i-1] != null && currentModules[i] != null)
					{
						currentModules[i].previousModule = currentModules[i - 1];
						currentModules[i].connectToPreviousLevelModule();
					}
				}
			}
		}

		// Use this for initialization
		void Start()
		{

		}

		public void Init()
		{
			inited = true;
			Debug.Log(" Init phase: " + phase);
			spawnModule();
		}

		// Update is called once per frame
		void Update()
		{
			if (!inited)
				return;

			if (currentModules != null && currentModules.Length > 0)
			{
				int currentModuleIndex = 0;
				bool removeFirstModule = false;
				for (int i = 0; i < currentModules.Length; i++)
				{
					if (currentModules[i] != null)
					{
						// Bounds keep the size measured in LevelModule.Start but follow the
						// module's current position, since pooled modules are moved after
						// spawning.
						currentModules[i].moduleBounds.center = currentModules[i].transform.position;

						if (currentModules[i].moduleBounds.Contains(Camera.main.transform.position))
						{
							currentModuleIndex = Mathf.Max(currentModuleIndex, i);
						}
					}
				}

				// Example with killDistance 1, spawnDistance 1 and four modules: the camera in
				// index 2 kills the first module only; the camera in index 3 also spawns, since 3
				// >= 4 - 1.
				if (currentModuleIndex > killDistance)
				{
					killModule();
					removeFirstModule = true;
				}

				if (currentModuleIndex >= currentModules.Length - spawnDistance)
				{
					currentModules[currentModules.Length - 1].nextModule = spawnModule();
				}

				// The list is shortened only after the spawn check, so that check and the
				// nextModule link use the length before removal.
				if (removeFirstModule)
				{
					cleanUpModulesList();
					removeFirstModule = false;
				}
			}
		}

		public void cleanUpModulesList()
		{
			LevelModule[] temp = new LevelModule[currentModules.Length - 1];
			for (int i = 1; i < currentModules.Length; i++)
			{
				temp[i - 1] = currentModules[i];
			}
			currentModules = temp;
		}

		public LevelModule spawnModule()
		{
			if (levelModulesSets.Length > phase - 1)
			{
				GameObject newModule = null;


				Pool thisPool = null;
				//decide between connector and module
				if (phaseTransition && levelModulesSets[phase - 1].levelConnectors.Length > 0)
				{
					// The index is a float in [0, Length-1] rounded to the nearest integer; for
					// example, three pools give 0, 1 or 2.
					thisPool = levelModulesSets[phase - 1].levelConnectors[Mathf.RoundToInt(Mathf.Round(Random.Range(0f, levelModulesSets[phase - 1].levelConnectors.Length - 1f)))];
				}
				else
				{
					thisPool = levelModulesSets[phase - 1].levelModules[Mathf.RoundToInt(Mathf.Round(Random.Range(0f, levelModulesSets[phase - 1].levelModules.Length - 1f)))];
				}

				// The connector flag lasts for one spawn only, whichever pool was used.
				phaseTransition = false;

				newModule = thisPool.Spawn(Vector3.zero, Quaternion.identity);

				LevelModule LM = newModule.GetComponent<LevelModule>();
				LM.poolOwner = thisPool;

				LevelModule PM = null;

				Transform EntrySnap = LM.entrySnap;
				// The predecessor exit is the last current module if any, else the last starting
				// module, else this builder's own transform.
				Transform lasttransform = transform;
				if (lastStartingModule != null)
				{
					lasttransform = lastStartingModule.exitSnap;
					PM = lastStartingModule;
				}
				if (currentModules != null && currentModules.Length > 0)
				{
					lasttransform = currentModules[currentModules.Length - 1].exitSnap;
					PM = currentModules[currentModules.Length - 1];
				}

				// Rotation is set before the offset is measured, so entrySnap's world position
				// already reflects the new orientation.
				newModule.transform.rotation = Quaternion.LookRotation(lasttransform.transform.forward, lasttransform.transform.up);
				newModule.transform.position = lasttransform.transform.position - (EntrySnap.transform.position - newModule.transform.position);

				if (PM != null)
				{
					LM.previousModule = PM;
					LM.connectToPreviousLevelModule();
				}

				LevelModule[] tempList = new LevelModule[currentModules.Length + 1];
				currentModules.CopyTo(tempList, 0);
				tempList[tempList.Length - 1] = LM;
				currentModules = tempList;


				LM.ready = true;



				return LM;
			}
			// Null when no set exists for the current phase.
			return null;
		}

		public void killModule()
		{
			currentModules[0].clearConnections();

			currentModules[0].poolOwner.DeSpawn(currentModules[0].GetComponent<PoolMember>());
		}


		public void changePhase(int p)
		{
			phase = p;
			phaseTransition = true;
		}


	}
}
