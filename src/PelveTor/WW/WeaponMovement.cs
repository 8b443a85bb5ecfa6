/*
 * Keeps this object at the main camera's position every frame. When WWManager's
 * wepsFollowCamRotation is set, it copies the full camera rotation. Otherwise it flattens the
 * camera's forward direction onto the horizontal plane, keeping yaw and dropping pitch and roll.
 */
using UnityEngine;

namespace PelveTor.WW {
    public class WeaponMovement : MonoBehaviour {
        WWManager wwManagerRef;
        Vector3 camFwd;

        // Start is called before the first frame update
        void Start() {
            wwManagerRef = Common.Singleton<WWManager>.Instance;
        }

        // Update is called once per frame
        void Update() {
            transform.position = Camera.main.transform.position;

            if (wwManagerRef.wepsFollowCamRotation)
            {
                transform.rotation = Camera.main.transform.rotation;
            }
            else {
                camFwd = Vector3.Scale(Camera.main.transform.forward, new Vector3(1, 0, 1));
                transform.rotation = Quaternion.LookRotation(camFwd, new Vector3(0, 1, 0));
            }
        }
    }
}
