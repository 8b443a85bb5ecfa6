/*
 * Each frame checks ShotController.allKilled; once it is true, hides hideObjects, shows
 * showObjects and deactivates itself, so the swap happens once per enable. allKilled is true
 * whenever the enemy list is empty, so this can fire before any enemy appears.
 */
using UnityEngine;
using Common.Time;

namespace Cyborg
{
    public class WatchForClear : MonoBehaviour
    {
        public GameObject[] hideObjects;
        public GameObject[] showObjects;
        private ShotController shotControllerRef;
        // Use this for initialization
        void Start()
        {
            shotControllerRef = ShotController.Instance;
        }

        // Update is called once per frame
        void Update()
        {
            if (shotControllerRef.allKilled)
            {
                foreach (GameObject i in hideObjects)
                {
                    i.SetActive(false);
                }
                foreach (GameObject i in showObjects)
                {
                    i.SetActive(true);
                }
                gameObject.SetActive(false);
            }
        }
    }

}
