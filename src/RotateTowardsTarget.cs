/*
 * Turns this object toward a target while the component is enabled. OnEnable copies the inspector
 * target and starts a coroutine by name, and OnDisable stops it by the same name. Each end of
 * frame, the direction to the target has the chosen axis component zeroed and becomes a look
 * rotation around this object's up. The current rotation is then lerped toward it by a t that
 * grows by timeline delta over timeToTarget. Without a target nothing starts.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

public class RotateTowardsTarget : MonoBehaviour
{
    [SerializeField, UsedImplicitly]
    private GameObject targetObject;

    [SerializeField, UsedImplicitly]
    private float timeToTarget;

    [SerializeField, UsedImplicitly]
    private Axis axis;

    private GameObject privateTargetObject;
    private Chronos.Timeline timeline;
    private WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

    private void OnEnable()
    {
        StartTargeting();
    }

    private void OnDisable()
    {
        StopTargeting();
    }

    private IEnumerator TargetingEnumerator()
    {
        var myInverter = true;
        float startTime = 0;
        float t = 0;
        while (myInverter)
        {
            var position = Vector3.up;
            position = Vector3.Normalize(privateTargetObject.transform.position - transform.position);
            // Zeroing one component flattens the direction; for example, Axis.y keeps the look in
            // the horizontal plane, and w zeroes nothing.
            if (axis == Axis.x)
            {
                position.x = 0;
            }
            else if (axis == Axis.y)
            {
                position.y = 0;
            }
            else if (axis == Axis.z)
            {
                position.z = 0;
            }

            var direction = Quaternion.LookRotation(position, transform.TransformDirection(Vector3.up));

            // An all-zero Euler result only adds one extra frame wait; the lerp below still runs
            // afterward.
            if (direction.eulerAngles == Vector3.zero)
            {
                yield return waitForEndOfFrame;
            }

            startTime += timeline.deltaTime;
            // t is never reset, and Quaternion.Lerp clamps it. For example, a timeToTarget of 2 at
            // 0.02 per frame reaches t of 1 after 100 frames, after which the rotation matches the
            // direction every frame.
            t += timeline.deltaTime / timeToTarget;
            Mathf.Clamp01(t);
            transform.rotation = Quaternion.Lerp(transform.rotation, direction, t);
            yield return waitForEndOfFrame;
        }
    }

    public void StartTargeting()
    {
        if (targetObject == null)
        {
            return;
        }

        privateTargetObject = targetObject;
        // Started by name so that StopTargeting's string overload of StopCoroutine can end it.
        StartCoroutine("TargetingEnumerator");
    }

    public void StopTargeting()
    {
        StopCoroutine("TargetingEnumerator");
    }

    private void Awake()
    {
        timeline = gameObject.transform.root.GetComponent<Chronos.Timeline>();
    }

    private enum Axis
    {
        x = 0,
        y = 1,
        z = 2,
        w = 3,
    }
}
