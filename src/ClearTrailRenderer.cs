using UnityEngine;

public class ClearTrailRenderer : MonoBehaviour
{
    public TrailRenderer trailRenderer;

    /// <summary>
    /// Clearing on disable stops a reused object from drawing a trail from its old position when it
    /// is enabled again.
    /// </summary>
    private void OnDisable()
    {
        // Reset the trail renderer
        trailRenderer.Clear();
    }

}
