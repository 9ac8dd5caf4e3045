using UnityEngine;

/// <summary>
/// Caps the frame rate at 60 once, when this component starts.
/// </summary>
public class Set60Fps : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 60;
    }
}
