/*
 * When enabled, picks one entry of useID at random, asks DroneSwarmManager to activate that group,
 * then deactivates itself so a later enable picks again.
 */
using UnityEngine;

namespace Cyborg
{
    public class SpawnFlockingDrone : MonoBehaviour
    {
        public int[] useID;
        private int selectedID;
       // Use this for initialization
        void OnEnable()
        {
            selectedID = Random.Range(0, useID.Length);
            DroneSwarmManager.Instance.ActivateGroup(useID[selectedID]);
            gameObject.SetActive(false);
        }
    }

}
