/*
 * Each frame colours every vertex of this object's mesh separately, phased by that vertex's
 * distance from the mesh origin.
 */
using UnityEngine;

public class ColorChangerVertex : MonoBehaviour
{
    Mesh mesh;
    Color[] meshColors;

    void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;

        // meshColors is sized once to the vertex count and reused every frame.
        meshColors = new Color[mesh.vertices.Length];
    }

    void Update()
    {
        for (int i = 0; i < meshColors.Length; ++i)
        {
            // This is local-space distance, so moving the object does not shift the pattern.
            float posMagnitude = mesh.vertices[i].magnitude;
            float g = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad + posMagnitude));
            float r = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * 0.45f + posMagnitude));
            float b = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * 1.2f + posMagnitude));

            Color color = new Color(g, r, b);

            meshColors[i] = color;
        }

        mesh.colors = meshColors;
    }
}
