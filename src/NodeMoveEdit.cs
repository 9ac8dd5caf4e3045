/*
 * Places one node cube along its lane for a playhead time. It slides from its start to the score
 * target's face over moveTime seconds. After that, NodeType 1 runs on to the miss target, while
 * larger NodeType values first shrink toward TartgetScale and then run on. Move advances this path
 * frame by frame while the grandparent's NodeCreater reports GO. ForceMove jumps straight to any
 * time. StartSet must run first, since it caches that NodeCreater and the miss position;
 * DataChangeReset and Init rewind the node to InitPos for reuse.
 */
using UnityEngine;

public class NodeMoveEdit : MonoBehaviour
{
    public int NodeType;
    public int NodeNum;
    public float moveTime;
    public int curNodeLine;
    public float DestoryTime;


    public GameObject scoreTarget;
    public GameObject missTarget;

    public Vector3 InitPos;
    public Vector3 InitScale;
    public Vector3 TartgetScale;
    public Vector3 missTargetPos;

    private NodeCreater _nodeCreater;
    /// <summary>
    /// Playhead time in seconds last applied; every progress fraction is derived from it.
    /// </summary>
    private float curTime;
    /// <summary>
    /// Z of the node's rear face at InitPos: for InitPos.z 20 and InitScale.z 2 it is 19, where the
    /// approach lerp starts.
    /// </summary>
    private float StartAeraZ;
    /// <summary>
    /// Shrink progress for NodeType above 1, shared by Move and ForceMove; Vector3.Lerp clamps it,
    /// so values past 1 hold TartgetScale.
    /// </summary>
    private float Con;
    /// <summary>
    /// Seconds for the run from the score target's face to missTargetPos; Mathf.Lerp clamps, so the
    /// node then rests at the miss position.
    /// </summary>
    private float targetMoveTime = 0.225f;

    public Vector3 StartAera;

    public Color InitColor;
    public Color SelectColor;

    /// <summary>
    /// Done halts Move entirely; trim marks the approach as over and target that the node has
    /// passed moveTime.
    /// </summary>
    public bool Done;
    public bool trim;
    public bool editMode;
    public bool target;

    //Awake時관리
    private void Awake()
    {
        this.enabled = false;
    }
    //초기화
    public void StartSet()
    {
        StartAera = InitPos; //노드 시작위치
        StartAeraZ = InitPos.z - InitScale.z / 2;
        missTargetPos = missTarget.transform.localPosition;
        InitColor = new Color(0f, 1f, 0.7921569f); //노드 색
        SelectColor = new Color(1f, 1f, 0f);
        _nodeCreater = transform.parent.parent.GetComponent<NodeCreater>();
        this.enabled = true; //사라지는 등의 이벤트 확인용
    }
    //색상 변경
    public void ColorChange(bool Select)
    {

        if (Select)
        {
            SelectColor.a = 1f;
            gameObject.GetComponent<Renderer>().material.color = SelectColor; //콜라이더에 진입할때 색변화
        }
        else
        {
            InitColor.a = 1f;
            gameObject.GetComponent<Renderer>().material.color = InitColor; //콜라이더에 진입할때 색변화
        }
    }

    //상태 초기화
    public void DataChangeReset()
    {
        transform.localPosition = InitPos; //초기위치로 설정
        transform.localScale = InitScale; //초기크기로 설정
        StartAera = InitPos; //노드 시작위치 저장
        StartAeraZ = InitPos.z - InitScale.z / 2;
        curTime = 0; //시간 초기화
        Done = false; //통과상태 초기화
        trim = false;//스케일 트림 상태 초기화
        target = false;
    }
    //Enable시 (꼼수)
    public void Init()
    {
        // Toggling enabled off and on raises this component's OnDisable and OnEnable, which
        // DataChangeReset does not; Init also restores InitColor.
        this.enabled = false;
        transform.localPosition = InitPos; //초기위치로 설정
        transform.localScale = InitScale; //초기크기로 설정
        StartAera = InitPos; //노드 시작위치 저장
        StartAeraZ = InitPos.z - InitScale.z / 2;
        ColorChange(false);
        curTime = 0; //시간 초기화
        Done = false; //통과상태 초기화
        trim = false;//스케일 트림 상태 초기화
        target = false;
        this.enabled = true; //사라지는 등의 이벤트 확인용
    }


