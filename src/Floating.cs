/*
 * Makes an object drift around its starting spot: about every 0.1 seconds of physics time it adds
 * a random circular offset, then clamps the position back into a box fixed at start.
 */
using UnityEngine;

public class Floating : MonoBehaviour
{
    public float frequencyMin = 1f;
    public float frequencyMax = 2f;
    public float magnitude = 0.5f;
    private float xMin;
    private float xMax;
    private float yMin;
    private float yMax;
    private float randomInterval;
    private float curDelay;
    private float lastDelay;

    void Start()
    {
        // Bounds span 20% of the start coordinate's absolute value each way, so x=5 gives [4,6]; a
        // coordinate at 0 gets a zero-width range and stays pinned there.
        xMin = transform.position.x - 0.2f * Mathf.Abs(transform.position.x);
        xMax = transform.position.x + 0.2f * Mathf.Abs(transform.position.x);
        yMin = transform.position.y - 0.2f * Mathf.Abs(transform.position.y);
        yMax = transform.position.y + 0.2f * Mathf.Abs(transform.position.y);

    }
    void PosCheck()
    {
        Vector3 pos = transform.position;
        if (transform.position.x < xMin)
        {
            pos.x = xMin;
            transform.position = pos;
        };
        if (transform.position.x > xMax)
        {
            pos.x = xMax;
            transform.position = pos;
        };
        if (transform.position.y < yMin)
        {
            pos.y = yMin;
            transform.position = pos;
        };
        if (transform.position.y > yMax)
        {
            pos.y = yMax;
            transform.position = pos;
        };
        
        
    }
    private void FixedUpdate()
    {
        // curDelay advances only in the else branch, so moves come roughly every 0.1 seconds of
        // fixed steps.
        if ((curDelay - lastDelay) >= 0.1f)
        {
            Vector3 pos = transform.position;

        // Overwrites the public magnitude on each move, so its inspector value has no effect.
        magnitude = Random.Range(0.2f, 0.6f);
        randomInterval = Random.Range(frequencyMin, frequencyMax);
            pos.y += Mathf.Cos(Time.time * randomInterval) * magnitude;
            pos.x += Mathf.Sin(Time.time * randomInterval) * magnitude;
        
        
        transform.position = pos;
        
        PosCheck();
            lastDelay = curDelay;

        }
        else
        {
            curDelay += Time.deltaTime;
        }

    }
    
}
