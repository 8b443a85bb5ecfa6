/*
 * Passes each frame its camera renders through mat. Each time the component is enabled, it turns
 * on the camera's depth texture, sets the far clip plane from cameraFarClipping, sets
 * _StartingTime to the timeline's current time and sets _RunRingPass to 1.
 */
using UnityEngine;

public class PostProcessDepthGrayscale : MonoBehaviour
{
    public int cameraFarClipping = 80;
    public Material mat;
    Chronos.Timeline timeline;

    private void OnEnable()
    {
        timeline = GetComponentInParent<Chronos.Timeline>();
        if (timeline == null)
        {
            Debug.LogError("Missing timeline");
        }

        GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;
        GetComponent<Camera>().farClipPlane = cameraFarClipping;
        mat.SetFloat("_StartingTime", timeline.time);
        mat.SetFloat("_RunRingPass", 1);

    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, mat);
    }
}