        /// <summary>
        /// Recomputes the pose from Time alone, so scrubbing backward works. Returns false when
        /// Time is not positive or no branch applies, e.g. NodeType 0 past moveTime, or NodeType
        /// above 1 exactly at moveTime while still at InitScale.
        /// </summary>
        public bool ForceMove(float Time) 
        {
            curTime = Time;
            if (Time > 0)
            {
                float fracComplete = curTime / moveTime;
                // Run-off progress counts from moveTime, not from the end of the shrink: for
                // NodeType 2 at moveTime + 0.1 s, Con is 1 while this is already 0.1 / 0.225 ≈
                // 0.44.
                float fracCompleteTar = (curTime - moveTime) / targetMoveTime;
                // Shrink progress, as in Move; with NodeType 2 it reaches 1 after 0.1 s past
                // moveTime.
                Con = (curTime - moveTime) / (0.0455f * NodeType / 0.91f);
            if (fracComplete < 1) //꾹 누르기 이전에는 감소
            {
                transform.localScale = InitScale;
                float tarZ = scoreTarget.transform.localPosition.z + scoreTarget.transform.localScale.z / 2f;
                float startAera = StartAeraZ;
                // The lerp moves the rear face and the added half-length turns it into a centre;
                // with StartAeraZ 19, target face 0.5 and fracComplete 0.5, the rear face sits at
                // 9.75.
                float curPosZ = Mathf.Lerp(startAera, tarZ, (fracComplete));//고을 위치에 변경
                transform.localPosition = new Vector3(0,0.5f, curPosZ + this.transform.localScale.z / 2f);
                target = false;
                trim = false;
                return true;
            }
            else if (fracComplete >= 1&&NodeType==1)
            {
                float startPos = scoreTarget.transform.localPosition.z + scoreTarget.transform.localScale.z / 2f;
                float CurPos = Mathf.Lerp(startPos, missTargetPos.z, fracCompleteTar);
                transform.localPosition = new Vector3(0, 0.5f, CurPos + this.transform.localScale.z / 2f);
                target = true;
                trim = true;
                return true;
            }
            else if (fracComplete > 1 && NodeType > 1)
                {
                    // Once scale reaches TartgetScale this branch is skipped and the next block
                    // takes over the run to the miss zone; a seek back into the shrink comes here
                    // again.
                    if (transform.localScale.z > TartgetScale.z || Con < 1)
                    {
                        transform.localScale = Vector3.Lerp(InitScale, TartgetScale, Con);
                        // Pins the rear face on the score target's face while the length shrinks,
                        // so the node shortens from its far end.
                        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, scoreTarget.transform.localPosition.z + scoreTarget.transform.localScale.z / 2f + transform.localScale.z / 2f);
                        target = true;
                        trim = true;
                    return true;
                    }
                }
                if (transform.localScale.z <= TartgetScale.z && NodeType > 1)
                {
                    float startPos = scoreTarget.transform.localPosition.z + scoreTarget.transform.localScale.z / 2f;
                    float CurPos = Mathf.Lerp(startPos, missTargetPos.z, fracCompleteTar);
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, CurPos + this.transform.localScale.z / 2f);
                    target = true;
                    trim = true;
                    return true;
                }
                    
            }
            return false;
        }
        

    //노드 이동
    //MovingNodeを進める
    public void Move(float time)
    {
        // _nodeCreater is set only in StartSet, so Move must not run before it.
        if (_nodeCreater.GO == true&&!Done)
        {
            // ForceMove and Move set target with trim, so curTime follows the playhead in every
            // phase.
            if (!trim||target)
            {
                curTime = time;
            }
           
            //Node 進路
            float fracComplete = curTime / moveTime;
            float fracCompleteTar = (curTime - moveTime) / targetMoveTime;

            //노드 궤도
            if (!trim&&fracComplete>1)
            {
                // On the first frame past moveTime the node only switches phase and returns
                // unmoved; the next call places it in run-off or shrink.
                target = true;
                trim = true;
                return;
            }
            if (!trim)
            {
                float tarZ = scoreTarget.transform.localPosition.z + scoreTarget.transform.localScale.z / 2f;
                float startAera = StartAeraZ;
                float curPosZ = Mathf.Lerp(startAera, tarZ, (fracComplete));//고을 위치에 변경
                transform.localPosition = new Vector3(0, 0.5f, curPosZ + this.transform.localScale.z / 2f);
            }
            if (target&&NodeType==1)
            {
                float startPos = scoreTarget.transform.localPosition.z + scoreTarget.transform.localScale.z / 2f;
                float CurPos = Mathf.Lerp(startPos, missTargetPos.z, fracCompleteTar);
                transform.localPosition = new Vector3(0, 0.5f, CurPos + this.transform.localScale.z / 2f);
            }
            else
            {//노드 스케일 trim
             //拡張ノートなキューブ Scale変更前
                if (target && NodeType > 1)
                {
                    // Unlike ForceMove, only the current scale is checked, so once shrunk the node
                    // does not grow back even if time goes backward.
                    if (transform.localScale.z > TartgetScale.z)
                    {
                        // 0.0455 / 0.91 is 0.05, so the shrink lasts 0.05 s per NodeType unit: 0.2
                        // s for NodeType 4.
                        Con = (curTime - moveTime)/ (0.0455f * NodeType/0.91f);
                        transform.localScale = Vector3.Lerp(InitScale, TartgetScale, Con);
                        transform.localPosition = new Vector3(0, 0.5f, scoreTarget.transform.localPosition.z + scoreTarget.transform.localScale.z / 2f + transform.localScale.z / 2f);
                        return;
                    }
                }
                // This also runs on approach frames, so for NodeType above 1 the approach relies
                // on InitScale.z exceeding TartgetScale.z.
                if (transform.localScale.z <= TartgetScale.z &&NodeType>1)
                {
                    float startPos = scoreTarget.transform.localPosition.z + scoreTarget.transform.localScale.z / 2f;
                    float CurPos = Mathf.Lerp(startPos, missTargetPos.z, fracCompleteTar);
                    transform.localPosition = new Vector3(0, 0.5f, CurPos + this.transform.localScale.z / 2f);
                }
            }
        }
    }
}
