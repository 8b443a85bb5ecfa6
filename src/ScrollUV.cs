/*
 * Each frame sets a mesh renderer's main texture offset to Chronos timeline time multiplied by
 * scrollSpeedU and scrollSpeedV.
 */
using Chronos;
using UnityEngine;

public class ScrollUV : MonoBehaviour
{
    //variables
    private Material material;
    private MeshRenderer rend;
    public float scrollSpeedU = 1;
    public float scrollSpeedV = 1;
    private Timeline timeline;

    //gets requirements
    private void Start()
    {
        rend = GetComponent<MeshRenderer>();
        timeline = GetComponentInParent<Timeline>();

        if (timeline == null)
        {
            Debug.LogError("Missing timeline");
        }
    }

    //does the scrolling every frame
    private void Update()
    {
        var time = timeline.time;
        float offsetU = time * scrollSpeedU;
        var time1 = timeline.time;
        float offsetV = time1 * scrollSpeedV;
        // rend.material gives this renderer its own material instance, so other objects that share
        // the material do not scroll.
        rend.material.SetTextureOffset("_MainTex", new Vector2(offsetU, offsetV));
    }
}
