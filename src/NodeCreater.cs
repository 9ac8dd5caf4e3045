/*
 * Builds the notes of a chart and drives them during play or in the editor. MessageGetter reads
 * the chart rows through CSVReader and instantiates one raw note per row up to the '9999' row.
 * SetNode then places each row's note on one of six lanes through CreateNode. CreateNode moves the
 * note from NodeListRaw to NodeListSetted and sets up its NodeMove or NodeMoveEdit. After a timed
 * wait in Update, completion is reported to Settings or the MAP mapper. Given a time, NodeGo
 * starts notes and, while Diss is set, destroys them; NodeReSet rewinds them for a replay.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class NodeCreater : MonoBehaviour
{
    private Settings settings;
    private MAP mapper;
    public CSVReader csvReader;
    
    public List<List<string>> map = new List<List<string>>();
    public List<GameObject> NodeListRaw;
    public List<GameObject> NodeListSetted;
    public GameObject Node;
    public GameObject[] nodeMeshList;
    public bool GO, Diss;
    private bool fakeCreate;
    public float fakeWaitTime;
    public int Selecter;
    public float bpmNodeTime;
    /// <summary>
    /// These are the spawn points, one per NodeLine child, found in Awake. CreateNode picks one by
    /// lane number 1 to 6, and the note is placed under that spawn point's parent.
    /// </summary>
    private GameObject NodeCreater1, NodeCreater2, NodeCreater3, NodeCreater4, NodeCreater5, NodeCreater6;
    public bool EditMode,NodeEffectFade;
    /// <summary>
    /// CreateNode sets this to 1 in the editor, or to StateControl.NodeSpeedFactor × 0.25 during
    /// play. It is the value from the last note created, so it is shared by every note.
    /// </summary>
    private float NodeSpeedDiff;
    public TapHome tapHome;
    void Awake()
    {
        csvReader = GetComponent<CSVReader>();

        // Each of the six NodeLineN children must hold a NodeCreater child; if one is missing,
        // Find returns null and Awake throws.
        NodeCreater1 = transform.Find("NodeLine1").Find("NodeCreater").gameObject;
        NodeCreater2 = transform.Find("NodeLine2").Find("NodeCreater").gameObject;
        NodeCreater3 = transform.Find("NodeLine3").Find("NodeCreater").gameObject;
        NodeCreater4 = transform.Find("NodeLine4").Find("NodeCreater").gameObject;
        NodeCreater5 = transform.Find("NodeLine5").Find("NodeCreater").gameObject;
        NodeCreater6 = transform.Find("NodeLine6").Find("NodeCreater").gameObject;
    }

    void Start()
    {
        NodeListRaw = new List<GameObject>();
        NodeListSetted = new List<GameObject>();
    }

    public void MessageGetter(string message)
    {
        if (message == "CreateByEditMode")
        {
            // Trim strips any run of 'R', 'A' and 'W' characters from both ends of the clip name,
            // not just one suffix. '#1' is then appended to name the editor chart.
            char[] charsToTrim = { 'R','A', 'W'};
            string mapName=MAP.audioSource.clip.name.Trim(charsToTrim)+"#1";

            // This is a quarter of a beat in seconds: at 120 BPM, 60 / 120 / 4 = 0.125.
            bpmNodeTime = 60 / MAP.curBPM / 4;
            mapper = transform.Find("Mapper").GetComponent<MAP>();
            mapper.create = true;

            EditMode = true;
            GO = false;
            Diss = false;
            map = csvReader.readCSVbyCustom(mapName);
            // The counts and nodeMeshList are one shorter than the list of chart rows.
            MAP.NodeSum = map.Count - 1;
            nodeMeshList = new GameObject[map.Count - 1];
            CreateNodeRaw();
            // "Preview" goes to the mapper straight away, but the editor's "createDone" comes
            // later, from Update.
            mapper.MessageGetter("Preview");
        }

        if (message == "Create")
        {
            EditMode = false;
            bpmNodeTime = 60 / StateControl.curBPM / 4;
            GO = false;
            Diss = false;
            // "Create" and "CreateByCustom" differ only in which CSVReader method loads
            // Settings.curMapName. Both keep Settings for the later "complete" message.
            map = csvReader.readCSV(Settings.curMapName);
            settings = GetComponent<Settings>();
            Settings.NodeCount = map.Count - 1;
            nodeMeshList = new GameObject[map.Count - 1];
            CreateNodeRaw();
        }
        if (message == "CreateByCustom")
        {
            EditMode = false;
            bpmNodeTime = 60 / StateControl.curBPM / 4;
            GO = false;
            Diss = false;
            settings = GetComponent<Settings>();
            map = csvReader.readCSVbyCustom(Settings.curMapName);
            Settings.NodeCount = map.Count - 1;
            nodeMeshList = new GameObject[map.Count - 1];
            CreateNodeRaw();
        }

        if (message == "go")
        {
            GO = true;
        }

        if (message == "Pause")
        {
            GO = false;
            // Pausing only stops new notes from being started; notes already moving check GO
            // themselves.
            Resources.UnloadUnusedAssets();
        }

        if (message == "Back")
        {
            // Diss is set and GO cleared before NodeGo(0), so that call starts nothing and
            // destroys every note, raw or placed.
            GO = false;
            Diss = true;
            if(tapHome!=null)
                tapHome.Clear();
            NodeGo(0);
        }

        if (message == "ReDo")
        {
            GO = false;            
            if(tapHome != null)
                tapHome.Clear();
            // Rewinds the existing notes for a replay without reading the chart again.
            NodeReSet();
        }
    }
    /// <summary>
    /// Instantiates one raw note under RawNodeList for each row before the '9999' row, then places
    /// them. Returns SetNode's result, or false when no chart was read.
    /// </summary>
    bool CreateNodeRaw()
    {
        if (map != null)
        {
            for (int i = 0; i < map.Count; i++)
            {
                // Rows from '9999' onward are not played notes, so creation stops there.
                if ("9999" == map[i][0])//装饰音区
                    break;

                GameObject a = Instantiate(Node, transform.Find("RawNodeList"));
                NodeListRaw.Add(a);
            }
            return SetNode();
        }
        else
            return false;
    }
    /// <summary>
    /// Places notes in chart order, always taking the last entry of NodeListRaw, because CreateNode
    /// removes the entry it uses. A row with no matching lane leaves that raw note for the next
    /// row. Returns true only on reaching the '9999' row, which also starts the timed wait in
    /// Update; without such a row it returns false after all rows.
    /// </summary>
    bool SetNode()
    {
        if (NodeListRaw != null && NodeListRaw.Count > 0)
        {
            for (int i = 0; i < map.Count; i++)
            {
                if ("9999" == map[i][0])//装饰音区节点创建及游戏开始
                {
                    fakeCreate = true;
                    fakeWaitTime = 0;
                    return true;
                }


                //连接map数据与node及生成
                GameObject _NodeMesh = null;
                // 0 uses the chart lane, 1 mirrors it (lane 1 goes to 6), 2 picks a random lane
                // from 1 to 6, and 3 also takes negative types. Only the first non-zero lane of a
                // row is used. The editor always uses the chart lane.
                switch (EditMode ? 0 : StateControl.CurEffect)
                {
                    case 0:
                        for (int i2 = 1; i2 <= 6; i2++)
                        {
                            if (int.Parse(map[i][i2]) > 0)
                            {
                                // Column 0 is the time and columns 1 to 6 are the lanes. For
                                // example, the row "1.5,0,0,2,0,0,0" gives a type-2 note at 1.5 on
                                // lane 3.
                                _NodeMesh = CreateNode(NodeListRaw[NodeListRaw.Count - 1], float.Parse(map[i][0], CultureInfo.InvariantCulture), i2, int.Parse(map[i][i2]));
                                break;
                            }
                        }
                        break;
                    case 1:
                        for (int i2 = 1; i2 <= 6; i2++)
                        {
                            if (int.Parse(map[i][i2]) > 0)
                            {
                                // Lane 2 becomes 5, and lane 3 becomes 4.
                                _NodeMesh = CreateNode(NodeListRaw[NodeListRaw.Count - 1], float.Parse(map[i][0], CultureInfo.InvariantCulture), 6 + 1 - i2, int.Parse(map[i][i2]));
                                break;
                            }
                        }
                        break;
                    case 2:
                        for (int i2 = 1; i2 <= 6; i2++)
                        {
                            if (int.Parse(map[i][i2]) > 0)
                            {
                                _NodeMesh = CreateNode(NodeListRaw[NodeListRaw.Count - 1], float.Parse(map[i][0], CultureInfo.InvariantCulture), Random.Range(1, 7), int.Parse(map[i][i2]));
                                break;
                            }
                        }
                        break;
                    case 3:
                        for (int i2 = 1; i2 <= 6; i2++)
                        {
                            if (int.Parse(map[i][i2]) != 0)
                            {
                                _NodeMesh = CreateNode(NodeListRaw[NodeListRaw.Count - 1], float.Parse(map[i][0], CultureInfo.InvariantCulture), i2, int.Parse(map[i][i2]));
                                break;
                            }
                        }
                        break;
                }

                // Null is stored when no lane in the row qualifies.
                nodeMeshList[i] = _NodeMesh;

                if (EditMode)
                {
                    // This is a progress count of placed rows, kept for the editor or for play.
                    MAP.curNodeCount=i + 1;
                }
                else
                {
                    Settings.curNodeCount=i + 1;
                }
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Once SetNode reaches the '9999' row, waits 2 seconds in the editor or 3.5 seconds in play.
    /// It then reports completion once and clears fakeCreate, so the message is never repeated.
    /// </summary>
    void Update()
    {
        if (fakeCreate)
        {
            fakeWaitTime+=Time.deltaTime;

            if (EditMode)
            {
                if (fakeWaitTime >= 2)
                {
                    mapper.MessageGetter("createDone");
                    fakeWaitTime = 2;
                    Resources.UnloadUnusedAssets();
                    fakeCreate = false;
                }
            }
            else
            {
                if (fakeWaitTime >= 3.5)
                {
                    settings.MessageGetter("complete");
                    fakeWaitTime = 3.5f;
                    Resources.UnloadUnusedAssets();
                    fakeCreate = false;
                }
            }
        }        
    }

    /// <summary>
    /// During play, a note starts once time is within 1/NodeSpeedDiff seconds before its moveTime.
    /// For example, with NodeSpeedDiff 2 and moveTime 10, it starts for any time in [9.5, 10).
    /// Notes whose moveTime has passed are never started here, and notes already going are skipped.
    /// In the editor, every note is instead positioned from MAP.curTime.
    /// </summary>
    public void NodeGo(float time)
    {
        if (GO)
        {
            for (int i = 0; i < NodeListSetted.Count; i++)
            {
                if (EditMode)
                {
                    NodeListSetted[i].GetComponent<NodeMoveEdit>().Move(MAP.curTime);
                }
                else
                {
                    float diffTime;
                    diffTime = NodeListSetted[i].GetComponent<NodeMove>().moveTime - time;
                    bool Go = NodeListSetted[i].GetComponent<NodeMove>().Go;

                    if (diffTime > 0 && diffTime <= (1 / NodeSpeedDiff) && !Go)
                    {
                        NodeListSetted[i].GetComponent<NodeMove>().Go = true;
                        // The note's speed comes from the same factor that sized the start window,
                        // so it reaches its target at moveTime.
                        NodeListSetted[i].GetComponent<NodeMove>().factor = NodeSpeedDiff;
                    }                     
                }
            }
        }

        if (Diss)
        {
            for (int i = 0; i < NodeListSetted.Count; i++)
            {
                try
                {
                    Destroy(NodeListSetted[i]);
                }
                catch (System.ArgumentOutOfRangeException e)
                {
                    Debug.Log(e);
                }
            }

            // Raw notes that no row used go too, so they do not pile up over loads.
            for (int i = 0; i < NodeListRaw.Count; i++)
                Destroy(NodeListRaw[i]);
            // Clearing the list keeps the next CreateNodeRaw from reusing destroyed objects.
            NodeListRaw.Clear();

            Diss = false;
            NodeListSetted.Clear();
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Rewinds every placed note and, on the last one, sends "complete" to the mapper or to
    /// Settings. With no placed notes, no message is sent.
    /// </summary>
    public void NodeReSet()
    {
        for (int i = 0; i < NodeListSetted.Count; i++)
        {

            if (EditMode)
            {
                if (NodeListSetted[i].GetComponent<NodeMoveEdit>().InitPos.z > 0.5f)
                {
                    NodeListSetted[i].GetComponent<NodeMoveEdit>().Init();
                }
                else
                {
                    NodeListSetted[i].GetComponent<NodeMoveEdit>().Init();
                }
            }
            else
            {
                // Notes that NodeMove.Hit deactivated are shown again before being rewound.
                NodeListSetted[i].gameObject.SetActive(true);
                NodeListSetted[i].GetComponent<NodeMove>().Init();
            }

            if (i == NodeListSetted.Count - 1 && EditMode)
            {
                mapper.MessageGetter("complete");
                break;
            }
            else if (i == NodeListSetted.Count - 1 && !EditMode)
            {
                settings.MessageGetter("complete");
                break;
            }
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Turns a raw note into a note on lane LineNum. It reparents the note beside that lane's spawn
    /// point, tags it by type, moves it from NodeListRaw to NodeListSetted, and sets its mover's
    /// position, scale and timing. A LineNum outside 1 to 6 leaves NodeCreater null, and the
    /// reparenting then throws.
    /// </summary>
    public GameObject CreateNode(GameObject RawNode, float moveTime, int LineNum, int type)
    {
        GameObject NodeCreater=null;
        switch(LineNum)
        {
            case 1:
                NodeCreater = NodeCreater1;
                break;
            case 2:
                NodeCreater = NodeCreater2;
                break;
            case 3:
                NodeCreater = NodeCreater3;
                break;
            case 4:
                NodeCreater = NodeCreater4;
                break;
            case 5:
                NodeCreater = NodeCreater5;
                break;
            case 6:
                NodeCreater= NodeCreater6;
                break;
        }

        RawNode.transform.parent = NodeCreater.transform.parent;

        // Type 1 is a tap note, and any type above 1 is a long note whose length scales with the
        // type. Type 0 or below keeps the prefab's tag.
        if (type == 1)
        {
            RawNode.tag = "Node";
        }
        else if (type > 1)
        {
            RawNode.tag = "LongNode";
        }
        NodeListSetted.Add(RawNode);
        if (NodeListRaw.Contains(RawNode))
        {
            NodeListRaw.Remove(RawNode);
        }

        if (EditMode)
        {
            RawNode.GetComponent<NodeMoveEdit>().NodeType = type;
            // NodeNum is the 1-based order of placement.
            RawNode.GetComponent<NodeMoveEdit>().NodeNum = NodeListSetted.Count;
            RawNode.GetComponent<NodeMoveEdit>().curNodeLine = LineNum;
        }
        else
        {
            RawNode.GetComponent<NodeMove>().NodeType = type;
            RawNode.GetComponent<NodeMove>().NodeNum = NodeListSetted.Count;
            RawNode.GetComponent<NodeMove>().curNodeLine = LineNum;
        }

        RawNode.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        if (EditMode)
        {
            // In the editor, each type unit is 0.039 long.
            RawNode.transform.localScale = new Vector3(0.75f, 1f, 0.039f *type);
            RawNode.GetComponent<NodeMoveEdit>().editMode = true;
            RawNode.GetComponent<NodeMoveEdit>().scoreTarget = NodeCreater.transform.parent.Find("EndLine").gameObject;
            RawNode.GetComponent<NodeMoveEdit>().missTarget = NodeCreater.transform.parent.Find("MissPosition").gameObject;

            NodeSpeedDiff = 1f;
        }
        else
        {
            RawNode.GetComponent<NodeMove>().scoreTarget = NodeCreater.transform.parent.Find("TapPosition").gameObject;
            RawNode.GetComponent<NodeMove>().missTarget = NodeCreater.transform.parent.Find("MissPosition").gameObject;

            // For example, a NodeSpeedFactor of 8 gives 2, so notes take 0.5 seconds to fall.
            NodeSpeedDiff = StateControl.NodeSpeedFactor * 0.25f;

            if(type >1)
                RawNode.transform.localScale = new Vector3(0.75f, 1f, 0.013f * type * NodeSpeedDiff);
            else
                RawNode.transform.localScale = new Vector3(0.75f, 1f, 0.013f);
        }

        if (EditMode)
        {
            RawNode.GetComponent<NodeMoveEdit>().moveTime = moveTime-4;
            // The editor lays notes out by time, using the spawn z as the step per second. A note
            // at 6 seconds sits at 2 × spawn z, plus half its length.
            RawNode.GetComponent<NodeMoveEdit>().InitPos = new Vector3(0, 0.5f, NodeCreater.transform.localPosition.z * (moveTime - 4) + RawNode.transform.localScale.z/2);
            RawNode.transform.localPosition = RawNode.GetComponent<NodeMoveEdit>().InitPos;
            RawNode.GetComponent<NodeMoveEdit>().InitScale = RawNode.transform.localScale;
        }
        else
        {
            // Timing is stretched by a thousandth per DropDelayFactor unit: a factor of 10 turns
            // 20 seconds into 20.2.
            RawNode.GetComponent<NodeMove>().moveTime = moveTime * (1f + StateControl.DropDelayFactor * 0.001f);
            RawNode.GetComponent<NodeMove>().InitPos.x = 0;
            RawNode.GetComponent<NodeMove>().InitPos.y = 0.5f;
            // Adding half the length puts one end of the note on the spawn point, since the
            // position is the note's centre.
            RawNode.GetComponent<NodeMove>().InitPos.z = NodeCreater.transform.localPosition.z + RawNode.transform.localScale.z/2;
            RawNode.transform.localPosition = RawNode.GetComponent<NodeMove>().InitPos;
            RawNode.GetComponent<NodeMove>().InitScale = RawNode.transform.localScale;
        }

        if (EditMode)
        {
            RawNode.GetComponent<NodeMoveEdit>().TartgetScale.x = RawNode.transform.localScale.x;
            RawNode.GetComponent<NodeMoveEdit>().TartgetScale.y = RawNode.transform.localScale.y;
            RawNode.GetComponent<NodeMoveEdit>().TartgetScale.z = 0.039f;
            RawNode.GetComponent<NodeMoveEdit>().StartSet();
        }
        else
        {
            RawNode.GetComponent<NodeMove>().TartgetScale.x = RawNode.transform.localScale.x;
            RawNode.GetComponent<NodeMove>().TartgetScale.y = RawNode.transform.localScale.y;
            RawNode.GetComponent<NodeMove>().TartgetScale.z = 0.013f;
            // StartSet runs last because it reads the InitPos, scale and missTarget set above.
            RawNode.GetComponent<NodeMove>().StartSet();
        }

        return RawNode;
    }

    private void Reset(float movetime)
    {

    }
}
