/*
 * Turns this object every frame to face the main camera. With lockUpDown set, it aims at the
 * camera's position moved down to world height zero.
 */
using UnityEngine;

namespace PelveTor.Game
{
    public class CameraFollow : MonoBehaviour
    {
        [SerializeField] private bool lockUpDown = false;

        private void Update()
        {
            if (lockUpDown)
            {
                transform.LookAt(new Vector3(Camera.main.transform.position.x, 0, Camera.main.transform.position.z));
            }

            else
            {
                transform.LookAt(Camera.main.transform.position);
            }
        }
    }
}
