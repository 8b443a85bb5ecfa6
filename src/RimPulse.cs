/*
 * Pulses the rim power of the first two materials between rimPowerLow (0) and rimPowerHigh over
 * Chronos timeline time, and scrolls the second material's main texture.
 */
using Chronos;
using UnityEngine;

public class RimPulse : MonoBehaviour
{
    private float rimPowerLow;
    public float duration = 1.0f;
    private float rimPowerHigh = 6;
    private Timeline timeline;
    private Renderer rend;
    private Material[] mats;
    private float scrollSpeedV = -10;
    private float scrollSpeedU;

    private void Start()
    {
        rend = GetComponent<Renderer>();
        // Reading materials gives copies for this renderer, so the pulse does not change other
        // objects sharing the materials.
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
        var time = timeline.time;
        // PingPong folds time into 0..duration, so lerp rises from 0 to 1 and falls back; with
        // duration 1, time 1.5 gives 0.5.
        var lerp = Mathf.PingPong(time, duration) / duration;
        mats[0].SetFloat("_RimPower", Mathf.Lerp(rimPowerLow, rimPowerHigh, lerp));
        mats[1].SetFloat("_RimPower", Mathf.Lerp(rimPowerLow, rimPowerHigh, lerp));
        var time1 = timeline.time;
        // scrollSpeedU stays 0, so only the V offset moves, at -10 per timeline second.
        float offsetU = time1 * scrollSpeedU;
        var time2 = timeline.time;
        float offsetV = time2 * scrollSpeedV;
        mats[1].SetTextureOffset("_MainTex", new Vector2(offsetU, offsetV));
    }
}
