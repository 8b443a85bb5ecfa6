/*
 * Every frame turns the object so its forward axis points at the main camera.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
    private void Update()
    {
        var look = Camera.main.transform.position - transform.position;
        var rot = Quaternion.LookRotation(look);
        transform.rotation = rot;
    }
}
