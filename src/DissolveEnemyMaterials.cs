/*
 * Each frame raises the dissolve amount on the first two materials of a mesh by timeline time
 * multiplied by dissolveSpeed, with no clamp on the result.
 */
using Chronos;
using UnityEngine;

public class DissolveEnemyMaterials : MonoBehaviour
{
    private MeshRenderer rend;
    private float initializationTime;
    private Material[] mats;
    public float dissolveSpeed = 1f;
    private Timeline timeline;

    private void Start()
    {
        initializationTime = 0;
        rend = GetComponent<MeshRenderer>();
        // Reading materials yields copies for this renderer, so the writes in Update affect only
        // this object; Update also expects the renderer to have at least two materials.
        mats = rend.materials;
        rend.materials = mats;
        timeline = GetComponentInParent<Timeline>();

        if (timeline == null)
        {
            Debug.LogError("Missing timeline");
        }
    }

    private void Update()
    {
        initializationTime += timeline.deltaTime;
        mats[1].SetFloat("_DissolveAmount", initializationTime * dissolveSpeed);
        mats[0].SetFloat("_DissolveAmount", initializationTime * dissolveSpeed);
    }
}
