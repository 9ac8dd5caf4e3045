/*
 * Runs a six-lane chart editor. In record mode it counts down, plays the chosen song and turns the
 * S, D, F, J, K, L keys or lane touches into timed rows; Done snaps those rows to a quarter-beat
 * grid and hands them to the CSV writer. In preview mode it replays a saved map through
 * NodeCreater and lets one selected note be added, found, moved, resized or deleted. MessageGetter
 * and the edit methods change curState, previewMode, record and the UI, and Update reads those
 * flags each frame to run countdowns, playback progress, tap capture and the save check. Preview
 * edits change both the note objects in NodeCreater.NodeListSetted and the rows of
 * NodeCreater.map, where a note's row sits at index NodeNum - 1, so inserts and deletes must keep
 * numbers and rows in step. checkMapExist runs at start and whenever the song changes or the
 * screen returns to STOP, because it sets the clip, BPM and grid step that the other methods read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;
using System.IO;
using System;
using System.Globalization;


/// <summary>
/// Start finds its parts by name. This object needs an AudioSource, a TapGetter, a Fading component
/// and a child named CsvWritter. Its parent needs a NodeCreater component and children NodeLine1 to
/// NodeLine6, each with a TapAera child.
/// </summary>
public class MAP : MonoBehaviour

{

    // Main Component
    public static AudioSource audioSource = null;

    private CSVwriter csvWriter;
    private TapGetter tapGetter;

    public GameObject counterText;
    public GameObject loadingText;
    public GameObject LoadingBar;

    //Note Find and Highlight
    private GameObject[] TrackList;
    /// <summary>
    /// Pool of pre-node markers, 20 per lane, created once in Start. Update starts an idle marker
    /// for each recorded tap. If all 20 markers in a lane are moving, the lane keeps its request
    /// until one is free.
    /// </summary>
    private GameObject[,] PreNodeListSetted;
    public GameObject PreNode;

    public GameObject DoneButton;
    public GameObject StartButton;
    public GameObject StopButton;

    public GameObject MenuButton;

    public GameObject MusicUpButton;
    public GameObject MusicDownButton;

    // NodeData Aera
    public GameObject NodeDataText;
    public GameObject LocateChange;
    public GameObject LengthChange;

    public GameObject PreviewButton;

    public GameObject Scrollbar;

    public GameObject NewNodeButton;
    public GameObject DeleteNodeButton;

    public GameObject InputNodeDataText;
    public GameObject InputTimeAera;
    public GameObject InputNodeLineAera;
    public GameObject InputLengthAera;
    public GameObject InputDataButton;
    public GameObject GiveUpDataButton;

    public GameObject PreviewFindNodeButton;
    public GameObject PreviewStartButton;
    public GameObject PreviewStopButton;
    public GameObject PreviewSaveButton;

    /// <summary>
    /// Holds the wanted time for a new note, or the search time in find mode, parsed from the input
    /// panel; -1 marks an empty field. On confirm of a new note, it is replaced by a snapped grid
    /// time plus 4.
    /// </summary>
    private float CreateNodeTime;
    /// <summary>
    /// Grid step in seconds, a quarter of one beat, set by checkMapExist from the song's BPM.
    /// </summary>
    private float bpmNodeTime;

    //Music

    private int curSelectAudioNum;

    //Node

    private int CreateNodeLine;
    /// <summary>
    /// Holds the length for a new note (1 to 200) or, in find mode, the NodeNum to look for; -1
    /// marks an empty field.
    /// </summary>
    private int CreateNodeLength;

    // State

    [SerializeField]
    private int[] NodeCounterList;
    /// <summary>
    /// Holds a StateEnum value cast to int. Its default of 0 is STOP, so a fresh component starts
    /// in STOP.
    /// </summary>
    public int curState;

    /// <summary>
    /// True while a recording take runs, countdown included. Update reads taps and keys only while
    /// this is set.
    /// </summary>
    private bool record;
    /// <summary>
    /// Set by the CsvWritter message. Update then checks each frame for the written file until it
    /// exists.
    /// </summary>
    private bool saving;
    /// <summary>
    /// Set only around the ScrollBarChangeTime(4) call in InputDataCheck_AddOrFind. That lets case
    /// 4 run, while case 1 (which needs it false) stays off during the jump.
    /// </summary>
    private bool FindOrNew;
    /// <summary>
    /// True while preview playback runs, countdown included; Button_Start in PREVIEW toggles it.
    /// </summary>
    public bool previewMode;
    public bool create;

    /// <summary>
    /// Stored in curState as ints, so the declared order fixes the numbers: STOP 0, START 1, PAUSE
    /// 2, PREVIEW 3, NEWNODE 4, FINDNODE 5.
    /// </summary>
    private enum StateEnum
    {
        STOP,
        START,
        PAUSE,
        PREVIEW,
        NEWNODE,
        FINDNODE,
    };

    /// <summary>
    /// One flag per lane, set to 1 by a tap or key and cleared when Update writes that lane's row.
    /// Several taps in one lane before the write give only one row.
    /// </summary>
    private int[] RecordKeyInList;
    /// <summary>
    /// Recorded rows, each a time string followed by six lane cells of 0 or 1. Button_Stop clears
    /// it and Button_Done rewrites and sorts it.
    /// </summary>
    private List<List<string>> csv = new List<List<string>>();

    public Text musicText;

    /// <summary>
    /// Row 0 marks a lane touched this frame; row 1 marks a lane that still needs a pre-node
    /// started. Update sets and clears both rows.
    /// </summary>
    private bool[,] t_Move;
    /// <summary>
    /// Last scrollbar value handled by ScrollBarChangeTime(1), so a call with the same value does
    /// nothing.
    /// </summary>
    private float lastValue;

    /// <summary>
    /// Holds the previous clip only while checkMapExist runs, so it can be unloaded after the new
    /// clip loads.
    /// </summary>
    private AudioClip lastAudioClip;

    //NodeEdit

    public string[] MusicNameList;
    /// <summary>
    /// File name stem without extension. Button_Done sets it and Update builds the save-check path
    /// from it.
    /// </summary>
    public static string mapName;
    /// <summary>
    /// Playhead in seconds. Update copies it from the audio while playing; scrolling, Stop and Menu
    /// set it directly.
    /// </summary>
    public static float curTime;
    private float[] musicBPMList;
    public static float curBPM;
    public static int curNodeCount;
    /// <summary>
    /// Total shown after the progress count while notes are being created in Update.
    /// </summary>
    public static int NodeSum;
    private NodeCreater NodeCreater;
    public NodeMoveEdit curEditNode;

    /// <summary>
    /// Makes Update call Play once per start. After that first Play it is false, and audio that is
    /// not playing while it is false means the clip has ended.
    /// </summary>
    private bool playOnce = true;
    /// <summary>
    /// Seconds left before playback, reduced by frame time in Update. A paused take resumes after 3
    /// seconds and preview starts after 1.
    /// </summary>
    private float countDown = 3;


    // Start is called before the first frame update
    void Start()
    {
        // The lookups below use fixed child and sibling names; a name that is missing leaves Find
        // returning null and the next call throws.
        audioSource = GetComponent<AudioSource>();
        csvWriter = transform.Find("CsvWritter").GetComponent<CSVwriter>();
        // Lane index 0 to 5 matches NodeLine1 to NodeLine6 in TrackList, t_Move, NodeCounterList,
        // RecordKeyInList and the pre-node pool.
        TrackList = new GameObject[6];
        TrackList[0] = transform.parent.Find("NodeLine1").Find("TapAera").gameObject;
        TrackList[1] = transform.parent.Find("NodeLine2").Find("TapAera").gameObject;
        TrackList[2] = transform.parent.Find("NodeLine3").Find("TapAera").gameObject;
        TrackList[3] = transform.parent.Find("NodeLine4").Find("TapAera").gameObject;
        TrackList[4] = transform.parent.Find("NodeLine5").Find("TapAera").gameObject;
        TrackList[5] = transform.parent.Find("NodeLine6").Find("TapAera").gameObject;

        t_Move = new bool[2, 6];
        t_Move[0, 0] = false; t_Move[0, 1] = false; t_Move[0, 2] = false;
        t_Move[0, 3] = false; t_Move[0, 4] = false; t_Move[0, 5] = false;
        t_Move[1, 0] = false; t_Move[1, 1] = false; t_Move[1, 2] = false;
        t_Move[1, 3] = false; t_Move[1, 4] = false; t_Move[1, 5] = false;

        NodeCounterList = new int[6];
        NodeCounterList[0] = 0; NodeCounterList[1] = 0; NodeCounterList[2] = 0;
        NodeCounterList[3] = 0; NodeCounterList[4] = 0; NodeCounterList[5] = 0;

        // MusicNameList and musicBPMList are parallel arrays: index i gives the title shown and
        // the BPM used for the clip that checkMapExist loads for i.
        MusicNameList = new string[7];

        musicBPMList = new float[7];
        MusicNameList[0] = "カナリアスキップ";
        MusicNameList[1] = "時計図書館";
        MusicNameList[2] = "Little_Tipsy";
        MusicNameList[3] = "Gidayou";
        MusicNameList[4] = "Spring_Wind";
        MusicNameList[5] = "妖怪バトル！！";
        MusicNameList[6] = "傾き屋根から見た景色";

        musicBPMList[0] = 135f;
        musicBPMList[1] = 120f;
        musicBPMList[2] = 95f;
        musicBPMList[3] = 130f;
        musicBPMList[4] = 94f;
        musicBPMList[5] = 160f;
        musicBPMList[6] = 98f;

        // Counter readout starts blank; the countdown and progress text fill it later.
        counterText.GetComponent<Text>().text = string.Empty;



        tapGetter = GetComponent<TapGetter>();

        musicText.text = MusicNameList[curSelectAudioNum];

        // Done stays grey until Update sees a take finish.
        DoneButton.GetComponent<Button>().interactable = false;
        DoneButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;




        // Pool of 6 lanes by 20 markers; 20 is the most pre-nodes one lane can have moving at
        // once.
        PreNodeListSetted = new GameObject[6, 20];

        NodeDataText.SetActive(false);
        LocateChange.SetActive(false);
        LengthChange.SetActive(false);
        NewNodeButton.SetActive(false);
        DeleteNodeButton.SetActive(false);
        Scrollbar.SetActive(false);
        InputDataButton.SetActive(false);
        GiveUpDataButton.SetActive(false);
        InputNodeDataText.SetActive(false);
        InputTimeAera.SetActive(false);
        InputNodeLineAera.SetActive(false);
        InputLengthAera.SetActive(false);
        PreviewFindNodeButton.SetActive(false);
        PreviewStartButton.SetActive(false);
        PreviewStopButton.SetActive(false);
        PreviewSaveButton.SetActive(false);
        // Start, Stop, Menu and the song arrows stay off until checkMapExist below turns them on
        // after loading the clip.
        MenuButton.GetComponent<Button>().interactable = false;
        StopButton.GetComponent<Button>().interactable = false;
        StartButton.GetComponent<Button>().interactable = false;  
        MusicUpButton.GetComponent<Button>().interactable = false;
        MusicDownButton.GetComponent<Button>().interactable = false;

        this.RecordKeyInList = new int[6];

        this.NodeCreater = transform.parent.GetComponent<NodeCreater>();

        // Each marker is created as a child of its lane's TapAera, so it sits in that lane's local
        // space.
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 20; j++)
            {
                this.PreNodeListSetted[i, j] = Instantiate(this.PreNode, this.TrackList[i].transform);
            }
        }

        audioSource.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;

        // Loads the clip and BPM for index 0 and turns the controls disabled above back on.
        checkMapExist();

        // Android gets 30 fps, 2x anti-aliasing and no screen sleep; other platforms get 60 fps
        // with vsync and 8x anti-aliasing.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.targetFrameRate = 30;
            QualitySettings.antiAliasing = 2;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            Application.targetFrameRate = 60;
            QualitySettings.vSyncCount = 1;
            QualitySettings.antiAliasing = 8;
        }
    }

    /// <summary>
    /// Losing focus sends Button_Start in two cases. During a running take (record set, no preview)
    /// START goes to PAUSE. During preview playback it pauses the preview. A stopped or paused take
    /// has record false, so a focus change does not start it.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus == false)
        {
            if (previewMode == false && record == true)
            {
                MessageGetter("Button_Start");
            }
            if (previewMode && !record)
            {
                MessageGetter("Button_Start");
            }
        }
    }

    /// <summary>
    /// Applies the song at curSelectAudioNum: title, BPM, grid step and clip. It then enables
    /// Preview only if a saved map file for that song exists. Example at index 0: BPM 135 gives a
    /// step of 60 / 135 / 4 ≈ 0.1111 s.
    /// </summary>
    private void checkMapExist()
    {
        musicText.text = MusicNameList[curSelectAudioNum];
        curBPM = musicBPMList[curSelectAudioNum];
        bpmNodeTime = 60 / curBPM / 4;


        // Number used in both the clip and map file names: index 0 gives 9088 and index 6 gives
        // 9094.
        int MapNum = 9100 + curSelectAudioNum - 12;
        if (audioSource.clip != null)
        {
            lastAudioClip = audioSource.clip;
        }

        // Resources.Load returns null when no asset has this path, and the cast keeps it null.
        string audioPath = "Sounds/" + MapNum + "aRAW";
        audioSource.clip = Resources.Load(audioPath) as AudioClip;

        // This is the same stem that Button_Done writes. The clip name 9088aRAW, trimmed of R, A
        // and W, becomes 9088a, and #1 is added.
        string path = Application.persistentDataPath + MapNum + "a#1.csv";

        if (File.Exists(path))
        {
            PreviewButton.GetComponent<Button>().interactable = true;
            PreviewButton.transform.Find("Text").GetComponent<Text>().color = Color.white;
        }
        else
        {
            PreviewButton.GetComponent<Button>().interactable = false;
            PreviewButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;
        }



        // These checks only turn controls on, so the song arrows and record buttons stay enabled
        // after each song change.
        if (!StopButton.GetComponent<Button>().interactable)
        {
            StopButton.GetComponent<Button>().interactable = true;
        }
        if (!StartButton.GetComponent<Button>().interactable)
        {
            StartButton.GetComponent<Button>().interactable = true;
        }
        if (!MenuButton.GetComponent<Button>().interactable)
        {
            MenuButton.GetComponent<Button>().interactable = true;
        }
        if (!MusicUpButton.GetComponent<Button>().interactable)
        {
            MusicUpButton.GetComponent<Button>().interactable = true;
        }
        if (!MusicDownButton.GetComponent<Button>().interactable)
        {
            MusicDownButton.GetComponent<Button>().interactable = true;
        }
        // Unloads the clip this song replaced; the same song loads the same clip, which stays.
        if (lastAudioClip != audioSource.clip)
            Resources.UnloadAsset(lastAudioClip);
        lastAudioClip = null;
    }

    /// <summary>
    /// Rewrites the selected note's row in NodeCreater.map from its time, lane and length, enables
    /// Save and refreshes the info text. The row is moveTime + 4 in invariant culture, then six
    /// cells holding NodeType in the note's lane and 0 elsewhere. Example: moveTime 6, lane 2,
    /// length 3 gives 10,0,3,0,0,0,0.
    /// </summary>
    private void changeMapLine()
    {
        List<string> curMapLine = new List<string>();
        curMapLine.Add((curEditNode.moveTime + 4).ToString(CultureInfo.InvariantCulture));
        for (int j = 1; j <= 6; j++)
        {
            if (j == curEditNode.curNodeLine)
            {
                curMapLine.Add(curEditNode.NodeType.ToString());
            }
            else
            {
                curMapLine.Add("0");
            }
        }
        // The row index is NodeNum - 1, so NodeNum must match the map order after every insert or
        // delete.
        NodeCreater.map[curEditNode.NodeNum - 1] = curMapLine;
        PreviewSaveButton.GetComponent<Button>().interactable = true;

        NodeDataText.GetComponent<Text>().text = "MoveTime : " + curEditNode.moveTime.ToString("F4") + "\nNodeLine : "
          + curEditNode.curNodeLine + "\nNodeNum : " + curEditNode.NodeNum + "\nLength : "
          + curEditNode.NodeType + "\nNodeSum : " + curNodeCount;
    }

    /// <summary>
    /// Seeks the preview while the audio is stopped. Value 1 reads the scrollbar; 2 and 3 nudge the
    /// bar by 0.05 and rerun 1. Value 4 jumps to the bar value set by InputDataCheck_AddOrFind and
    /// arms the edit buttons.
    /// </summary>
    public void ScrollBarChangeTime(int value)
    {
        if (curState == (int)StateEnum.PREVIEW && audioSource.isPlaying == false)
        {
            float scrollBarValue;
            float changeTime = 0;

            switch (value)
            {
                case 1:
                    // Runs only when no preview run is active and no find or new jump is underway.
                    if (!audioSource.isPlaying && !previewMode && !FindOrNew)
                    {
                        scrollBarValue = Scrollbar.GetComponent<Scrollbar>().value;
                        // Skips calls whose bar value matches the last one handled.
                        if (lastValue != scrollBarValue)
                        {
                            lastValue = scrollBarValue;
                            // The bar value is a fraction of the clip: 0.25 of a 120 s clip seeks
                            // to 30 s.
                            changeTime = scrollBarValue * audioSource.clip.length;
                            curTime = changeTime;

                            // At bar value 1, curTime equals the clip length and fails this check.
                            // The audio and notes then stay put, though the readouts below show
                            // the end.
                            if (curTime < audioSource.clip.length)
                            {
                                audioSource.time = curTime;

                                for (int i = 0; i < NodeCreater.NodeListSetted.Count; i++)
                                {
                                    NodeCreater.NodeListSetted[i].GetComponent<NodeMoveEdit>().ForceMove(curTime);
                                }
                            }

                            if (PreviewStopButton.GetComponent<Button>().interactable == false)
                            {
                                PreviewStopButton.GetComponent<Button>().interactable = true;
                            }

                            // Scrolling drops the selection, and the move and length buttons go
                            // off until a note is chosen again.
                            if (curEditNode != null)
                            {
                                curEditNode.ColorChange(false);
                                curEditNode = null;
                            }

                            if (LocateChange.transform.Find("UpAdd").GetComponent<Button>().interactable == true)
                            {
                                LocateChange.transform.Find("UpAdd").GetComponent<Button>().interactable = false;
                            }
                            if (LocateChange.transform.Find("DownAdd").GetComponent<Button>().interactable == true)
                            {
                                LocateChange.transform.Find("DownAdd").GetComponent<Button>().interactable = false;

                            }
                            if (LocateChange.transform.Find("RightAdd").GetComponent<Button>().interactable == true)
                            {
                                LocateChange.transform.Find("RightAdd").GetComponent<Button>().interactable = false;

                            }
                            if (LocateChange.transform.Find("LeftAdd").GetComponent<Button>().interactable == true)
                            {
                                LocateChange.transform.Find("LeftAdd").GetComponent<Button>().interactable = false;

                            }

                            if (LengthChange.transform.Find("UpAdd").GetComponent<Button>().interactable == true)
                            {
                                LengthChange.transform.Find("UpAdd").GetComponent<Button>().interactable = false;

                            }
                            if (LengthChange.transform.Find("DownAdd").GetComponent<Button>().interactable == true)
                            {
                                LengthChange.transform.Find("DownAdd").GetComponent<Button>().interactable = false;

                            }

                            // Rewrites the blank info text only when it differs. The comparison
                            // uses the note count from before this call.
                            if (NodeDataText.GetComponent<Text>().text != "MoveTime : " + "\nNodeLine : "
                                     + "\nNodeNum : " + "\nLength : " + "\nNodeSum : " + curNodeCount + "\n")
                            {
                                curNodeCount = NodeCreater.NodeListSetted.Count;
                                NodeDataText.GetComponent<Text>().text = "MoveTime : " + "\nNodeLine : "
                                          + "\nNodeNum : " + "\nLength : " + "\nNodeSum : " + curNodeCount + "\n";
                            }

                            counterText.GetComponent<Text>().text = "MusicTime : " + curTime.ToString("F3");
                            // Percent of the clip reached: 30 s of 120 s shows 25.00% and fills a
                            // quarter of the bar.
                            float percent = curTime / audioSource.clip.length * 100f;
                            loadingText.GetComponent<Text>().text = percent.ToString("F2") + "%";
                            LoadingBar.GetComponent<Image>().fillAmount = percent / 100f;
                        }
                    }
                    break;
                case 2:
                    // Adds 0.05 of the bar, which is 6 s on a 120 s clip, then applies the new
                    // value through case 1.
                    Scrollbar.GetComponent<Scrollbar>().value += 0.05f;
                    ScrollBarChangeTime(1);
                    break;
                case 3:
                    Scrollbar.GetComponent<Scrollbar>().value -= 0.05f;
                    ScrollBarChangeTime(1);
                    break;
                case 4:
                    // Works only while FindOrNew is set. It bypasses case 1's lastValue check and
                    // its previewMode check.
                    if (FindOrNew)
                    {
                        scrollBarValue = Scrollbar.GetComponent<Scrollbar>().value;
                        changeTime = scrollBarValue * audioSource.clip.length;
                        curTime = changeTime;
                        if (curTime < audioSource.clip.length)
                        {
                            audioSource.time = curTime;
                        }

                        for (int i = 0; i < NodeCreater.NodeListSetted.Count; i++)
                        {
                            // Notes get changeTime even when it reaches the clip length, although
                            // the audio seek above skips that value.
                            NodeCreater.NodeListSetted[i].GetComponent<NodeMoveEdit>().ForceMove(changeTime);
                        }

                        if (PreviewStopButton.GetComponent<Button>().interactable == false)
                        {
                            PreviewStopButton.GetComponent<Button>().interactable = true;
                        }

                        // Enables the move and length buttons; the only call of case 4 here comes
                        // with a note selected.
                        LocateChange.transform.Find("UpAdd").GetComponent<Button>().interactable = true;
                        LocateChange.transform.Find("DownAdd").GetComponent<Button>().interactable = true;
                        LocateChange.transform.Find("RightAdd").GetComponent<Button>().interactable = true;
                        LocateChange.transform.Find("LeftAdd").GetComponent<Button>().interactable = true;

                        LengthChange.transform.Find("UpAdd").GetComponent<Button>().interactable = true;
                        LengthChange.transform.Find("DownAdd").GetComponent<Button>().interactable = true;

                        counterText.GetComponent<Text>().text = "MusicTime : " + curTime.ToString("F3");
                        float percent = curTime / audioSource.clip.length * 100f;
                        loadingText.GetComponent<Text>().text = percent.ToString("F2") + "%";
                        LoadingBar.GetComponent<Image>().fillAmount = percent / 100f;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Drives the input panel for new and find. 0 closes the panel and returns to PREVIEW, 1
    /// confirms, and 2 checks the fields as they change. In find mode, 3 clears the length field
    /// and 4 clears the time field.
    /// </summary>
    public void InputDataCheck_AddOrFind(int State)
    {

        switch (State)
        {
            case 0:

                InputTimeAera.GetComponent<InputField>().text = string.Empty;
                InputNodeLineAera.GetComponent<InputField>().text = string.Empty;
                InputLengthAera.GetComponent<InputField>().text = string.Empty;

                InputDataButton.GetComponent<Button>().interactable = false;
                InputDataButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;

                InputDataButton.SetActive(false);
                InputTimeAera.SetActive(false);
                InputNodeLineAera.SetActive(false);
                InputLengthAera.SetActive(false);
                InputNodeDataText.SetActive(false);
                GiveUpDataButton.SetActive(false);

                NewNodeButton.GetComponent<Button>().interactable = true;
                PreviewFindNodeButton.GetComponent<Button>().interactable = true;
                PreviewStartButton.GetComponent<Button>().interactable = true;
                Scrollbar.GetComponent<Scrollbar>().interactable = true;
                Scrollbar.transform.Find("UpAdd").GetComponent<Button>().interactable = true;
                Scrollbar.transform.Find("DownAdd").GetComponent<Button>().interactable = true;
                curState = (int)StateEnum.PREVIEW;
                // With a note chosen, the view jumps to four of NodeCreater's grid steps before
                // it, or to 0 if that would be negative. Example: moveTime 10 and step 0.125 give
                // 9.5 s, so the bar is set to 9.5 divided by the clip length.
                if (curEditNode != null)
                {
                    // Set only for the case 4 call and reset right after, so a later drag goes
                    // through case 1.
                    FindOrNew = true;
                    if ((curEditNode.moveTime - NodeCreater.bpmNodeTime * 4) > 0)
                    {
                        Scrollbar.GetComponent<Scrollbar>().value = (curEditNode.moveTime - NodeCreater.bpmNodeTime * 4) / audioSource.clip.length;
                    }
                    else
                    {
                        Scrollbar.GetComponent<Scrollbar>().value = 0;
                    }
                    ScrollBarChangeTime(4);
                    FindOrNew = false;
                }
                break;
            case 1:
                curEditNode = null;
                // New note: the typed time snaps to the nearest grid step, a tie going to the
                // later step, and 4 is added. Example at 120 BPM (step 0.125): 1.06 s is 8.48
                // steps, 0.48 below and 0.52 above, so step 8 wins and the time becomes 5.0.
                if (curState == (int)StateEnum.NEWNODE)
                {
                    NodeCreater.EditMode = true;
                    int steps = (int)(CreateNodeTime / bpmNodeTime);
                    float exactSteps = CreateNodeTime / bpmNodeTime;
                    float distanceBelow = exactSteps - steps;
                    float distanceAbove = steps + 1 - exactSteps;
                    if (distanceAbove > distanceBelow)//cut up
                    {
                        CreateNodeTime = bpmNodeTime * steps + 4;
                    }
                    else//cut down
                    {
                        CreateNodeTime = bpmNodeTime * (steps + 1) + 4;
                    }
                    // The new object is created under this object and handed to
                    // NodeCreater.CreateNode with the snapped time, lane and length.
                    GameObject obj = Instantiate(NodeCreater.Node, transform);
                    curEditNode = NodeCreater.CreateNode(obj, CreateNodeTime, CreateNodeLine, CreateNodeLength).GetComponent<NodeMoveEdit>();

                    // NodeNum is the list count after CreateNode returns; changeMapLine later
                    // writes its row at NodeNum - 1.
                    curEditNode.NodeNum = NodeCreater.NodeListSetted.Count;
                    List<string> newMapLine = new List<string>();
                    // This first cell uses the current culture; changeMapLine below rewrites row
                    // NodeNum - 1 with invariant formatting.
                    newMapLine.Add(curEditNode.moveTime.ToString());

                    for (int j = 1; j <= 6; j++)
                    {
                        if (j == curEditNode.curNodeLine)
                        {
                            newMapLine.Add(curEditNode.NodeType.ToString());
                        }
                        else
                        {
                            newMapLine.Add("0");
                        }
                    }
                    NodeCreater.map.Add(newMapLine);

                    // Keeps the 9999 end row last. The new row takes the marker's slot and the
                    // marker moves to the next slot, which is the row just appended if the marker
                    // was last. Example: a, b, 9999 becomes a, b, 9999, n and then a, b, n, 9999.
                    for (int j = 0; j < NodeCreater.map.Count; j++)
                    {
                        if (NodeCreater.map[j][0] == "9999")
                        {
                            List<string> EndMap = new List<string>();
                            EndMap.Add("9999");
                            this.NodeCreater.map[j] = newMapLine;
                            this.NodeCreater.map[j + 1] = EndMap;
                            break;
                        }
                    }

                    // Removes only the first row whose time cell is empty.
                    for (int j = 0; j < this.NodeCreater.map.Count; j++)
                    {
                        if (NodeCreater.map[j][0] == string.Empty)
                        {
                            NodeCreater.map.RemoveAt(j);
                            break;
                        }
                    }

                    changeMapLine();
                    curNodeCount = NodeCreater.NodeListSetted.Count;
                    NodeDataText.GetComponent<Text>().text = "MoveTime : " + curEditNode.moveTime.ToString("F4") + "\nNodeLine : "
                       + curEditNode.curNodeLine + "\nNodeNum : "
                       + curEditNode.NodeNum + "\nLength : " + curEditNode.NodeType + "\nNodeSum : " + curNodeCount;
                }
                else if (curState == (int)StateEnum.FINDNODE)
                {
                    curEditNode = null;
                    // A time search wins when a time was entered; a NodeNum search runs only when
                    // the time is 0 or less.
                    if (CreateNodeTime > 0)
                    {
                        curNodeCount = NodeCreater.NodeListSetted.Count;
                        for (int j = 0; j < NodeCreater.NodeListSetted.Count; j++)
                        {
                            // Tolerance is 0.5 s either side. The first match in list order is
                            // taken, which need not be the nearest note.
                            if (Mathf.Abs(NodeCreater.NodeListSetted[j].GetComponent<NodeMoveEdit>().moveTime - CreateNodeTime) <= 0.5f)
                            {
                                curEditNode = NodeCreater.NodeListSetted[j].GetComponent<NodeMoveEdit>();
                                break;
                            }
                            if (curEditNode != null)
                            {
                                curEditNode.ColorChange(false);
                            }
                        }
                    }
                    else if (CreateNodeLength > 0)
                    {
                        // In find mode the length field holds a NodeNum, matched exactly against
                        // each note's number.
                        for (int j = 0; j < NodeCreater.NodeListSetted.Count; j++)
                        {
                            if (NodeCreater.NodeListSetted[j].GetComponent<NodeMoveEdit>().NodeNum == CreateNodeLength)
                            {
                                curEditNode = NodeCreater.NodeListSetted[j].GetComponent<NodeMoveEdit>();
                                NodeDataText.GetComponent<Text>().text = "MoveTime : " + curEditNode.moveTime.ToString("F4")
                                    + "\nNodeLine : " + curEditNode.curNodeLine + "\nNodeNum : " + curEditNode.NodeNum
                                    + "\nLength : " + curEditNode.NodeType + "\nNodeSum : " + curNodeCount;
                                curNodeCount = NodeCreater.NodeListSetted.Count;
                                break;
                            }
                        }
                    }
                }
                // Highlights the new or found note and shows its data; with no match every field
                // reads None.
                if (curEditNode != null)
                {
                    curEditNode.ColorChange(true);
                    NodeDataText.GetComponent<Text>().text = "MoveTime : " + curEditNode.moveTime.ToString("F4")
                       + "\nNodeLine : " + curEditNode.curNodeLine + "\nNodeNum : " + curEditNode.NodeNum
                       + "\nLength : " + curEditNode.NodeType + "\nNodeSum : " + curNodeCount;
                }
                else
                {
                    NodeDataText.GetComponent<Text>().text = "MoveTime : None" + "\nNodeLine : None"
                       + "\nNodeNum : None" + "\nLength : None" + "\nNodeSum : " + curNodeCount + "\n";
                }
                // Closes the panel. With a note selected, case 0 also scrolls the view to it.
                InputDataCheck_AddOrFind(0);
                break;
            case 2:
                if (curState == (int)StateEnum.NEWNODE)
                {
                    // All three fields are reparsed on each change. An empty field becomes -1 so
                    // it fails the range check below.
                    string timeValue = InputTimeAera.transform.GetComponent<InputField>().text;
                    string NodeLine = InputNodeLineAera.transform.GetComponent<InputField>().text;
                    string Length = InputLengthAera.transform.GetComponent<InputField>().text;

                    if (timeValue != string.Empty)
                    {
                        // Text that is not a number yet, such as "-" or ".", reads as 0, which is
                        // out of range.
                        float.TryParse(timeValue, out CreateNodeTime);
                    }
                    else
                    {
                        CreateNodeTime = -1;
                    }

                    if (NodeLine != string.Empty)
                    {
                        int.TryParse(NodeLine, out CreateNodeLine);
                    }
                    else
                    {
                        CreateNodeLine = -1;
                    }

                    if (Length != string.Empty)
                    {
                        int.TryParse(Length, out CreateNodeLength);
                    }
                    else
                    {
                        CreateNodeLength = -1;
                    }
                    // Confirm turns on only when all three fit: time strictly between 0 and the
                    // clip length, lane 1 to 6, and length 1 to 200.
                    if (CreateNodeTime > 0 && CreateNodeTime < audioSource.clip.length
                        && CreateNodeLine > 0 && CreateNodeLine < 7 && CreateNodeLength > 0 && CreateNodeLength <= 200)
                    {
                        InputDataButton.GetComponent<Button>().interactable = true;
                        InputDataButton.transform.Find("Text").GetComponent<Text>().color = Color.white;
                    }
                    else
                    {
                        InputDataButton.GetComponent<Button>().interactable = false;
                        InputDataButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;
                    }
                }
                else if (curState == (int)StateEnum.FINDNODE)
                {
                    string timeValue = InputTimeAera.GetComponent<InputField>().text;
                    string Length = InputLengthAera.GetComponent<InputField>().text;

                    // When both fields hold text, the NodeNum check runs last and decides the
                    // button state.
                    if (timeValue != string.Empty)
                    {
                        float.TryParse(timeValue, out CreateNodeTime);
                        if (CreateNodeTime > 0 && CreateNodeTime < audioSource.clip.length)
                        {
                            InputDataButton.GetComponent<Button>().interactable = true;
                            InputDataButton.transform.Find("Text").GetComponent<Text>().color = Color.white;
                        }
                        else
                        {
                            InputDataButton.GetComponent<Button>().interactable = false;
                            InputDataButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;
                        }
                    }
                    if (Length != string.Empty)
                    {
                        int.TryParse(Length, out CreateNodeLength);
                        // The NodeNum must lie between 1 and the current note count.
                        curNodeCount = NodeCreater.NodeListSetted.Count;
                        if (CreateNodeLength > 0 && CreateNodeLength <= curNodeCount)
                        {
                            InputDataButton.GetComponent<Button>().interactable = true;
                            InputDataButton.transform.Find("Text").GetComponent<Text>().color = Color.white;
                        }
                        else
                        {
                            InputDataButton.GetComponent<Button>().interactable = false;
                            InputDataButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;
                        }
                    }
                }
                break;
            case 3:
                if (curState == (int)StateEnum.FINDNODE)
                {
                    CreateNodeLength = -1;
                    InputLengthAera.GetComponent<InputField>().text = string.Empty;
                }
                break;
            case 4:
                if (curState == (int)StateEnum.FINDNODE)
                {
                    CreateNodeTime = -1;
                    InputTimeAera.GetComponent<InputField>().text = string.Empty;
                }
                break;
        }
    }

    /// <summary>
    /// Opens the new or find panel, or deletes the selection. Nothing happens during preview
    /// playback. Each case first turns off the move and length buttons; afterwards the info text is
    /// blanked with the current note count.
    /// </summary>
    public void ButtonAddOrDeleteOrFind(int state)
    {
        if (!previewMode)
        {
            LocateChange.transform.Find("UpAdd").GetComponent<Button>().interactable = false;
            LocateChange.transform.Find("DownAdd").GetComponent<Button>().interactable = false;
            LocateChange.transform.Find("LeftAdd").GetComponent<Button>().interactable = false;
            LocateChange.transform.Find("RightAdd").GetComponent<Button>().interactable = false;

            LengthChange.transform.Find("UpAdd").GetComponent<Button>().interactable = false;
            LengthChange.transform.Find("DownAdd").GetComponent<Button>().interactable = false;
            switch (state)
            {

                // New: shows all three fields, locks the other preview controls and the scrollbar,
                // and enters NEWNODE. Confirm stays grey until case 2 of InputDataCheck_AddOrFind
                // accepts the fields.
                case 0:
                    InputDataButton.GetComponent<Button>().interactable = false;
                    InputDataButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;

                    InputDataButton.SetActive(true);
                    GiveUpDataButton.SetActive(true);

                    GiveUpDataButton.GetComponent<Button>().interactable = true;
                    GiveUpDataButton.transform.Find("Text").GetComponent<Text>().color = Color.white;

                    InputTimeAera.SetActive(true);
                    InputNodeLineAera.SetActive(true);
                    InputLengthAera.SetActive(true);

                    InputTimeAera.GetComponent<InputField>().text = string.Empty;
                    InputNodeLineAera.GetComponent<InputField>().text = string.Empty;
                    InputLengthAera.GetComponent<InputField>().text = string.Empty;

                    NewNodeButton.GetComponent<Button>().interactable = false;
                    DeleteNodeButton.GetComponent<Button>().interactable = false;
                    PreviewFindNodeButton.GetComponent<Button>().interactable = false;
                    PreviewStartButton.GetComponent<Button>().interactable = false;
                    PreviewStopButton.GetComponent<Button>().interactable = false;
                    PreviewSaveButton.GetComponent<Button>().interactable = false;

                    Scrollbar.GetComponent<Scrollbar>().interactable = false;
                    Scrollbar.transform.Find("UpAdd").GetComponent<Button>().interactable = false;
                    Scrollbar.transform.Find("DownAdd").GetComponent<Button>().interactable = false;

                    InputNodeDataText.SetActive(true);
                    InputNodeDataText.GetComponent<Text>().text = "Input NodeData" + "\nNodeTime > 0 & < " + audioSource.clip.length.ToString("F0")
                        + "\nNodeLine > 0 & < 7" + "\nNodeLength > 0 & <=200";
                    if (curEditNode != null)
                    {
                        curEditNode.ColorChange(false);
                    }

                    curState = (int)StateEnum.NEWNODE;
                    break;
                case 1:
                    // Delete: removes the map row at NodeNum - 1, then the note object, then
                    // lowers every higher number by one so each remaining row index stays NodeNum
                    // - 1. Example: deleting note 3 of 5 removes row 2, and notes 4 and 5 become 3
                    // and 4.
                    if (curEditNode != null)
                    {
                        float lastNodeNum = curEditNode.NodeNum;
                        NodeCreater.map.RemoveAt(curEditNode.NodeNum - 1);
                        NodeCreater.NodeListSetted.Remove(curEditNode.gameObject);
                        // The note leaves the list before Destroy, so the renumber loop never
                        // visits it.
                        Destroy(curEditNode.gameObject);
                        for (int i = 0; i < NodeCreater.NodeListSetted.Count; i++)
                        {
                            if (NodeCreater.NodeListSetted[i].GetComponent<NodeMoveEdit>().NodeNum > lastNodeNum)
                            {
                                NodeCreater.NodeListSetted[i].GetComponent<NodeMoveEdit>().NodeNum -= 1;
                            }
                        }

                        curNodeCount = NodeCreater.NodeListSetted.Count;
                        loadingText.GetComponent<Text>().text = string.Empty;
                        counterText.GetComponent<Text>().text = "Node deleted" + "\nNodeSum : " + curNodeCount;

                        DeleteNodeButton.GetComponent<Button>().interactable = false;


                        curEditNode = null;
                    }
                    // Runs with or without a selection and returns to PREVIEW; Save is enabled in
                    // both cases.
                    InputDataCheck_AddOrFind(0);
                    PreviewSaveButton.GetComponent<Button>().interactable = true;
                    break;
                // Find: shows only the time and length fields, and the length field takes a
                // NodeNum. The hint shows curNodeCount as it stood before this call.
                case 2:

                    InputDataButton.GetComponent<Button>().interactable = false;
                    InputDataButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;

                    InputDataButton.SetActive(true);
                    GiveUpDataButton.SetActive(true);

                    GiveUpDataButton.GetComponent<Button>().interactable = true;
                    GiveUpDataButton.transform.Find("Text").GetComponent<Text>().color = Color.white;

                    InputTimeAera.SetActive(true);
                    InputTimeAera.GetComponent<InputField>().text = string.Empty;
                    InputLengthAera.SetActive(true);
                    InputLengthAera.GetComponent<InputField>().text = string.Empty;


                    NewNodeButton.GetComponent<Button>().interactable = false;
                    DeleteNodeButton.GetComponent<Button>().interactable = false;
                    PreviewFindNodeButton.GetComponent<Button>().interactable = false;
                    PreviewStartButton.GetComponent<Button>().interactable = false;
                    PreviewStopButton.GetComponent<Button>().interactable = false;
                    PreviewSaveButton.GetComponent<Button>().interactable = false;

                    Scrollbar.GetComponent<Scrollbar>().interactable = false;
                    Scrollbar.transform.Find("UpAdd").GetComponent<Button>().interactable = false;
                    Scrollbar.transform.Find("DownAdd").GetComponent<Button>().interactable = false;

                    InputNodeDataText.SetActive(true);
                    InputNodeDataText.GetComponent<Text>().text = "Input FindData" + "\nNodeTime > 0 & < " + audioSource.clip.length.ToString("F0")
                     + "\nOr\nNodeNum > 0 && < " + curNodeCount;

                    if (curEditNode != null)
                    {
                        curEditNode.ColorChange(false);
                    }

                    curState = (int)StateEnum.FINDNODE;
                    break;
            }
            curNodeCount = NodeCreater.NodeListSetted.Count;
            NodeDataText.GetComponent<Text>().text = "MoveTime : " + "\nNodeLine : "
                        + "\nNodeNum : " + "\nLength : " + "\nNodeSum : " + curNodeCount + "\n";
        }
    }

    /// <summary>
    /// Moves the selected note one grid step later (1) or earlier (2), or one lane left (3) or
    /// right (4). Lanes wrap between 1 and 6.
    /// </summary>
    public void changeLocate(int Locate)
    {
        if (curEditNode != null)
        {
            // Playhead time kept so the note can be placed again for it after the change.
            float lastTime = curTime;
            int lastLine = curEditNode.curNodeLine;
            float stepTime = NodeCreater.bpmNodeTime;
            switch (Locate)
            {
                case 1:
                    if (stepTime > 0)
                    {
                        // NodeCreater sits beside the note under its lane. Its local z times the
                        // note time, plus half the note length, gives the note's z. Example: z 10,
                        // time 5.125, length 0.39 gives 51.445.
                        GameObject Creater = curEditNode.transform.parent.Find("NodeCreater").gameObject;
                        float changeTime = curEditNode.moveTime + stepTime;
                        // A later move stops at the clip length; an earlier move must stay above
                        // 0.
                        if (changeTime <= audioSource.clip.length)
                        {
                            curEditNode.moveTime = changeTime;
                            curEditNode.InitPos = new Vector3(0, 0.5f, Creater.transform.localPosition.z * curEditNode.moveTime
                             + curEditNode.InitScale.z / 2.0f);
                            curEditNode.transform.localPosition = curEditNode.InitPos;
                            curEditNode.DataChangeReset();
                            changeMapLine();
                        }
                    }
                    // With the playhead at 0 the note keeps its reset position; otherwise it is
                    // passed to ForceMove with the playhead time.
                    if (lastTime > 0)
                    {
                        curEditNode.ForceMove(lastTime);
                    }
                    break;
                case 2:
                    if (stepTime > 0)
                    {
                        GameObject Creater = curEditNode.transform.parent.Find("NodeCreater").gameObject;
                        float changeTime = curEditNode.moveTime - stepTime;
                        if (changeTime > 0)
                        {
                            curEditNode.moveTime = changeTime;
                            curEditNode.InitPos = new Vector3(0, 0.5f, Creater.transform.localPosition.z * curEditNode.moveTime
                                + curEditNode.InitScale.z / 2.0f);
                            curEditNode.transform.localPosition = curEditNode.InitPos;
                            curEditNode.DataChangeReset();
                            changeMapLine();
                        }
                    }
                    if (lastTime > 0)
                    {
                        curEditNode.ForceMove(lastTime);
                    }
                    break;
                case 3:
                    // Left from lane 1 wraps to lane 6.
                    if (lastLine == 1)
                    {
                        lastLine = 6;
                    }
                    else
                    {
                        lastLine--;
                    }
                    NodeDataChange(lastLine, true);
                    break;
                case 4:
                    // Right from lane 6 wraps to lane 1.
                    if (lastLine == 6)
                    {
                        lastLine = 1;
                    }
                    else
                    {
                        lastLine++;
                    }
                    NodeDataChange(lastLine, true);
                    break;
            }
        }

    }

    /// <summary>
    /// Changes the selected note's length by one, kept within 1 to 200, the range the new-note
    /// panel accepts.
    /// </summary>
    public void changeLength(bool increase)
    {
        if (curEditNode != null)
        {
            if (increase)
            {
                if (curEditNode.NodeType < 200)
                {
                    curEditNode.NodeType += 1;
                    NodeDataChange(0, false);
                }
            }
            else
            {
                if (curEditNode.NodeType > 1)
                {
                    curEditNode.NodeType -= 1;
                    NodeDataChange(0, false);
                }
            }
        }
    }

    /// <summary>
    /// Applies a lane change (LineChange true, NodeLine 1 to 6) or a length change (LineChange
    /// false, NodeLine unused). Either way it places the note for the playhead again and rewrites
    /// its map row.
    /// </summary>
    private void NodeDataChange(int NodeLine, bool LineChange)
    {
        if (LineChange)
        {
            var From = "NodeLine" + NodeLine;
            //初始化
            this.curEditNode.gameObject.transform.parent = transform.parent.Find(From);
            this.curEditNode.curNodeLine = NodeLine;
            this.curEditNode.scoreTarget = this.curEditNode.gameObject.transform.parent.Find("EndLine").gameObject;
            this.curEditNode.missTarget = this.curEditNode.gameObject.transform.parent.Find("MissPosition").gameObject;

            this.curEditNode.gameObject.transform.localPosition = new Vector3(0, 0.5f, this.curEditNode.gameObject.transform.localPosition.z);
        }
        else
        {
            GameObject Creater = curEditNode.transform.parent.Find("NodeCreater").gameObject;
            // Length on local z is NodeType times 0.039: a length of 10 gives 0.39.
            curEditNode.transform.localScale = new Vector3(curEditNode.transform.localScale.x, curEditNode.transform.localScale.y, 0.039f * curEditNode.NodeType);
            //初始化
            curEditNode.InitScale = curEditNode.transform.localScale;
            // Z is recomputed with the new half length, so one end stays at NodeCreater z times
            // moveTime while the other end moves.
            curEditNode.InitPos = new Vector3(0, 0.5f, Creater.transform.localPosition.z * curEditNode.moveTime
                   + curEditNode.transform.localScale.z / 2.0f);
            curEditNode.transform.localPosition = curEditNode.InitPos;
            curEditNode.DataChangeReset();
        }

        // A negative playhead is clamped to 0 before ForceMove.
        float lastTime = curTime;
        if (lastTime < 0)
        {
            lastTime = 0;
        }
        curEditNode.ForceMove(lastTime);
        changeMapLine();
    }


    /// <summary>
    /// Single entry for button and component messages: start or pause, menu, stop, the song arrows,
    /// done, preview, createDone and CsvWritter. A string that matches no branch does nothing.
    /// </summary>
    public void MessageGetter(string message)
    {
        // During recording, Start cycles STOP to START, START to PAUSE and PAUSE to START; in
        // PREVIEW it toggles preview playback.
        if (message == "Button_Start")
        {
            MenuButton.GetComponent<Button>().interactable = false;
            MenuButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;

            switch (curState)
            {
                case (int)StateEnum.STOP:
                    // countDown is not reset here. The stop and menu paths leave it at 3, and
                    // Update plays once it runs out.
                    record = true;
                    playOnce = true;
                    LoadingBar.GetComponent<Image>().fillAmount = 0;
                    StartButton.transform.Find("Text").GetComponent<Text>().text = "Pause";
                    curState = (int)StateEnum.START;
                    break;
                case (int)StateEnum.START:
                    record = false;
                    playOnce = true;
                    // SendMessageUpwards also reaches this object, where Pause matches no branch
                    // of this method.
                    SendMessageUpwards("MessageGetter", "Pause");
                    audioSource.Pause();
                    StartButton.transform.Find("Text").GetComponent<Text>().text = "Record";
                    loadingText.GetComponent<Text>().text = "Pause";
                    curState = (int)StateEnum.PAUSE;
                    break;
                case (int)StateEnum.PAUSE:
                    // Resuming from PAUSE resets the countdown to 3, so Update waits 3 seconds
                    // before calling Play again.
                    record = true;
                    playOnce = true;
                    countDown = 3;
                    loadingText.GetComponent<Text>().text = "Wait...";
                    StartButton.transform.Find("Text").GetComponent<Text>().text = "Pause";
                    curState = (int)StateEnum.START;
                    break;
                case (int)StateEnum.PREVIEW:
                    if (previewMode == true)
                    {

                        // Pausing preview: the audio is paused and its time set to curTime, the
                        // value Update last copied. The edit and scroll controls come back and the
                        // selection is dropped.
                        previewMode = false;
                        NodeCreater.MessageGetter("Pause");
                        audioSource.Pause();
                        audioSource.time = curTime;
                        PreviewStartButton.transform.Find("Text").GetComponent<Text>().text = "Play\nMap";
                        loadingText.GetComponent<Text>().text = "Pause";

                        Scrollbar.GetComponent<Scrollbar>().interactable = true;

                        MenuButton.GetComponent<Button>().interactable = true;
                        MenuButton.transform.Find("Text").GetComponent<Text>().color = Color.white;


                        NewNodeButton.GetComponent<Button>().interactable = true;
                        PreviewFindNodeButton.GetComponent<Button>().interactable = true;
                        if (curEditNode != null)
                        {
                            curEditNode.ColorChange(false);
                            curEditNode = null;
                        }

                    }
                    else
                    {
                        // Starting preview: a 1 second countdown, after which Update plays and
                        // tells NodeCreater to go. All editing controls are locked and the
                        // selection dropped while it runs.
                        countDown = 1;
                        previewMode = true;
                        LoadingBar.GetComponent<Image>().fillAmount = 0;
                        PreviewStartButton.transform.Find("Text").GetComponent<Text>().text = "Pause\nMap";

                        Scrollbar.GetComponent<Scrollbar>().interactable = false;

                        MenuButton.GetComponent<Button>().interactable = false;
                        MenuButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;

                        NewNodeButton.GetComponent<Button>().interactable = false;
                        DeleteNodeButton.GetComponent<Button>().interactable = false;

                        LocateChange.transform.Find("UpAdd").GetComponent<Button>().interactable = false;
                        LocateChange.transform.Find("DownAdd").GetComponent<Button>().interactable = false;
                        LocateChange.transform.Find("LeftAdd").GetComponent<Button>().interactable = false;
                        LocateChange.transform.Find("RightAdd").GetComponent<Button>().interactable = false;

                        LengthChange.transform.Find("UpAdd").GetComponent<Button>().interactable = false;
                        LengthChange.transform.Find("DownAdd").GetComponent<Button>().interactable = false;

                        PreviewSaveButton.GetComponent<Button>().interactable = false;
                        PreviewFindNodeButton.GetComponent<Button>().interactable = false;
                        NewNodeButton.GetComponent<Button>().interactable = false;

                        if (curEditNode != null)
                        {
                            curEditNode.ColorChange(false);
                            curEditNode = null;
                        }
                        playOnce = true;
                        curNodeCount = NodeCreater.NodeListSetted.Count;
                        NodeDataText.GetComponent<Text>().text = "MoveTime : " + "\nNodeLine : "
                                                + "\nNodeNum : " + "\nLength : " + "\nNodeSum : " + curNodeCount;
                    }
                    break;
            }

        }
        else if (message == "Button_Menu")
        {
            // From STOP, the menu leaves the scene after a fade; from PREVIEW, it returns to the
            // record screen.
            if (curState == (int)StateEnum.STOP)
            {
                NodeCreater.Diss = true;
                StartCoroutine(ChangeLevel());
            }

            else if (curState == (int)StateEnum.PREVIEW)
            {
                // Back to recording: NodeCreater gets Back, the record controls return, and the
                // edit controls are hidden. checkMapExist reloads the current song before the
                // playhead is reset to 0.
                NodeCreater.MessageGetter("Back");
                curState = (int)StateEnum.STOP;
                musicText.gameObject.SetActive(true);
                PreviewButton.SetActive(true);
                StartButton.SetActive(true);
                StopButton.SetActive(true);
                DoneButton.SetActive(true);
                DoneButton.GetComponent<Button>().interactable = false;
                DoneButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;

                StartButton.GetComponent<Button>().interactable = true;
                StartButton.transform.Find("Text").GetComponent<Text>().color = Color.white;
                StopButton.GetComponent<Button>().interactable = true;
                StopButton.transform.Find("Text").GetComponent<Text>().color = Color.white;

                MenuButton.transform.Find("Text").GetComponent<Text>().text = "Gamemode";

                musicText.transform.Find("UpAdd").GetComponent<Button>().interactable = true;
                musicText.transform.Find("DownAdd").GetComponent<Button>().interactable = true;

                InputNodeDataText.SetActive(false);
                InputDataButton.SetActive(false);
                InputTimeAera.SetActive(false);
                InputNodeLineAera.SetActive(false);
                InputLengthAera.SetActive(false);

                LocateChange.SetActive(false);
                LengthChange.SetActive(false);
                NodeDataText.SetActive(false);
                NewNodeButton.SetActive(false);
                DeleteNodeButton.SetActive(false);
                PreviewFindNodeButton.SetActive(false);
                PreviewStartButton.SetActive(false);
                PreviewStopButton.SetActive(false);
                PreviewSaveButton.SetActive(false);
                Scrollbar.SetActive(false);
                NodeCreater.Diss = true;

                LoadingBar.GetComponent<Image>().fillAmount = 0;
                loadingText.GetComponent<Text>().text = string.Empty;
                counterText.GetComponent<Text>().text = string.Empty;

                checkMapExist();

                previewMode = false;

                curTime = 0;
                countDown = 3;
                Scrollbar.GetComponent<Scrollbar>().value = 0;
                audioSource.Stop();

                MenuButton.GetComponent<Button>().interactable = true;
                MenuButton.transform.Find("Text").GetComponent<Text>().color = Color.white;
            }
        }
        else if (message == "Button_Stop")
        {
            // Stop in preview rewinds to 0 and resets the notes through NodeCreater while staying
            // in PREVIEW. In other states it ends the take, discards csv and returns to STOP.
            if (curState == (int)StateEnum.PREVIEW)
            {
                NodeCreater.NodeReSet();
                previewMode = false;
                Scrollbar.GetComponent<Scrollbar>().interactable = true;
                Scrollbar.GetComponent<Scrollbar>().value = 0;
                audioSource.Stop();
                curTime = 0;
                countDown = 3;
                PreviewStartButton.transform.Find("Text").GetComponent<Text>().text = "Play\nMap";
                PreviewStartButton.GetComponent<Button>().interactable = true;

                MenuButton.GetComponent<Button>().interactable = true;
                MenuButton.transform.Find("Text").GetComponent<Text>().color = Color.white;
            }
            else
            {
                record = false;
                countDown = 3;
                curState = (int)StateEnum.STOP;
                StartButton.transform.Find("Text").GetComponent<Text>().text = "Record";
                StopButton.transform.Find("Text").GetComponent<Text>().text = "STOP";

                StartButton.GetComponent<Button>().interactable = true;
                StartButton.transform.Find("Text").GetComponent<Text>().color = Color.white;

                MenuButton.GetComponent<Button>().interactable = true;
                MenuButton.transform.Find("Text").GetComponent<Text>().color = Color.white;
                DoneButton.GetComponent<Button>().interactable = false;
                DoneButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;

                // Discards every recorded row, so a take must be saved with Done before Stop.
                csv.Clear();

                // Also checks the saved file again, which sets the Preview button.
                checkMapExist();
            }
            playOnce = true;
            curTime = 0;
            audioSource.Stop();
            LoadingBar.GetComponent<Image>().fillAmount = 0;
            loadingText.GetComponent<Text>().text = string.Empty;
            counterText.GetComponent<Text>().text = string.Empty;
        }
        //Start or Stop Button


        //Music Menu Button
        else if (message == "UpAdd")
        {
            // The song arrows work only in STOP. UpAdd steps back and DownAdd steps forward, both
            // wrapping: UpAdd at 0 gives 6, DownAdd at 6 gives 0.
            if (curState == (int)StateEnum.STOP)
            {
                if (curSelectAudioNum > 0)
                {
                    curSelectAudioNum--;
                }
                else
                {
                    curSelectAudioNum = MusicNameList.Length - 1;
                }
                checkMapExist();

            }
        }
        else if (message == "DownAdd")
        {
            if (curState == (int)StateEnum.STOP)
            {
                if (curSelectAudioNum < MusicNameList.Length - 1)
                {
                    curSelectAudioNum++;
                }
                else
                {
                    curSelectAudioNum = 0;
                }
                checkMapExist();
            }
        }

        else if (message == "Button_Done")
        {
            // Done locks the menu until Update sees the written file.
            MenuButton.GetComponent<Button>().interactable = false;
            MenuButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;

            counterText.GetComponent<Text>().text = "Saving...";
            loadingText.GetComponent<Text>().text = string.Empty;
            // The record path snaps, ends and sorts the take; the else path writes the edited
            // preview map.
            if (curState != (int)StateEnum.PREVIEW)
            {
                DoneButton.GetComponent<Button>().interactable = false;
                DoneButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;
                StartButton.GetComponent<Button>().interactable = false;
                StartButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;
                StopButton.GetComponent<Button>().interactable = false;
                StopButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;
                // Each recorded time snaps like a new note: nearest step, ties to the later one,
                // plus 4. Example at 135 BPM (step ≈ 0.1111): 2.05 s is 18.45 steps, so step 18
                // wins and the time becomes 6.0.
                for (int i = 0; i < csv.Count; i++)
                {
                    // Times were written with ToString in the current culture and are read back in
                    // that culture here.
                    int steps = (int)(float.Parse(csv[i][0]) / bpmNodeTime);
                    float exactSteps = float.Parse(csv[i][0]) / bpmNodeTime;
                    float distanceBelow = exactSteps - steps;
                    float distanceAbove = steps + 1 - exactSteps;
                    if (distanceAbove > distanceBelow)//cut up
                    {
                        csv[i][0] = (bpmNodeTime * steps + 4).ToString(CultureInfo.InvariantCulture);
                    }
                    else//cut down
                    {
                        csv[i][0] = (bpmNodeTime * (steps + 1) + 4).ToString(CultureInfo.InvariantCulture);

                    }
                }

                // Adds the 9999 end row when the take is empty or does not end with one. After the
                // sort it stays last as long as every time is below 9999.
                if (csv.Count == 0 || csv[csv.Count - 1][0] != "9999")
                {
                    List<string> End = new List<string>();
                    End.Add("9999");
                    csv.Add(End);
                }

                // Removes only the first row with an empty time cell.
                for (int j = 0; j < csv.Count; j++)
                {
                    if (csv[j][0] == string.Empty)
                    {
                        csv.RemoveAt(j);
                        break;
                    }
                }

                // Trim drops R, A and W from both ends of the clip name: 9090aRAW gives 9090a. The
                // file is then 9090a#1, the name checkMapExist looks for.
                mapName = audioSource.clip.name.Trim(new char[] { 'R', 'A', 'W' }) + "#1";
                // The sort parses with invariant culture, matching how the snapped times were
                // written above.
                csv = csv.OrderBy(x => float.Parse(x[0], CultureInfo.InvariantCulture)).ToList();
                csvWriter.WriteCSV(csv, mapName);
            }
            else
            {
                // In preview, the edited map is written sorted by time. The map itself keeps its
                // order, since each note's NodeNum - 1 is its row.
                if (curState == (int)StateEnum.PREVIEW && NodeCreater.map != null)
                {
                    NewNodeButton.GetComponent<Button>().interactable = false;
                    DeleteNodeButton.GetComponent<Button>().interactable = false;
                    PreviewFindNodeButton.GetComponent<Button>().interactable = false;
                    PreviewStartButton.GetComponent<Button>().interactable = false;
                    PreviewStopButton.GetComponent<Button>().interactable = false;
                    PreviewSaveButton.GetComponent<Button>().interactable = false;

                    mapName = audioSource.clip.name + "#1";
                    if (curEditNode != null)
                    {
                        NodeDataText.GetComponent<Text>().text = "MoveTime : " + curEditNode.moveTime.ToString("F4") + "\nNodeLine : "
                         + curEditNode.curNodeLine + "\nNodeNum : " + curEditNode.NodeNum + "\nLength : "
                         + curEditNode.NodeType + "\nNodeSum : " + curNodeCount;
                    }

                    mapName = audioSource.clip.name.Trim(new char[] { 'R', 'A', 'W' }) + "#1";
                    csvWriter.WriteCSV(NodeCreater.map.OrderBy(x => float.Parse(x[0], CultureInfo.InvariantCulture)).ToList(), mapName);
                }
            }
            // Cleared on both paths, so Update stops reading taps after Done.
            record = false;
        }
        else if (message == "Preview")
        {
            // Preview message: swaps the record controls for the edit ones, all locked until
            // createDone arrives.
            counterText.GetComponent<Text>().text = "Creating...";
            musicText.gameObject.SetActive(false);
            PreviewButton.SetActive(false);
            StartButton.SetActive(false);
            StopButton.SetActive(false);
            DoneButton.SetActive(false);

            MenuButton.GetComponent<Button>().interactable = false;
            MenuButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;

            MenuButton.transform.Find("Text").GetComponent<Text>().text = "RecordMode";

            PreviewButton.GetComponent<Button>().interactable = false;
            PreviewButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;

            NewNodeButton.SetActive(true);
            DeleteNodeButton.SetActive(true);
            PreviewFindNodeButton.SetActive(true);
            PreviewStartButton.SetActive(true);
            PreviewStopButton.SetActive(true);
            PreviewSaveButton.SetActive(true);
            LocateChange.SetActive(true);
            LengthChange.SetActive(true);
            NodeDataText.SetActive(true);
            Scrollbar.SetActive(true);

            Scrollbar.transform.Find("UpAdd").GetComponent<Button>().interactable = false;
            Scrollbar.transform.Find("DownAdd").GetComponent<Button>().interactable = false;
            musicText.transform.Find("UpAdd").GetComponent<Button>().interactable = false;
            musicText.transform.Find("DownAdd").GetComponent<Button>().interactable = false;

            LocateChange.transform.Find("UpAdd").GetComponent<Button>().interactable = false;
            LocateChange.transform.Find("DownAdd").GetComponent<Button>().interactable = false;
            LocateChange.transform.Find("LeftAdd").GetComponent<Button>().interactable = false;
            LocateChange.transform.Find("RightAdd").GetComponent<Button>().interactable = false;
            LengthChange.transform.Find("UpAdd").GetComponent<Button>().interactable = false;
            LengthChange.transform.Find("DownAdd").GetComponent<Button>().interactable = false;
            NewNodeButton.GetComponent<Button>().interactable = false;
            DeleteNodeButton.GetComponent<Button>().interactable = false;
            PreviewFindNodeButton.GetComponent<Button>().interactable = false;
            PreviewStartButton.GetComponent<Button>().interactable = false;
            PreviewStopButton.GetComponent<Button>().interactable = false;
            PreviewSaveButton.GetComponent<Button>().interactable = false;
            Scrollbar.GetComponent<Scrollbar>().interactable = false;
            InputNodeDataText.GetComponent<Text>().text = "Input NodeData" + "\nNodeTime > 0 & < " + audioSource.clip.length.ToString("F0")
            + "\nNodeLine > 0 & < 7" + "\nNodeLength > 0 & <=200";
        }
        else if (message == "createDone")
        {
            // createDone unlocks scrolling and the new, find and play buttons, then enters
            // PREVIEW. Delete, move and length stay off until a note is selected.
            counterText.GetComponent<Text>().text = "Done!!";

            MenuButton.GetComponent<Button>().interactable = true;
            MenuButton.transform.Find("Text").GetComponent<Text>().color = Color.white;

            Scrollbar.GetComponent<Scrollbar>().interactable = true;
            Scrollbar.transform.Find("UpAdd").GetComponent<Button>().interactable = true;
            Scrollbar.transform.Find("DownAdd").GetComponent<Button>().interactable = true;
            NewNodeButton.GetComponent<Button>().interactable = true;
            PreviewStartButton.GetComponent<Button>().interactable = true;
            PreviewFindNodeButton.GetComponent<Button>().interactable = true;
            playOnce = true;
            curState = (int)StateEnum.PREVIEW;

        }
        else if (message == "CsvWritter")
        {
            // Marks a save in progress; Update checks for the file each frame.
            saving = true;
        }
    }

    /// <summary>
    /// Starts a fade, waits 1 second, then loads scene 0.
    /// </summary>
    IEnumerator ChangeLevel()
    {
        transform.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(0);
    }


    /// <summary>
    /// Each frame runs, in order: creation progress, the save check, preview playback, then
    /// recording with tap capture and pre-node starts. Each block tests its own flag, so more than
    /// one can run in the same frame.
    /// </summary>
    void Update()
    {
        if (create)
        {
            // Progress follows NodeCreater.fakeWaitTime over 2. At 1 the bar is half full, and
            // with curNodeCount 80 the text reads 40 over NodeSum.
            LoadingBar.GetComponent<Image>().fillAmount = NodeCreater.fakeWaitTime / 2;
            int count = (int)(curNodeCount * (NodeCreater.fakeWaitTime / 2));
            string per = count + "/" + NodeSum;
            loadingText.GetComponent<Text>().text = per;
            NodeDataText.GetComponent<Text>().text = "MoveTime : " + "\nNodeLine : "
                                                  + "\nNodeNum : " + "\nLength : " + "\nNodeSum : " + count + "\n";
            // Stops once fakeWaitTime reaches 2, leaving the last values on screen.
            if (NodeCreater.fakeWaitTime >= 2)
            {
                create = false;
            }
        }
        if (saving)
        {
            // Same stem that checkMapExist tests. saving stays true, and the check repeats every
            // frame, until the file appears.
            string path = Application.persistentDataPath + mapName + ".csv";
            if (File.Exists(path))
            {
                counterText.GetComponent<Text>().text = "Saved";
                loadingText.GetComponent<Text>().text = "Successfully!";
                playOnce = true;
                // Unlocks what Done locked: Stop in record mode, or the preview play, stop, find
                // and new buttons. Delete stays off until a selection.
                if (curState != (int)StateEnum.PREVIEW)
                {
                    StopButton.GetComponent<Button>().interactable = true;
                    StopButton.transform.Find("Text").GetComponent<Text>().color = Color.white;
                }
                else
                {
                    NewNodeButton.GetComponent<Button>().interactable = true;

                    PreviewStartButton.GetComponent<Button>().interactable = true;
                    PreviewFindNodeButton.GetComponent<Button>().interactable = true;

                    PreviewStopButton.GetComponent<Button>().interactable = true;
                }
                MenuButton.GetComponent<Button>().interactable = true;
                MenuButton.transform.Find("Text").GetComponent<Text>().color = Color.white;
                saving = false;
            }
        }
        if (previewMode)
        {
            // After the countdown, Play is called once; audio that is stopped after that means the
            // clip ended.
            if (countDown <= 0)
            {
                // Percent from audio time: 45 s of a 90 s clip is 50.00%.
                float percent = (audioSource.time / audioSource.clip.length) * 100;
                if (audioSource.isPlaying == false && playOnce == true)
                {
                    audioSource.Play();
                    // NodeCreater is told to go only if Play actually started the audio.
                    if (audioSource.isPlaying == true)
                    {
                        NodeCreater.MessageGetter("go");
                    }
                    PreviewStopButton.GetComponent<Button>().interactable = true;
                    playOnce = false;
                }
                // End of preview: previewMode is cleared so this block stops, and the readouts
                // show the full clip.
                if (!audioSource.isPlaying && !playOnce)
                {
                    previewMode = false;
                    percent = 100;
                    Scrollbar.GetComponent<Scrollbar>().value = 0;
                    PreviewStartButton.GetComponent<Button>().interactable = false;
                    if (loadingText.GetComponent<Text>().text != "Finish")
                    {
                        loadingText.GetComponent<Text>().text = "Finish";

                        NewNodeButton.GetComponent<Button>().interactable = true;
                        PreviewFindNodeButton.GetComponent<Button>().interactable = true;

                        PreviewStartButton.GetComponent<Button>().interactable = true;
                        PreviewStopButton.GetComponent<Button>().interactable = true;
                        counterText.GetComponent<Text>().text = "MusicTime : " + audioSource.clip.length.ToString("F3");
                        LoadingBar.GetComponent<Image>().fillAmount = 1;
                        Scrollbar.GetComponent<Scrollbar>().value = 1;
                    }
                }
                else
                {
                    counterText.GetComponent<Text>().text = "MusicTime : " + curTime.ToString("F3");
                    loadingText.GetComponent<Text>().text = percent.ToString("F2") + "%";
                    LoadingBar.GetComponent<Image>().fillAmount = percent / 100;
                    Scrollbar.GetComponent<Scrollbar>().value = percent / 100;
                }
                // Also runs on the end frame, so curTime and the notes take the final audio time.
                curTime = audioSource.time;
                NodeCreater.NodeGo(curTime);
            }
            else
            {
                // Counts down by frame time; the shown value can go just below 0.00 on the frame
                // before playback.
                countDown -= Time.deltaTime;
                string per = countDown.ToString("F2");
                counterText.GetComponent<Text>().text = per;
                if (loadingText.GetComponent<Text>().text != "CounterDown")
                {
                    loadingText.GetComponent<Text>().text = "CounterDown";
                }
            }
        }
        if (record)
        {
            // Once the countdown ends, the clip plays once and taps are stamped with the audio
            // time; audio stopped after Play ends the take.
            if (countDown <= 0)
            {
                float percent = (audioSource.time / audioSource.clip.length) * 100;
                if (audioSource.isPlaying == false && playOnce == true)
                {
                    audioSource.Play();
                    playOnce = false;
                }
                // curTime is taken only while audio plays, so after the end it keeps the last
                // playing time.
                if (audioSource.isPlaying)
                {
                    curTime = audioSource.time;
                }
                // End of take: Done is enabled, Start is locked, Stop reads Reset, and record is
                // cleared, which ends this block.
                if (!audioSource.isPlaying && !playOnce)
                {
                    audioSource.Stop();
                    percent = 100;
                    if (loadingText.GetComponent<Text>().text != "Done!")
                    {
                        loadingText.GetComponent<Text>().text = "Done!";

                        DoneButton.GetComponent<Button>().interactable = true;
                        DoneButton.transform.Find("Text").GetComponent<Text>().color = Color.white;
                        StartButton.GetComponent<Button>().interactable = false;
                        StartButton.transform.Find("Text").GetComponent<Text>().color = Color.gray;
                        StopButton.transform.Find("Text").GetComponent<Text>().text = "Reset";
                        counterText.GetComponent<Text>().text = "100.00%";
                        LoadingBar.GetComponent<Image>().fillAmount = percent / 100;
                        record = false;
                    }
                }
                else
                {
                    if (loadingText.GetComponent<Text>().text != "Encoding...")
                    {
                        loadingText.GetComponent<Text>().text = "Encoding...";
                    }
                    string per = percent.ToString("F2");
                    counterText.GetComponent<Text>().text = per + "%";
                    LoadingBar.GetComponent<Image>().fillAmount = percent / 100;
                }
                // Writes a row for each lane flagged before this point, stamped with the current
                // curTime. Taps read further down are written on the next frame. Example: lane 3
                // flagged at 12.5 s gives 12.5,0,0,1,0,0,0.
                for (int i = 0; i < RecordKeyInList.Length; i++)
                {
                    if (RecordKeyInList[i] > 0)
                    {
                        List<string> temp = new List<string>();
                        temp.Add(curTime.ToString());
                        for (int j = 1; j <= 6; j++)
                        {
                            if (j == i + 1)
                            {
                                temp.Add("1");
                                RecordKeyInList[i] = 0;
                            }
                            else
                            {
                                temp.Add("0");
                            }
                        }
                        csv.Add(temp);
                    }
                }
                // Touches map to lanes by the parent name of the touched object; only objects
                // named TapAera count.
                var data = tapGetter.OnTouchPhase();
                foreach (GameObject keyValue in data.Keys)
                {
                    if (keyValue.name == "TapAera")
                    {
                        GameObject parentNode = keyValue.transform.parent.gameObject;
                        if (parentNode.name == "NodeLine1")
                        {
                            t_Move[0, 0] = true;
                        }
                        if (parentNode.name == "NodeLine2")
                        {
                            t_Move[0, 1] = true;
                        }
                        if (parentNode.name == "NodeLine3")
                        {
                            t_Move[0, 2] = true;
                        }
                        if (parentNode.name == "NodeLine4")
                        {
                            t_Move[0, 3] = true;
                        }
                        if (parentNode.name == "NodeLine5")
                        {
                            t_Move[0, 4] = true;
                        }
                        if (parentNode.name == "NodeLine6")
                        {
                            t_Move[0, 5] = true;
                        }
                    }
                }
                // A key or touch flags the lane for recording, requests a pre-node and counts the
                // tap. Keys s, d, f, j, k and l map to lanes 1 to 6.
                if (Input.GetKeyDown("s") || t_Move[0, 0])
                {
                    RecordKeyInList[0] = 1;
                    t_Move[1, 0] = true;
                    t_Move[0, 0] = false;
                    NodeCounterList[0]++;
                }
                if (Input.GetKeyDown("d") || t_Move[0, 1])
                {
                    RecordKeyInList[1] = 1;
                    t_Move[1, 1] = true;
                    t_Move[0, 1] = false;
                    NodeCounterList[1]++;
                }
                if (Input.GetKeyDown("f") || t_Move[0, 2])
                {
                    RecordKeyInList[2] = 1;
                    t_Move[1, 2] = true;
                    t_Move[0, 2] = false;
                    NodeCounterList[2]++;
                }
                if (Input.GetKeyDown("j") || t_Move[0, 3])
                {
                    RecordKeyInList[3] = 1;
                    t_Move[1, 3] = true;
                    t_Move[0, 3] = false;
                    NodeCounterList[3]++;
                }
                if (Input.GetKeyDown("k") || t_Move[0, 4])
                {
                    RecordKeyInList[4] = 1;
                    t_Move[1, 4] = true;
                    t_Move[0, 4] = false;
                    NodeCounterList[4]++;
                }
                if (Input.GetKeyDown("l") || t_Move[0, 5])
                {
                    RecordKeyInList[5] = 1;
                    t_Move[1, 5] = true;
                    t_Move[0, 5] = false;
                    NodeCounterList[5]++;
                }
            }
            else
            {
                // While counting down, no rows are written and no taps are read.
                countDown -= Time.deltaTime;
                string per = countDown.ToString("F2");
                counterText.GetComponent<Text>().text = per;
                if (loadingText.GetComponent<Text>().text != "CounterDown")
                {
                    loadingText.GetComponent<Text>().text = "CounterDown";
                }
            }
            // Starts the first idle pre-node for each lane with a pending request. The request is
            // cleared only when an idle one is found, so with all 20 moving it waits for a later
            // frame. This also runs during the countdown.
            for (int i = 0; i < 6; i++)
            {
                if (t_Move[1, i])
                {
                    for (int j = 0; j < 20; j++)
                    {
                        if (!PreNodeListSetted[i, j].GetComponent<PreNodeMove>().move)
                        {
                            PreNodeListSetted[i, j].GetComponent<PreNodeMove>().move = true;
                            t_Move[1, i] = false;
                            break;
                        }
                    }
                }
            }
        }
    }
}
