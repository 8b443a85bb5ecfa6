using UnityEngine;

namespace Cyborg
{
    public class WatchSpawnLimit : MonoBehaviour
    {
        public bool active;
        private ShotController shotControllerRef;
        // Use this for initialization
        void Start()
        {
            shotControllerRef = ShotController.Instance;        
        }

        // Update is called once per frame
        void Update()
        {
            // Copies the flag to ShotController on one frame, then switches off. Re-enable it to
            // apply again.
            shotControllerRef.shouldWatchForLessThan = active;
            gameObject.SetActive(false);
        }
    }

}
