/*
 * Builds a flat grid mesh in a coroutine and scrolls its main texture, and it can fade the grid
 * out vertex by vertex before destroying the object. Start takes the parent timeline and starts
 * drawmesh, which adds a MeshFilter and fills in vertices, UVs, tangents, colours and triangles.
 * Update offsets the texture each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GridDraw : MonoBehaviour
{
    Chronos.Timeline timeline;
    public int xSize, ySize;
    private Vector3[] vertices;
    public Color32 tintColor;
    public bool vertexColorFadeOut;
    private Mesh mesh;
    MeshFilter meshFilter;

    public float xTile = 1f;
    public float yTile = 1f;

    public float fadeSpeed = .1f;
    public float uScrollSpeed = 1f;
    public float vScrollSpeed = 1f;

    Color32[] vertexColor;
    private MeshRenderer meshRenderer;

    private void Start()
    {
        timeline = GetComponentInParent<Chronos.Timeline>();
        StartCoroutine(drawmesh());
        meshRenderer = GetComponent<MeshRenderer>();
    }

    IEnumerator drawmesh()
    {
        meshFilter = this.gameObject.AddComponent<MeshFilter>();
        meshFilter.mesh = mesh = new Mesh();
        mesh.name = "Procedural Grid";

        // A grid of xSize by ySize quads needs one extra vertex per row and per column, so a 3 by
        // 2 grid has 12.
        vertices = new Vector3[(xSize + 1) * (ySize + 1)];
        Vector2[] uv = new Vector2[vertices.Length];
        Vector4[] tangents = new Vector4[vertices.Length];
        Vector4 tangent = new Vector4(1f, 0f, 0f, -1f);
        vertexColor = new Color32[vertices.Length];
        for (int i = 0, y = 0; y <= ySize; y++)
        {
            for (int x = 0; x <= xSize; x++, i++)
            {
                vertices[i] = new Vector3(x, y);
                uv[i] = new Vector2(x * xTile / xSize, y * yTile / ySize);
                // Lerp clamps its factor x*y, so row 0 and column 0 stay clear and every other
                // vertex gets the full tint.
                vertexColor[i] = Color32.Lerp(Color.clear, tintColor, (vertices[i].x * y));
                tangents[i] = tangent;

                mesh.vertices = vertices;
                mesh.uv = uv;
                mesh.tangents = tangents;
                mesh.colors32 = vertexColor;
            }
        }

        int[] triangles = new int[xSize * ySize * 6];
        // vi steps past each row's last vertex after the inner loop. Each quad makes two
        // triangles: with xSize 2, the first quad is (0, 3, 1) and (1, 3, 4).
        for (int ti = 0, vi = 0, y = 0; y < ySize; y++, vi++)
        {
            for (int x = 0; x < xSize; x++, ti += 6, vi++)
            {
                triangles[ti] = vi;
                triangles[ti + 3] = triangles[ti + 2] = vi + 1;
                triangles[ti + 4] = triangles[ti + 1] = vi + xSize + 1;
                triangles[ti + 5] = vi + xSize + 2;
                mesh.triangles = triangles;
                mesh.RecalculateNormals();
            }
        }

        if (vertexColorFadeOut == true)
        {
            for (int i = 0, y = 0; y <= ySize; y++)
            {
                for (int x = 0; x <= xSize; x++, i++)
                {
                    vertices[i] = new Vector3(x, y);
                    uv[i] = new Vector2(x * xTile / xSize, y * yTile / ySize);
                    // The factor x+y+1 is at least 1 and Lerp clamps it, so each vertex turns
                    // fully clear as soon as it is reached.
                    vertexColor[i] = Color32.Lerp(tintColor, Color.clear, (vertices[i].x + vertices[i].y) + 1);
                    tangents[i] = tangent;

                    mesh.vertices = vertices;
                    mesh.uv = uv;
                    mesh.tangents = tangents;
                    mesh.colors32 = vertexColor;

                    // One vertex changes per wait. A 3 by 3 grid has 16 vertices, so with
                    // fadeSpeed 0.1 the object is destroyed after 1.6 timeline seconds.
                    yield return timeline.WaitForSeconds(fadeSpeed);
                }
            }

            Destroy(this.gameObject);
        }
      
    }

    private void Update()
    {
        // UV scrolls
        float uScroll = Time.time * uScrollSpeed;
        // This uses Time.time, not the timeline, so the scroll ignores Chronos time scaling.
        float vScroll = Time.time * vScrollSpeed;

        meshRenderer.material.SetTextureOffset("_MainTex", new Vector2(uScroll, vScroll));
    }
}
