/*
 * Scrolls the textures of child renderers whose material name starts with
 * BelraRexScreenBackground. Awake collects them once, including inactive children. Update sets
 * each offset to ScrollSpeed times elapsed time rather than accumulating it, so the default speed
 * gives (0, -5) after ten seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common.UI
{
    public class UIBatComputerBackground : MonoBehaviour
    {
        private readonly List<Renderer> backgroundRenderers = new List<Renderer>(6);

        public Vector2 ScrollSpeed = new Vector2(0, -0.5f);

        private void Awake()
        {
            Renderer[] r = GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < r.Length; ++i)
            {
                // Reading material gives a per-renderer instance whose name carries a suffix,
                // hence the prefix match.
                if (r[i].material.name.StartsWith("BelraRexScreenBackground", StringComparison.Ordinal))
                {
                    backgroundRenderers.Add(r[i]);
                }
            }
        }

        private void Update()
        {
            Vector2 textureOffset = ScrollSpeed*UnityEngine.Time.time;

            for (int j = 0; j < backgroundRenderers.Count; ++j)
            {
                backgroundRenderers[j].material.mainTextureOffset = textureOffset;
            }
        }
    }
}
