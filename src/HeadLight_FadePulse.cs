/*
 * Animates a volumetric head-light material on its timeline's clock. Each frame it moves _Rim and
 * _Size back and forth between their low and high values and scrolls _MainTex by time multiplied
 * by the scroll speeds. Start takes the renderer's material and finds a Timeline among the
 * parents, logging an error if either is missing.
 */
using UnityEngine;
using Chronos;

public class HeadLight_FadePulse : MonoBehaviour {
    Renderer rend;
    Material mat;
    Timeline timeline;
    public float rimPowerLow = 1;
    public float rimPowerHigh = 11;
    public float volumePowerLow = 2;
    public float volumePowerHigh = 10;


    public float duration = 1;
    public float scrollSpeedU = 1;
    public float scrollSpeedV = 1;

    

	// Use this for initialization
	void Start () {
        rend =  gameObject.GetComponent<Renderer>();
        if (rend != null)
        {
            // Reading Renderer.material gives this renderer its own material instance, so these
            // edits affect only this object.
            mat = rend.material;
            rend.material = mat;
            timeline = gameObject.GetComponentInParent<Timeline>();
            if (timeline == null)
            {
                Debug.LogError("missing timeline");
            }
        }
        else
        {
            Debug.LogError("Can't find Rend node");
        }

       
	}
   
	// Update is called once per frame
	void Update ()
    {
        // duration / duration is 1 for any non-zero duration, so _translate rises from 0 to 1 over
        // one second of timeline time and falls back over the next.
        float _translate = Mathf.PingPong(timeline.time, duration / duration);
        
        // mess with Rim power
        mat.SetFloat("_Rim", Mathf.Lerp(rimPowerLow, rimPowerHigh, _translate));

        // mess with the internal scaler
        mat.SetFloat("_Size", Mathf.Lerp(volumePowerLow, volumePowerHigh, _translate));

        // scroll the noise to create volumetric look
        float offsetU = timeline.time * scrollSpeedU;
        float offsetV = timeline.time * scrollSpeedV;
        mat.SetTextureOffset("_MainTex", new Vector2(offsetU, offsetV));

		
    }
}
