/*
 * Animates a jittering line. Start adds a LineRenderer and starts a coroutine that, every
 * animationSpeed seconds, picks random point positions and a random material. Meanwhile, Update
 * rebuilds the width curve, scrolls the texture by Chronos timeline time and randomizes the width
 * on each frame.
 */
using Chronos;
using System.Collections;
using UnityEngine;

public class LineDraw : MonoBehaviour
{
    //variables
    public Material[] lineMaterials;
    public Gradient lineColorGradient;
    public float animationSpeed = 0.15f;
    public float tileAmount = 5.0f;
    private AnimationCurve lineCurve;
    public float scrollSpeed = 1.0f;
    public int lengthOfLineRenderer = 5;
    public float minDistance = 7.0f;
    public float maxDistance = 8.0f;
    public float minRadius;
    public float maxRadius = 1.0f;
    public float minLineWidth = 0.01f;
    public float maxLineWidth = 0.5f;
    public bool useCurve = true;
    private LineRenderer lr;
    private Timeline timeline;

    //gets requirements
    private void Start()
    {
        lr = gameObject.AddComponent<LineRenderer>();
        lr.useWorldSpace = false;
        lr.colorGradient = lineColorGradient;
        timeline = GetComponentInParent<Timeline>();

        if (timeline == null)
        {
            Debug.LogError("Missing timeline");
        }
        StartCoroutine(drawline());
    }

    //does the scrolling every frame
    private void Update()
    {
        lineCurve = new AnimationCurve();
        if (useCurve)
        {
            // The width is zero at both ends and full a quarter of the way along; without useCurve
            // it stays constant.
            lineCurve.AddKey(0, 0);
            lineCurve.AddKey(0.25f, 1);
            lineCurve.AddKey(1, 0);
        }
        else
        {
            lineCurve.AddKey(0, 1);
            lineCurve.AddKey(1, 1);
        }

        lr.widthCurve = lineCurve;
        var time = timeline.time;
        float mat = time * scrollSpeed;
        lr.material.SetTextureOffset("_MainTex", new Vector2(mat, 0));
        // widthMultiplier scales the curve, so the peak width flickers between minLineWidth and
        // maxLineWidth on every frame.
        lr.widthMultiplier = Random.Range(minLineWidth, maxLineWidth);
    }

    private IEnumerator drawline()
    {
        lr = GetComponent<LineRenderer>();
        lr.positionCount = lengthOfLineRenderer;
        while (true)
        {
            for (int i = 0; i < lengthOfLineRenderer; i++)
            {
                // Point i sits at x = i times a random spacing between minDistance and
                // maxDistance, at y = sin(i), and at a random z; with the defaults, point 2 lands
                // between x 14 and 16.
                lr.SetPosition(i,
                    new Vector3(i * Random.Range(minDistance, maxDistance), Mathf.Sin(i),
                        Random.Range(minRadius, maxRadius)));
            }

            // The integer overload of Random.Range excludes its upper bound, so every index of
            // lineMaterials can be picked.
            lr.material = lineMaterials[Random.Range(0, (lineMaterials.Length))];
            lr.material.SetTextureScale("_MainTex", new Vector2(tileAmount, 1));
            yield return new WaitForSeconds(animationSpeed);
        }
    }
}
