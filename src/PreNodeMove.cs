/*
 * Flies a marker from its parent's position to the NodeCreater over moveTime seconds whenever move
 * is set. On arrival it calls Tap on NodeLight's TapLight and parks again 30 units below its
 * start.
 */
using UnityEngine;

public class PreNodeMove : MonoBehaviour
{
    public Vector3 InitPos;
    public Vector3 targetPos;
    Vector3 curPos;
    public bool move;
    public float moveTime = 0.8f;
    float curTime;
    bool GO;
    GameObject tapLight;

    private void Start()
    {
        tapLight = transform.parent.parent.Find("NodeCreater").Find("NodeLight").gameObject;
        InitPos = new Vector3(transform.position.x, transform.position.y - 30f, transform.position.z);
        transform.position = InitPos;

        targetPos = transform.parent.parent.Find("NodeCreater").transform.position;
    }

    void Update()
    {
        if (move && !GO)
        {
            // The first frame with move set snaps to the parent and records that point, so each
            // flight begins at the parent's current position.
            transform.position = transform.parent.transform.position;
            curPos = transform.position;
            GO = true;
        }
        else if(move && GO)
        {
            curTime += Time.deltaTime;
            float frac = curTime / moveTime;
            transform.position = Vector3.Lerp(curPos, targetPos, frac);
            // Exact Vector3 equality seldom holds, so the moveTime cap ends the flight.
            if (transform.position == targetPos || curTime >= moveTime)
            {
                tapLight.GetComponent<TapLight>().Tap();
                GO = false;
                move = false;
                curTime = 0f;
                // Clearing move and GO lets a new flight start the next time move is set.
                transform.position = InitPos;
            }
        }     
    }
}
