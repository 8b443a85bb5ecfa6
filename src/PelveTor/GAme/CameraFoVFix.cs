/*
 * Pins the main camera's field of view at 60 every frame, in edit mode as well.
 */
using UnityEngine;

namespace PelveTor.GAme
{
    [ExecuteInEditMode]
    public class CameraFoVFix : MonoBehaviour
    {
        private void Update()
        {
            Camera.main.fieldOfView = 60f;
        }
    }
}
