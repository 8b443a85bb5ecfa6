/*
 * Creates copies of source at random points inside containerVolume, at most one per delay on the
 * Chronos timeline, while fewer than limit clones are alive and ShotController allows new enemies.
 * Update drops destroyed clones from spawnSet and starts TimedSelect whenever no wait is pending;
 * TimedSelect clears timerRunning when done, so the cycle repeats. Start must find the
 * ShotController and CyborgGameplayManager instances, since SpawnObject and the timeline depend on
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common.Time;

namespace Cyborg
{
    //Testing Version of the Aerial Enemy Spawn
    public class TimedSpawn : MonoBehaviour
    {
        public GameObject source;
        public float delay = 0f;
        public int limit;
        public GameObject containerVolume;
        private GameObject targetObject;
        [HideInInspector]
        public List<GameObject> spawnSet = new List<GameObject>();
        private bool timerRunning;
        private GameObject cloned;
        private Vector3 randomPositionWithin;
        private ShotController shotControllerRef;
        private Chronos.Timeline timeline;
        CyborgGameplayManager cyborgGameplaymanagerRef;
        void Start()
        {
            shotControllerRef = ShotController.Instance;
            cyborgGameplaymanagerRef = CyborgGameplayManager.Instance;
            timeline = cyborgGameplaymanagerRef.timelineWatch.GetComponent<Chronos.Timeline>();
        }
   


        void Update()
        {

			// Going backwards lets RemoveAt run without skipping entries; Unity's == reports
			// destroyed clones as null.
			for (int i = spawnSet.Count - 1; i > -1; i--) {
				if (spawnSet [i] == null) {
					spawnSet.RemoveAt (i);
				}
			}

            if (!timerRunning)
            {
                StartCoroutine(TimedSelect());
                timerRunning = true;
            }
        }

        void SpawnObject()
        {
            if (!shotControllerRef.cannotGenerateEnemies && !shotControllerRef.switchedOff)
            {
                if (source != null)
                {
                    if (containerVolume != null)
                    {
                        randomPositionWithin = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
                        // Scaling by 0.5 gives -0.5 to 0.5 per axis, a unit cube in the volume's
                        // local space; a volume at the origin scaled (4, 2, 4) gives x and z from
                        // -2 to 2 and y from -1 to 1.
                        randomPositionWithin = containerVolume.transform.TransformPoint(randomPositionWithin * 0.5f);
                    }
                    else
                    {
                        // Without a volume, clones appear at the world origin.
                        randomPositionWithin = new Vector3(0f, 0f, 0f);
                    }
                    cloned = (GameObject)Instantiate(source, randomPositionWithin, transform.rotation);
                    
                    spawnSet.Add(cloned);
                }
            }
        }

        /// <summary>
        /// A disable ends the pending wait, so the next Update after an enable starts a new one.
        /// </summary>
        void OnDisable()
        {
            StopAllCoroutines();
            timerRunning = false;
        }

        IEnumerator TimedSelect()
        {
            yield return timeline.WaitForSeconds(delay);
            // limit counts live clones; with limit 3 and three alive, nothing spawns until one is
            // destroyed.
            if (spawnSet.Count < limit)
            {
                SpawnObject();

            }
            // Cleared whether or not a clone was made, so Update starts the next wait.
            timerRunning = false;
        }

    }

}
