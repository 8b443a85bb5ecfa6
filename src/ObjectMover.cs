/*
 * Eases the object toward its starting local position plus the three max offsets. Each Update
 * closes the fraction timeline.deltaTime*speed of the remaining gap, so the motion slows as it
 * nears the target.
 */
using UnityEngine;

public class ObjectMover : MonoBehaviour
{
    Chronos.Timeline timeline;

    public float xMaxPosition = 10f;
    public float yMaxPosition = 10f;
    public float zMaxPosition = 10f;
    private Vector3 targetPosition;

    public float speed = 1f;
    private Vector3 basePosition;

    private void Start()
    {
        timeline = GetComponentInParent<Chronos.Timeline>();
        basePosition = transform.localPosition;
        targetPosition = new Vector3(basePosition.x + xMaxPosition, basePosition.y + yMaxPosition, basePosition.z + zMaxPosition);
    }

    private void Update()
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, timeline.deltaTime * speed);
    }
}
