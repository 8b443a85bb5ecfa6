/*
 * Each LateUpdate turns this transform part way toward objectToOrientTowards' rotation, by
 * Time.deltaTime × orientationSlerpSpeed (0.1 at 60 fps and speed 6), so it lags and eases in; it
 * holds still without a target.
 */
using UnityEngine;

namespace Cyborg
{
    public class CyborgArmDelay : MonoBehaviour
    {
        public GameObject objectToOrientTowards;
        public float orientationSlerpSpeed;

        // Update is called once per frame
        void LateUpdate()
        {
            if (objectToOrientTowards != null)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation
                    , objectToOrientTowards.transform.rotation
                    , Time.deltaTime * orientationSlerpSpeed);
            }
        }
    }

}
