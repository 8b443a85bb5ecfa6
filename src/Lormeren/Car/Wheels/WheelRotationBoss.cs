/*
 * Scrolls one material's main texture at a constant rate based on global Time.time, regardless of
 * any car speed or Chronos timeline.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Lormeren.Car.Wheels
{
    [RequireComponent(typeof (MeshRenderer), typeof (MeshFilter))]
    public class WheelRotationBoss : MonoBehaviour
    {
        [SerializeField, UsedImplicitly]
        private int materialIndex = 1;

        [SerializeField, UsedImplicitly]
        private Vector2 scrollSpeed;

        private Material[] materials;

        private void Awake()
        {
            materials = GetComponent<MeshRenderer>().materials;
        }

        private void Update()
        {
            float offSetX = Time.time*scrollSpeed.x;
            float offSetY = Time.time*scrollSpeed.y;
            // The offset is recomputed from elapsed time rather than accumulated; for example,
            // scrollSpeed (0.5, 0) at 4 s gives (2, 0).
            materials[materialIndex].SetTextureOffset("_MainTex", new Vector2(offSetX, offSetY));
        }
    }
}
