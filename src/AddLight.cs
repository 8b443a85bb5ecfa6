/*
 * Adds a Light at startup and pulses its intensity each frame as a sine of the parent Timeline's
 * time.
 */
using UnityEngine;
using Chronos;
public class AddLight : MonoBehaviour {

    public Color trailLightColor = Color.white;
    private Light trailLight;
    private Timeline timeline;
    public float baseBrightness = 1f;
    public float amplitude = 1f;
    public float trailLightRange = 7f;
    private float trailLightIntensity = 1;

    
    // Use this for initialization
    void Start () {
        trailLight = gameObject.AddComponent<Light>();
        trailLight.color = trailLightColor;
        trailLight.range = trailLightRange;
        timeline = GetComponentInParent<Timeline>();
        if (timeline == null) {
            Debug.LogError("Missing timeline");
        }
	}
	
	// Update is called once per frame
	void Update () {
        // This applies the previous frame's value before computing the next, so intensity lags one
        // frame and starts at 1.
        trailLight.intensity = trailLightIntensity;
        // amplitude multiplies time, setting the pulse speed; with baseBrightness 1 the value
        // swings between -1 and 1.
        trailLightIntensity = Mathf.Sin(timeline.time * amplitude) + baseBrightness - 1f;
    }
}
