using UnityEngine;

namespace Cyborg
{
    public class ShotManual : MonoBehaviour
    {
        //SetObjectActive, as this script is only meant to be turned on, do something, and then turn off
        public GameObject[] shooter;
        public bool useTelegraph;

        void OnEnable()
        {
            foreach (GameObject i in shooter)
            {
                if (useTelegraph)
                {
                    i.GetComponent<CyborgEnemy>().ForceAttack();

                }
                else
                {

                    i.GetComponent<CyborgEnemy>().DoRangeAttack();
                }
            }
            gameObject.SetActive(false);
        }



    }

}
