/*
 * On its first Update, copies newInt into the ShotController's spawnIfLessThan threshold, then
 * deactivates itself; enabling it again repeats the write.
 */
using UnityEngine;

namespace Cyborg
{
    public class SetRangeDroneLimit : MonoBehaviour
    {
        public int newInt;
        public GameObject shotController;

        // Update is called once per frame
        void Update()
        {
            shotController.GetComponent<ShotController>().spawnIfLessThan = newInt;
            gameObject.SetActive(false);
        }
    }
}
