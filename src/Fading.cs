using UnityEngine;

/// <summary>
/// Screen fade between scenes: BeginFade(1) fades to black and BeginFade(-1) back, one unit of alpha
/// per second, so a full fade takes the second that ChangeLevel waits.
/// </summary>
public class Fading : MonoBehaviour
{
    public float alpha;
    int fadeDir;

    void Update()
    {
        alpha = Mathf.Clamp01(alpha + fadeDir * Time.deltaTime);
    }

    public void BeginFade(int direction)
    {
        fadeDir = direction;
    }
}
