/*
 * Rotates the object each frame by the per-axis rates times Chronos timeline delta time, so the
 * rates are degrees per timeline second and follow clock scaling.
 */
using Chronos;
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float xRotation;
    public float yRotation;
    public float zRotation;
    private Timeline timeline;

    private void Start()
    {
        timeline = GetComponentInParent<Timeline>();

        if (timeline == null)
        {
            Debug.LogError("Missing timeline");
        }
    }

    private void Update()
    {
        transform.Rotate(new Vector3(xRotation, yRotation, zRotation) * timeline.deltaTime);
    }
}
