/*
 * Caches the ShotController singleton in Start, then on the first Update points its spawner at
 * newSpawnerObject and deactivates itself, so the swap runs once per activation.
 */
using UnityEngine;

namespace Cyborg
{
    public class ChangeSpawnerObject : MonoBehaviour
    {
        public GameObject newSpawnerObject;
        ShotController shotControllerRef;



        void Start()
        {
            shotControllerRef = Common.Singleton<ShotController>.Instance;
        }

        // Update is called once per frame
        void Update()
        {
            shotControllerRef.spawner = newSpawnerObject;
            gameObject.SetActive(false);
        }
    }
}
