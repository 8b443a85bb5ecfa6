/*
 * Pulses a material's _Size property between minSize and maxSize. A coroutine started in Start
 * recomputes the value from Chronos timeline time once per frame.
 */
using JetBrains.Annotations;
using System.Collections;
using UnityEngine;
using Chronos;

namespace VFX
{
    [UsedImplicitly]
    public class AtmosphereVolumePulse : MonoBehaviour
    {
        [SerializeField] private float minSize = 1.0f;
        [SerializeField] private float maxSize = 5.0f;
        [SerializeField] private float duration = 1.0f;

        private Material mat;
        private Timeline timeline;

        private void Start()
        {
            timeline = GetComponentInParent<Timeline>();
            if (timeline == null)
            {
                Debug.LogError("Missing timeline");
            }
            mat = GetComponent<Renderer>().material;
            if (mat != null)
            {
                StartCoroutine(StartPulse());
            }
        }

        private IEnumerator StartPulse()
        {
            while (true)
            {
                var time = timeline.time;
                // PingPong makes a triangle wave; with duration 1 and the default sizes, time 0.5
                // gives size 3, time 1 gives 5, and time 2 gives 1.
                var lerp = Mathf.PingPong(time, duration) / duration;
                mat.SetFloat("_Size",Mathf.Lerp(minSize,maxSize,lerp));
                yield return null;
            }
        }
    }
}
