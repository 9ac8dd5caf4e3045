/*
 * Moves an object in a straight line from its start point toward Target's current position. The
 * move takes initTime seconds at first. After the object enters a BPMTarget trigger, it restarts
 * from InitPos and takes moveTime seconds. Update moves it only while GO is set, and destroys it
 * once Destory is set.
 */
using UnityEngine;

public class LineMove : MonoBehaviour
{
    public float moveTime, initTime, DestoryTime;
    private float curTime;
    private Vector3 _startAera;
    public Vector3 InitPos;
    public GameObject Target;
    private Transform transform;
    public bool GO, Destory, Hit;

    // Start is called before the first frame update
    void Start()
    {
        transform = gameObject.GetComponent<Transform>();
        _startAera = transform.position;
    }
    public void Init()
    {
        // Restarting from InitPos resets both the Lerp start point and the elapsed time.
        transform.localPosition = InitPos;
        _startAera = transform.position;
        curTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (GO)
        {
            float diffT;
            if(!Hit)
                diffT = curTime / initTime;
            else
                diffT = curTime / moveTime;

            // Lerp clamps diffT to 1, so once the duration has passed the object stays on Target.
            transform.position = Vector3.Lerp(_startAera, Target.transform.position, diffT);
            curTime+=Time.deltaTime;
            DestoryTime = curTime;
        }
        try
        {
            if(Destory)
                Destroy(gameObject);
        }
        catch(System.ArgumentOutOfRangeException e)
        {
            Debug.Log(e);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("BPMTarget"))
        {
            Init();
            Hit = true;
        }

        if (collider.CompareTag("EndLine"))
        {
        }
    }
}
