/*
 * Each frame gives every vertex of this object's mesh one shared colour that cycles over time,
 * phased by the object's distance from the world origin.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour
{
    Mesh mesh;
    Color[] meshColors;

    void Start()
    {       
        mesh = GetComponent<MeshFilter>().mesh;

        meshColors = new Color[mesh.vertices.Length];
    }

    void Update()
    {
        float time = transform.position.magnitude / 3.0f;
        float g = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad + time));
        float r = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * 0.45f + time));
        float b = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * 1.2f + time));

        // Channels use sine speeds 1, 0.45 and 1.2, with Abs keeping each in 0..1; the value named
        // g fills red.
        Color color = new Color(g, r, b);

        for (int i = 0; i < meshColors.Length; ++i)
        {            
            meshColors[i] = color;
        }

        mesh.colors = meshColors;
    }
}
