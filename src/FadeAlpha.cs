/*
 * Fades the mesh's _TintColor between clear and tintColor using time from the parent Chronos
 * timeline. Start caches the renderer and timeline, then Update advances the elapsed time and
 * applies the lerp each frame.
 */
using UnityEngine;

public class FadeAlpha : MonoBehaviour
{
    public float fadeSpeed = 1;
    private Material material;
    public bool fadeIn = true;
    public bool fadeOut;

    private MeshRenderer rend;
    public Color32 tintColor;
    private float initializationTime;

    Chronos.Timeline timeline;

    // Use this for initialization
    private void Start()
    {
        initializationTime = 0;
        rend = GetComponent<MeshRenderer>();
        timeline = GetComponentInParent<Chronos.Timeline>();
        if (timeline == null)
        {
            Debug.LogError("Missing timeline");
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Color32.Lerp clamps its factor, so with fadeSpeed 1 the fade finishes after one timeline
        // second, and 0.5 s gives half the tint.
        initializationTime += timeline.deltaTime;
        if(fadeOut)
        rend.material.SetColor("_TintColor",
             Color32.Lerp(tintColor, Color.clear, initializationTime * fadeSpeed));     
        if (fadeIn)
            rend.material.SetColor("_TintColor",
            Color32.Lerp(Color.clear, tintColor, initializationTime * fadeSpeed));
    }
}
