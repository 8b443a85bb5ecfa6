/*
 * Fades a skinned mesh in by raising its dissolve colour amount from -1 to 1 over two seconds of
 * Chronos timeline time, restarting at -1 whenever the component is enabled.
 */
using Chronos;
using UnityEngine;

public class SpawnEnemy : MonoBehaviour
{
    private SkinnedMeshRenderer rend;
    private float dissolveAmount = -1;
    private string matString = "_DissolveColorAmount";
    private Timeline timeline;

    private void OnEnable()
    {
        dissolveAmount = -1;
        rend = GetComponent<SkinnedMeshRenderer>();
        rend.material.SetFloat(matString, dissolveAmount);
        timeline = GetComponentInParent<Timeline>();
    }

    private void Update()
    {
        dissolveAmount += timeline.deltaTime;
        rend.material.SetFloat(matString, Mathf.Clamp(dissolveAmount, -1, 1));
    }
}
