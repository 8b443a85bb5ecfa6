/*
 * Dissolves a skinned mesh over one second of Chronos timeline time. Enabling swaps in the
 * dissolve material at amount zero, Update raises the amount by timeline delta time and clamps it
 * to 0..1, and disabling resets it to zero.
 */
using Chronos;
using UnityEngine;

public class DissolveEnemy : MonoBehaviour
{
    private SkinnedMeshRenderer rend;
    private float dissolveTime;
    public Material dissolveMat;
    private Timeline timeline;
    private string matString = "_DissolveAmount";

    private void OnEnable()
    {
        dissolveTime = 0f;
        rend = GetComponent<SkinnedMeshRenderer>();
        rend.material = dissolveMat;
        rend.material.SetFloat(matString, dissolveTime);
        timeline = GetComponentInParent<Timeline>();
    }

    private void OnDisable()
    {
        dissolveTime = 0f;
        rend.material.SetFloat(matString, dissolveTime);
    }

    private void Update()
    {
        dissolveTime += timeline.deltaTime;
        rend.material.SetFloat(matString, Mathf.Clamp01(dissolveTime));
    }
}
