using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Chronos;

namespace PelveTor.WW
{
	/// <summary>
	/// A spawn point that joins the SpawnManager's pool on activeWave, leaves it on inactiveWave,
	/// and spawns groups of one to three melee enemies.
	/// </summary>
	public class Spawner : MonoBehaviour 
	{
		public enum SpawnType {Melee, Shooter, Mixed};  //currently not used
		public int activeWave = 1;                      //when to turn on initially
		/// <summary>
		/// A value of -1 never matches a wave number, so the spawner stays active once it is added.
		/// </summary>
		public int inactiveWave = -1;                   //when to turn off
		int spawnWaveCounter;
		float minPlayerDistance = 5;                    //no spawning while the player camera is closer than this
		float spawnIntervalRecheck = 2;                 //how long to wait for spawn respawn after player's been near
		float randVariance = 0.5f;                      //helps vary spawner to spawner
		public SpawnType spawnerType;                  //not used yet
		Timeline timeline;
		SpawnManager spawnManagerRef;
		SpawnConfigMelee spawnConfigMelee;              //used for logic in spawning
		List<Transform> spawnPositions = new List<Transform>();
		Transform player;                               //player position
		float variance;                                 //converts randvariance into useful value
        WWManager wwManagerRef;

		IEnumerator spawnerCoroutine;

		void OnEnable ()
		{
			SpawnManager.spawnEnemy += checkShouldSpawn;
			SpawnManager.newWave += checkNextWave;

		}

		void OnDisable ()
		{
			SpawnManager.spawnEnemy -= checkShouldSpawn;
			SpawnManager.newWave -= checkNextWave;
		}                                                 

		#region Init
		void Start () 
		{
            timeline = GetComponent<Timeline>();
            GetComponent<MeshRenderer>().enabled = false;
			GetComponent<LineRenderer>().enabled = false;
			// Editor-only visuals are hidden at runtime; a child named "VisualAids" must exist.
			transform.Find ("VisualAids").gameObject.SetActive (false);

			player = GameObject.FindGameObjectWithTag("Player").transform;
            wwManagerRef = WWManager.Instance;
            

            spawnManagerRef = SpawnManager.Instance;
			spawnIntervalRecheck = spawnManagerRef.spawnIntervalRecheck;
			minPlayerDistance = spawnManagerRef.spawnerPlayerDistance;
			randVariance = spawnManagerRef.spawnIntervalVariation;

			// Registers for wave 1 directly, because newWave is only raised from wave 2 onward.
			checkNextWave (1);

			//fill spawnpoints from gameobject children
			for (int i = 0; i < 6; i++) 
			{
				spawnPositions.Add (transform.GetChild (i));
			}

		}

		void checkNextWave (int w)
		{
			if (activeWave == w) 
			{
				spawnManagerRef.addSpawn (transform);
			}
			else if (inactiveWave == w) 
			{
				spawnManagerRef.removeSpawn (transform);
			}
			// Every new wave cancels this spawner's pending rounds and rechecks, and resets its
			// round count.
			StopAllCoroutines ();
			spawnWaveCounter = 0;
		}
		#endregion

		#region Logic
		void checkShouldSpawn (Transform t)
		{
			//if the spawn event is triggered from a specific transform
			if (t == transform) 
			{
				//begin checking spawn stuff
				spawnerCoroutine = waitForCheckShouldSpawn();
				StartCoroutine(spawnerCoroutine);
			}

		}

		IEnumerator waitForCheckShouldSpawn()
		{
			// Keeps spawning rounds until it reaches the manager's current SpawnsPerWave, spacing
			// each by the interval plus a random variance, e.g. 8 ± 0.5 seconds.
			while (spawnWaveCounter < spawnManagerRef.SpawnsPerWave)
			{
				doSpawn(); 

				spawnWaveCounter++;
				variance = UnityEngine.Random.Range(-randVariance, randVariance);
				yield return timeline.WaitForSeconds(spawnManagerRef.SpawnInterval + variance);
			}

			spawnWaveCounter = 0;
		}


		void recheckSpawn()
		{
			//player too close, try again later.
			spawnerCoroutine = waitForRecheckSpawn();
			StartCoroutine(spawnerCoroutine);
		}	

		IEnumerator waitForRecheckSpawn()
		{
			yield return timeline.WaitForSeconds(spawnIntervalRecheck);
			// The retry calls doSpawn again, so the player staying nearby keeps it retrying every
			// recheck interval.
			doSpawn();
		}

		void doSpawn()
		{
			//gets the distance between player and spawner
			Vector3 camFlat = new Vector3(Camera.main.transform.position.x, player.position.y, Camera.main.transform.position.z);
			float dist = Vector3.Magnitude(camFlat - transform.position);

			//if player is around the spawner, don't spawn
			if (dist < minPlayerDistance)
			{
				//player too close, recheck for spawn
				recheckSpawn();
			}
			//got this far so go ahead and spawn.
			else
			{
				//use this for variable numbers of melee enemy spawning
				spawnConfigMelee = HelperClass.RandomEnumValue<SpawnConfigMelee>();

				//select how many enemies spawn per initial spawn point
				switch (spawnConfigMelee)
				{
				case SpawnConfigMelee.OneMelee:


                            // The whole group is skipped, with no retry, if it would exceed
                            // maxAllowedEnemies.
                            if (wwManagerRef.Enemies.Count + 1 <= spawnManagerRef.maxAllowedEnemies)
					{
						spawnManagerRef.enemyPool.Spawn (spawnPositions [0].position, Quaternion.identity);
					}
					break;
				case SpawnConfigMelee.TwoMelee:

                                if (wwManagerRef.Enemies.Count + 2 <= spawnManagerRef.maxAllowedEnemies)
					{
						spawnManagerRef.enemyPool.Spawn (spawnPositions [0].position, Quaternion.identity);
						StartCoroutine (spawnSpot2());
					}
					break;
				case SpawnConfigMelee.ThreeMelee:

                                if (wwManagerRef.Enemies.Count + 3 <= spawnManagerRef.maxAllowedEnemies)
					{
						spawnManagerRef.enemyPool.Spawn (spawnPositions [0].position, Quaternion.identity);
						StartCoroutine (spawnSpot2());
						StartCoroutine (spawnSpot3());
					}
					break;

				}
			}
		}

		IEnumerator spawnSpot2()
		{
			// The extra enemies appear after a random 0.25 to 1 second delay so a group does not
			// spawn all at once.
			yield return timeline.WaitForSeconds(UnityEngine.Random.Range(0.25f, 1));
			spawnManagerRef.enemyPool.Spawn (spawnPositions [1].position, Quaternion.identity);
		}

		IEnumerator spawnSpot3()
		{
			yield return timeline.WaitForSeconds(UnityEngine.Random.Range(0.25f, 1));
			spawnManagerRef.enemyPool.Spawn (spawnPositions [2].position, Quaternion.identity);
		}


		#endregion
	}
}
