/*
 * Runs one drone group. Init checks a GroupConfiguration, applies its starting FlockState and
 * spawns drones from the gameplay manager's drone pool over time in a coroutine. Spawned drones
 * are kept in activeDrones and report back through OnChildDestroyed; when none remain and no
 * spawning is running, the group tells DroneSwarmManager it finished and returns itself to its
 * pool. State changes and drone losses are published through two events. Init must run before
 * AddToFlock, since spawning reads the configuration and timeline that Init sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLor.Application.Pools;
using UnityEngine;

namespace Cyborg
{
    /// <summary>
    /// Init needs Target and SpawnPoint set, and Prefab either set or supplied by
    /// DroneSwarmManager.mainPrefab; spawning here uses SpawnPoint, InitialGroupCount, SpawnDelay
    /// and MovementConfig.
    /// </summary>
    [Serializable]
    public class GroupConfiguration
    {
        public string GroupID;
        public FlockState InitState;

        public Transform Target;

        public DroneMovement Prefab;
        public Transform SpawnPoint;
        public List<Transform> RandomSpawnPoints; 
        public int InitialGroupCount;
        public float SpawnDelay;

        public MovementConfiguration MovementConfig;
    }

    public class SwarmController : MonoBehaviour
    {
        public FlockState ActiveState
        {
            get { return activeFlockState; }
            set
            {
                // Listeners hear only real changes; assigning the current state raises nothing.
                if (activeFlockState != value)
                {
                    activeFlockState = value;
                    FlockStateChanged(activeFlockState);
                }
            }
        }

        public FlockState targetState = FlockState.Disabled;

        /// <summary>
        /// Both events start with empty handlers, so they can be raised without a null check.
        /// </summary>
        public event Action<FlockState> FlockStateChanged = state => {};
        public event Action<int> DroneDestroyed = droneCount => { };

        [SerializeField] private FlockState activeFlockState;

        [SerializeField] private GroupConfiguration activeConfiguration;

        [SerializeField]
        private HashSet<DroneMovement> activeDrones = new HashSet<DroneMovement>();

        public GroupConfiguration ActiveConfiguration
        {
            get { return activeConfiguration; }
        }

        public HashSet<DroneMovement> ActiveDrones
        {
            get { return activeDrones; }
        }

        [SerializeField]
        PoolMember poolMember;

        Chronos.Timeline timeline;
        CyborgGameplayManager cyborgGameplaymanagerRef;

        /// <summary>
        /// Each failed check logs the GroupID, returns the group to its pool and returns false. The
        /// Prefab fallback writes into inboundConfig itself, so the caller's object is changed.
        /// </summary>
        public bool Init(GroupConfiguration inboundConfig)
        {
            cyborgGameplaymanagerRef = CyborgGameplayManager.Instance;
            timeline = cyborgGameplaymanagerRef.timelineWatch.GetComponent<Chronos.Timeline>();
            // Get Global Overrided Prefab used in case none is assigned
            if (inboundConfig.Prefab == null)
            {
                if (DroneSwarmManager.Instance.mainPrefab != null)
                {
                    inboundConfig.Prefab = DroneSwarmManager.Instance.mainPrefab;
                }
                else
                {
                    Debug.LogError("Failed Init : Missing Prefab Object : " + inboundConfig.GroupID);
                    SelfDeSpawn();
                    return false;
                }
            }

            if (inboundConfig.Target == null)
            {
                Debug.LogError("Failed Init : Missing Target Object : " + inboundConfig.GroupID);
                SelfDeSpawn();
                return false;
            }

            if (inboundConfig.SpawnPoint == null)
            {
                Debug.LogError("Failed Init : Missing SpawnPoint Object : " + inboundConfig.GroupID);
                SelfDeSpawn();
                return false;
            }
            
            activeConfiguration = inboundConfig;
            // Raises FlockStateChanged only if InitState differs from the state already set.
            ActiveState = activeConfiguration.InitState;

            Spawn(activeConfiguration.InitialGroupCount);

            return true;
        }

        public void AddToFlock(int amount)
        {
            Spawn(amount);
        }

        public void OnChildDestroyed(DroneMovement child)
        {
            if (activeDrones.Contains(child))
            {
                activeDrones.Remove(child);
                // The count passed is the number of drones still alive.
                DroneDestroyed(activeDrones.Count);
            }

            // When the last drone is gone and none is left to spawn, the group reports to the
            // manager and returns to its pool.
            if (activeDrones.Count == 0 && activeProcess == null)
            {
                activeDrones.Clear();
                DroneSwarmManager.Instance.GroupFinished(this);
                SelfDeSpawn();
            }
        }
		
        /// <summary>
        /// Returns the group to its pool only while its object is active.
        /// </summary>
        void SelfDeSpawn()
        {
            if(gameObject.activeSelf)
				poolMember.Pool.DeSpawn(poolMember);
        }

        void Update()
        {
            // Keyboard Hack
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // Space sets ActiveState to targetState, raising FlockStateChanged if it differs.
                ActiveState = targetState;
            }
        }

        #region Internals

        Coroutine activeProcess;

        /// <summary>
        /// A new call cancels the running spawn, so drones still pending from the earlier call are
        /// dropped; e.g. Init spawning 10, then AddToFlock(3) after 4 have appeared, leaves 7 in
        /// total.
        /// </summary>
        void Spawn(int counter)
        {
            if (activeProcess != null)
            {
                StopCoroutine(activeProcess);
                activeProcess = null;
            }

            activeProcess = StartCoroutine(CreateChildren(counter));
        }

        IEnumerator CreateChildren(int count)
        {
            yield return new WaitForEndOfFrame();
            
            for (int i = 0; i < count; i++)
            {
                var workingChild =  CyborgGameplayManager.Instance.dronePool.Spawn(activeConfiguration.SpawnPoint.transform.position, activeConfiguration.SpawnPoint.transform.rotation).GetComponent<DroneMovement>();

                // A pooled object without DroneMovement is not tracked and causes no wait, but
                // still counts toward count.
                if (workingChild != null)
                {
                    workingChild.Init(this, activeConfiguration.MovementConfig);
                    activeDrones.Add(workingChild);

                    if (activeConfiguration.SpawnDelay > 0.0f)
                    {
                        // The delay follows the Chronos timeline's time scale.
                        yield return timeline.WaitForSeconds(activeConfiguration.SpawnDelay);
                    }
                    else
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
            }

            // Cleared before the check so that from now on OnChildDestroyed can finish the group
            // by itself.
            activeProcess = null;

            // Drones that were all gone before the spawning ended finish the group here.
            if (activeDrones.Count == 0)
            {
                DroneSwarmManager.Instance.GroupFinished(this);
                SelfDeSpawn();
            }
        }

        #endregion
    }
}
