/*
 * On its first Update after being enabled, calls PrepareForAttack on every listed cannon's
 * CyborgEnemyCannon, then deactivates itself, so each activation fires once.
 */
using UnityEngine;

namespace Cyborg
{
    public class CannonManualFire : MonoBehaviour
    {

        public GameObject[] cannon;


        // Update is called once per frame
        void Update()
        {
            foreach (GameObject cannonObj in cannon)
            {

                cannonObj.GetComponent<CyborgEnemyCannon>().PrepareForAttack();
            }
            gameObject.SetActive(false);
        }
    }


}
