/*
 * Runs a rhythm game's flow as an integer state machine in Update. State 0 loops menu music, 1
 * fades it out, 2 loops the selected song preview, 8 counts down, 5 plays the song and drives note
 * movement, and 7 holds a pause. MessageGetter takes string messages from other components and
 * uses them to switch states, load clips, reset counters and schedule delayed steps through
 * counterDown. After each state step, the frame's audio spectrum is copied into the static
 * sampleFFTdata and reduced to three band values in freBandFFTdata. Comment takes each judgement
 * (0 miss to 3 Unik), updates combo, score, per-judgement counts and the percentage that sets the
 * final rank.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Settings : MonoBehaviour
{
    /// <summary>
    /// Refilled every frame by GetSpectrumAudioSource; Unity's GetSpectrumData needs a power-of-two
    /// length, and 256 meets that.
    /// </summary>
    public static float[] sampleFFTdata = new float[256];
    /// <summary>
    /// One value per band, written by MakeFrequencyBands from sampleFFTdata.
    /// </summary>
    public static float[] freBandFFTdata = new float[3];
    /// <summary>
    /// Song position in seconds, copied from the audio source in state 5 and passed to NodeGo;
    /// complete, ReStart and BackToMenu set it back to 0.
    /// </summary>
    public static float curPlayTime = 0;
    /// <summary>
    /// Divisor for the per-judgement percentage steps set by the "complete" message; if it is still
    /// 0 there, the float division gives infinity.
    /// </summary>
    public static int NodeCount = 0;
    public static int curNodeCount = 0;
    public static int curSelectAudioNum = 0;
    /// <summary>
    /// Multiplier shared by all three frequency bands.
    /// </summary>
    public int TestScale = 100;

    public GameObject comboComment;
    public GameObject scoreComment;
    public GameObject PauseButton;

    /// <summary>
    /// Indexed by the judgement code that Comment receives; only judgements reported with Con false
    /// are counted here.
    /// </summary>
    [SerializeField] int[] commentCount = new int[4] { 0, 0, 0, 0 };//0:miss 1:Normal 2:Good 3:Unik!!
    [SerializeField] int comboCount; //combo計算
    [SerializeField] int scoreCount; //分數計算
    /// <summary>
    /// Seconds left in the state 8 countdown; complete and Continue set it to 4.
    /// </summary>
    [SerializeField] float counterValue = 3;//音樂開始前倒數3秒

    private NodeCreater nodeCreater;
    private StateControl stateControl;
    private GameObject[] NodeLineList; 
    private GameObject[] TapPosList;
    private bool ForcePause = false;
    /// <summary>
    /// False means state 5 still has to start the audio; true means it has been started, so a
    /// stopped source in state 5 counts as the song's end.
    /// </summary>
    private bool playOnce = false;
    public static AudioSource _audiosource;
    private AudioClip LoginAudioClip;
    private Samples_512cubes samples_512;
    /// <summary>
    /// Whole second last shown, so the countdown text is rewritten only when the integer part
    /// changes.
    /// </summary>
    private int counterINT = 0;

    /// <summary>
    /// Set once a preview starts in state 2; LeftAdd and RightAdd only act while it is true and
    /// clear it, so there is one step per loaded preview.
    /// </summary>
    public bool changeAudio = false;
    /// <summary>
    /// -1 never equals a selection index, so state 2 reloads the clip on its next frame.
    /// </summary>
    private int lastSelectAudioNum = -1;
    /// <summary>
    /// Flipped on every miss so that consecutive Miss texts alternate between two colour strings.
    /// </summary>
    private bool MissCombo;

    [SerializeField] private int _curGameState; //音樂狀態 
    [SerializeField] int PreNodeSum = 0;
    [SerializeField] int PrecurNodeCount = 0;
    /// <summary>
    /// Slots 0 to 3 hold the percentage each Unik, Good, Normal and Miss adds, and slot 4 holds the
    /// running total; with NodeCount 200 the steps are 0.5, 0.4, 0.3 and 0.005, so 200 Unik hits
    /// give 100.
    /// </summary>
    [SerializeField] float[] RanKSocreCount = new float[5];
    public bool autoplay;
    [SerializeField] bool preview;

    public static string curMapName;
    public int curGameState
    {
        get { return _curGameState; }
        set { _curGameState = value; }
    }
    public bool EQMode = true;

    /// <summary>
    /// Caches components by fixed child names; transform.Find returns null for a missing child, and
    /// the chained calls would then throw.
    /// </summary>
    void Awake()
    {
        samples_512 = transform.Find("FFTVisualizer").GetComponent<Samples_512cubes>();
        comboComment.GetComponent<TextMesh>().text = string.Empty;
        // Shows all-zero counts; Comment rebuilds the board in this format during play.
        scoreComment.GetComponent<TextMesh>().text = "<color=\"#FEFB58\">Unik\t\t </color>: " + commentCount[3]
                                                   + "\n<color=\"#5BFE6F\">Good\t\t </color>: " + commentCount[2]
                                                   + "\n<color=\"gray\">Normal\t </color>: " + commentCount[1]
                                                   + "\n<color=\"red\">Miss\t\t </color>: " + commentCount[0] + "\n" + "Score\t\t : " + scoreCount;
        // Kept hidden until the Score message shows the result.
        scoreComment.gameObject.SetActive(false);//先關閉 clear之後開啟
        curGameState = 0;

        _audiosource = GetComponent<AudioSource>();
        LoginAudioClip = Resources.Load("Sounds/Login") as AudioClip;
        _audiosource.clip = LoginAudioClip;
        _audiosource.volume = 1;
        _audiosource.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;

        nodeCreater = GetComponent<NodeCreater>();
        stateControl = transform.Find("MenuGUI").GetComponent<StateControl>();
        NodeLineList = new GameObject[6];
        NodeLineList[0] = transform.Find("NodeLine1").gameObject;
        NodeLineList[1] = transform.Find("NodeLine2").gameObject;
        NodeLineList[2] = transform.Find("NodeLine3").gameObject;
        NodeLineList[3] = transform.Find("NodeLine4").gameObject;
        NodeLineList[4] = transform.Find("NodeLine5").gameObject;
        NodeLineList[5] = transform.Find("NodeLine6").gameObject;

        TapPosList = new GameObject[6];
        TapPosList[0] = transform.Find("NodeLine1").Find("TapPosition").gameObject;
        TapPosList[1] = transform.Find("NodeLine2").Find("TapPosition").gameObject;
        TapPosList[2] = transform.Find("NodeLine3").Find("TapPosition").gameObject;
        TapPosList[3] = transform.Find("NodeLine4").Find("TapPosition").gameObject;
        TapPosList[4] = transform.Find("NodeLine5").Find("TapPosition").gameObject;
        TapPosList[5] = transform.Find("NodeLine6").Find("TapPosition").gameObject;

        // Starting the two indexes unequal makes state 2 load a preview on its first frame.
        curSelectAudioNum = 0;
        lastSelectAudioNum = -1;
    }

    void Update()
    {
        switch (curGameState)
        {
            case 0:
                // Restarting whenever it stops keeps the menu clip looping.
                if (!_audiosource.isPlaying) _audiosource.Play();
                samples_512.BeatOn();
                break;
            case 1: //TouchConform || tap enter return
                if (_audiosource.volume > 0)
                {
                    // Volume drops 0.325 per second, so fading from 1 takes about 3.1 seconds.
                    _audiosource.volume -= (0.65f * Time.deltaTime) / 2f;
                }
                else
                {
                    // The clip may have ended by itself during the fade, so the switch to state 2
                    // does not wait for it to be playing.
                    _audiosource.Stop();
                    curGameState = 2;
                    curSelectAudioNum = 0;
                    lastSelectAudioNum = -1;
                }
                samples_512.BeatOn();
                break;
            case 2:
                // Reloads only when the selection has changed; the old clip is unloaded first and
                // the new one is loaded from Resources by a path built from the selection index.
                if (curSelectAudioNum != lastSelectAudioNum)
                {
                    _audiosource.Stop();
                    string audioClipName = (9088 + curSelectAudioNum).ToString();
                    string path = "Sounds/" + audioClipName + "a#";
                    if (_audiosource.clip != null) Resources.UnloadAsset(_audiosource.clip);
                    if (curSelectAudioNum >= 0) _audiosource.clip = Resources.Load(path) as AudioClip;
                    _audiosource.volume = 1;
                    // Stop was just called, so this branch runs and records the index as loaded.
                    if (!_audiosource.isPlaying)
                    {
                        _audiosource.Play();
                        lastSelectAudioNum = curSelectAudioNum;
                        changeAudio = true;
                    }
                }
                // Restarting whenever it stops keeps the preview looping.
                if (!_audiosource.isPlaying) _audiosource.Play();
                samples_512.BeatOn();
                break;
            case 3: // setting game
                if (PreNodeSum != NodeCount) PreNodeSum = NodeCount;
                if (PrecurNodeCount != curNodeCount) PrecurNodeCount = curNodeCount;
                break;
            case 4:// gameReady
                break;
            case 5://gamestart

                // First frame of play, or first frame after a pause countdown: start the audio and
                // tell the note creator to go.
                if (!_audiosource.isPlaying && !playOnce)
                {
                    _audiosource.Play();
                    nodeCreater.MessageGetter("go");
                    playOnce = true;
                }

                // The started song has stopped, so it is treated as finished: after 2 seconds the
                // Clear message runs. State -1 matches no case, so later frames only do the
                // spectrum work.
                if (!_audiosource.isPlaying && playOnce)
                {
                    _audiosource.Stop();
                    PauseButton.SetActive(false);
                    StartCoroutine(counterDown(2, "Clear", 0));
                    if (EQMode) samples_512.CubesReset(true);
                    curGameState = -1;
                    // Returning skips the pause check and spectrum update for this frame.
                    return;
                }
                else
                {
                    // The audio clock, not frame time, drives note positions.
                    curPlayTime = _audiosource.time;
                    nodeCreater.NodeGo(curPlayTime);
                    samples_512.BeatOn();
                }
                break;

            case 6:
                // Used while the scene fades out: at 1.2 per second, full volume reaches 0 in
                // about 0.83 seconds, before ChangeLevel's 1-second wait ends.
                _audiosource.volume -= 1.2f * Time.deltaTime;
                break;
            case 7://Pause
                // Clearing the combo text keeps this branch from running again on later paused
                // frames.
                if (_audiosource.isPlaying && comboComment.GetComponent<TextMesh>().text != string.Empty)
                {
                    comboComment.GetComponent<TextMesh>().text = string.Empty;
                    _audiosource.Pause();
                }
                break;
            case 8:
                if (counterValue > 0)
                {
                    counterValue -= Time.deltaTime;
                    // Any int modulo 1 is 0, so only a change of whole second matters; from 4 the
                    // text shows 3, 2, 1 and then 0 before the value goes below 0.
                    if ((int)counterValue % 1 == 0 && (int)counterValue != counterINT)
                    {
                        comboComment.gameObject.SetActive(true);
                        counterINT = (int)counterValue;
                        string s = "" + counterINT;
                        comboComment.GetComponent<TextMesh>().text = s;
                        comboComment.GetComponent<TextMesh>().color = new Color(255f / 255f, 0.97f, 0f / 255f, 255f / 255f);
                    }
                }
                else if (counterValue <= 0)
                {
                    // The countdown has run out, so play starts and the text goes back to the
                    // smaller white style.
                    curGameState = 5;
                    comboComment.GetComponent<TextMesh>().fontSize = 15;
                    comboComment.GetComponent<TextMesh>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                    return;
                }
                break;
        }

        // GamePause only raises the flag; the switch to state 7 happens here so the note creator
        // gets Pause once.
        if (ForcePause && curGameState != 7)
        {
            nodeCreater.MessageGetter("Pause");
            curGameState = 7;
        }
        // Spectrum and bands update every frame unless a branch above returned.
        GetSpectrumAudioSource();
        MakeFrequencyBands();
    }

    /// <summary>
    /// Waits the given seconds, then applies the state if it is positive (0 leaves the state as it
    /// is), then sends the message.
    /// </summary>
    IEnumerator counterDown(float RealTime, string message = null, int state = 0)
    {
        yield return new WaitForSeconds(RealTime);
        if (state > 0 && state !=0) curGameState = state;
        if (message != null) MessageGetter(message);
    }

    /// <summary>
    /// Starts a fade, waits one second, then loads scene index 1.
    /// </summary>
    IEnumerator ChangeLevel()
    {
        transform.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene(1);
        yield break;
    }

    /// <summary>
    /// Dispatches on exact message strings; any unknown message is only logged.
    /// </summary>
    public void MessageGetter(string message)
    {
        if (message == "GameStart")
            curGameState = 1;
        else if (message == "EditingMode")
        {
            curGameState = 6;
            StartCoroutine(ChangeLevel());
        }
        else if (message == "complete")
        {
            // Shows all 12 login cubes again.
            for (int i = 0; i < 12; i++)
            {
                samples_512._LoginSampleCubes[i].SetActive(true);
            }
            stateControl.MessageGetter("loadComplete");
            samples_512.MessageGetter("loadComplete");
            curPlayTime = 0;
            // Four seconds because the first countdown frame already drops below 4 and shows 3.
            counterValue = 4;
            comboComment.GetComponent<TextMesh>().fontSize = 40;
            comboComment.GetComponent<CommentMesh>().mesh = true;
            comboComment.GetComponent<CommentMesh>().destoryTime = 1;
            comboComment.GetComponent<CommentMesh>().targetSize = 1.3f;
            // Steps for a full score: Unik adds 100/NodeCount, Good 80%, Normal 60% and Miss 1% of
            // that.
            RanKSocreCount[0] = 100f / NodeCount;//unik
            RanKSocreCount[1] = RanKSocreCount[0] * 0.8f;//gd
            RanKSocreCount[2] = RanKSocreCount[0] * 0.6f;//normal
            RanKSocreCount[3] = RanKSocreCount[0] * 0.01f;//miss
            // The map is loaded, so the countdown state takes over; it then enters play.
            curGameState = 8;
            PreNodeSum = NodeCount;
        }
        else if (message == "go")
        {
            comboComment.GetComponent<CommentMesh>().mesh = true;
            comboComment.GetComponent<CommentMesh>().destoryTime = 1;
            comboComment.GetComponent<CommentMesh>().targetSize = 1.3f;
        }
        else if (message == "Clear")
        {
            comboComment.gameObject.transform.localPosition = new Vector3(0, 2, 20);
            comboComment.SetActive(true);
            comboComment.GetComponent<CommentMesh>().destoryTime = 2;
            comboComment.GetComponent<CommentMesh>().targetSize = 2f;
            comboComment.GetComponent<TextMesh>().fontSize = 20;
            comboComment.GetComponent<TextMesh>().text = "Clear !!";
            // After 3 seconds, state 6 and the Score message.
            StartCoroutine(counterDown(3, "Score", 6));
        }
        else if (message == "Score")
        {
            comboComment.SetActive(true);
            comboComment.GetComponent<CommentMesh>().mesh = false;
            string rank = string.Empty;
            // Rank comes from the accumulated percentage; continuous-note ticks reported with Con
            // true never add to it.
            if (RanKSocreCount[4] >= 95f) rank = "S";
            else if (RanKSocreCount[4] >= 85f) rank = "A";
            else if (RanKSocreCount[4] >= 75f) rank = "B";
            else if (RanKSocreCount[4] >= 60f) rank = "C";
            else rank = "D";
            stateControl.scoreCheck(scoreCount, rank);
            // Appends the rank to the board text that Comment last built.
            scoreComment.GetComponent<TextMesh>().text += "\n" + "Rank\t\t : " + rank;
            scoreComment.SetActive(true);
            scoreComment.GetComponent<AudioSource>().Play();
            comboComment.gameObject.transform.localPosition = new Vector3(0, 7, 20);
            comboComment.GetComponent<TextMesh>().text = "Result";
        }
        else if (message == "Play")
        {
            // Replaces the preview with the full clip, whose path differs from the state 2 path
            // only by its last character.
            _audiosource.Stop();
            Resources.UnloadAsset(_audiosource.clip);
            string audioClipName = (9088 + curSelectAudioNum).ToString();
            string path = "Sounds/" + audioClipName + "a";
            _audiosource.clip = Resources.Load(path) as AudioClip;
            _audiosource.volume = 1;
            // State 3 does no audio work; the "complete" message moves on to the countdown.
            curGameState = 3;
            comboComment.gameObject.transform.localPosition = new Vector3(0, -4, 20);
            // An empty MapCount selects the default map path; otherwise the map name is the clip
            // name plus the custom suffix.
            if (StateControl.MapCount == string.Empty)
            {
                string name = _audiosource.clip.name + "#";
                curMapName = "Maps/" + name;
                nodeCreater.MessageGetter("Create");
            }
            else
            {
                string name = _audiosource.clip.name + "#";
                curMapName = name + StateControl.MapCount;
                nodeCreater.MessageGetter("CreateByCustom");
            }
            scoreComment.gameObject.SetActive(false);
            // Counters are reset for the new song; RanKSocreCount is rebuilt by "complete".
            commentCount[0] = 0;
            commentCount[1] = 0;
            commentCount[2] = 0;
            commentCount[3] = 0;
            scoreCount = 0;
            comboCount = 0;
        }
        else if (message == "GamePause")
        {
            // Clearing playOnce makes state 5 restart the source after the countdown, which
            // resumes it from where Pause left it. Update then moves to state 7 and stops the notes.
            playOnce = false;
            ForcePause = true;
        }
        else if (message == "Continue")
        {
            // Only a paused game resumes; it reruns the 4-second countdown, and state 5 restarts
            // the audio because playOnce is false.
            if (curGameState == 7)
            {
                playOnce = false;
                ForcePause = false;
                counterValue = 4;
                comboComment.GetComponent<TextMesh>().fontSize = 40;
                curGameState = 8;
                if (EQMode) samples_512.CubesReset(true);
            }
        }
        else if (message == "ReStart")
        {
            // Returns the song to 0 and clears counts and the rank total, but keeps the percentage
            // steps, since the map and NodeCount are the same.
            if (EQMode) samples_512.CubesReset(true);
            playOnce = false;
            _audiosource.time = 0f;
            _audiosource.Stop();
            curPlayTime = 0;
            ForcePause = false;
            comboComment.gameObject.transform.localPosition = new Vector3(0, -4, 20);
            scoreComment.gameObject.SetActive(false);
            commentCount[0] = 0;
            commentCount[1] = 0;
            commentCount[2] = 0;
            commentCount[3] = 0;
            RanKSocreCount[4] = 0;
            scoreCount = 0;
            comboCount = 0;
            nodeCreater.MessageGetter("ReDo");
        }
        else if (message == "Done")
        {
            // Two seconds later, back to the song-select state.
            StartCoroutine(counterDown(2, null, 2));
        }
        else if(message == "BackToMenu")
        {
            // Clears all play state; lastSelectAudioNum -1 makes state 2 reload the preview.
            ForcePause = false;
            comboComment.gameObject.SetActive(false);
            scoreComment.gameObject.SetActive(false);
            NodeCount = 0;
            curNodeCount = 0;
            RanKSocreCount[0] = 0;
            RanKSocreCount[1] = 0;
            RanKSocreCount[2] = 0;
            RanKSocreCount[3] = 0;
            RanKSocreCount[4] = 0;
            nodeCreater.MessageGetter("Back");
            for (int i = 0; i < 12; i++)
            {
                samples_512._LoginSampleCubes[i].SetActive(true);
            }
            samples_512.CubesReset(false);
            curGameState = 2;
            playOnce = false;
            lastSelectAudioNum = -1;
            curPlayTime = 0;
            samples_512.gameObject.GetComponent<MeshMerger>().ClearMeshFilters(1);
            samples_512.gameObject.GetComponent<MeshMerger>().ClearMeshFilters(2);
            samples_512.gameObject.GetComponent<MeshMerger>().ClearMeshFilters(3);
        }
        else if (message == "LeftAdd")
        {
            // Steps left through indexes 0 to 6, wrapping from 0 to 6.
            if (changeAudio)
            {
                if (curSelectAudioNum > 0)
                {
                    curSelectAudioNum--;
                }
                else
                {
                    curSelectAudioNum = 6;
                }
                changeAudio = false;
                stateControl.MessageGetter("LeftAdd");

            }
        }
        else if (message == "RightAdd")
        {
            // Steps right through indexes 0 to 6, wrapping from 6 to 0.
            if (changeAudio)
            {
                if (curSelectAudioNum < 6)
                {
                    curSelectAudioNum++;
                }
                else
                {
                    curSelectAudioNum = 0;
                }
                changeAudio = false;
                stateControl.MessageGetter("RightAdd");
            }
        }
        else
            Debug.Log(this.gameObject.name + " get message " + message);
    }

    void GetSpectrumAudioSource()
    {
        _audiosource.GetSpectrumData(sampleFFTdata, 0, FFTWindow.BlackmanHarris);
    }

    /// <summary>
    /// Bands cover bins 0–84, 85–169 and 170–254, each bin weighted by its index plus 1. Each sum
    /// is divided by the running count (85, 170, 255), not by the band width, and then scaled by
    /// 0.05, 0.1 and 1 times TestScale.
    /// </summary>
    void MakeFrequencyBands()
    {
        // make three frequency bandings
        int SampleNum = 0;
        for (int i = 0; i < 3; i++)
        {
            float tmp = 0.0f;
            int SampleInOneBand;
            SampleInOneBand = (i + 1) * 85;
            for (int j = SampleNum; j < SampleInOneBand; j++)
            {
                tmp += sampleFFTdata[SampleNum] * (SampleNum + 1);
                // Each band adds its own 85 samples once, so SampleNum reaches 85, 170 and 255
                // after each band.
                if (SampleNum < SampleInOneBand)
                    SampleNum++;
            }
            // SampleNum is cumulative here, so the second band is divided by 170 and the third by
            // 255.
            tmp /= SampleNum;
            switch (i)
            {
                case (0):
                    freBandFFTdata[i] = tmp * TestScale * 0.05f;
                    break;
                case (1):
                    freBandFFTdata[i] = tmp * TestScale * 0.1f;
                    break;
                case (2):
                    freBandFFTdata[i] = tmp * TestScale;
                    break;
            }
        }
    }

    /// <summary>
    /// Con true marks a tick of a held note, which changes combo and score but not the counts or
    /// the rank total. A com outside 0–3 leaves the text null, and the display only updates in
    /// state 5.
    /// </summary>
    public void Comment(int com, bool Con)
    {
        string commentText = null;
        switch (com)
        {
            case 0://miss
                // A miss breaks the combo but takes no score.
                comboCount = 0;
                if (MissCombo)
                {
                    commentText = "<color=\"#FF0000B4\">Miss</color>";
                    MissCombo = false;
                }
                else
                {
                    commentText = "<color=\"#FF0000B3\">Miss</color>";
                    MissCombo = true;
                }
                if (!Con)
                {
                    RanKSocreCount[4] += RanKSocreCount[3];
                    commentCount[0]++;
                }
                break;
            case 1://Normal
                comboCount++;
                scoreCount += 100;
                commentText = "<color=\"#FFFFFFB4\">Normal</color>";
                if (!Con)
                {
                    RanKSocreCount[4] += RanKSocreCount[2];
                    commentCount[1]++;
                }

                break;
            case 2://good
                comboCount++;
                scoreCount += 200;
                commentText = "<color=\"#5BFE6FB4\">Good!</color>";
                if (!Con)
                {
                    RanKSocreCount[4] += RanKSocreCount[1];
                    commentCount[2]++;
                }
                break;
            case 3://Unik!!!
                comboCount++;
                scoreCount += 300;
                commentText = "<color=\"#FEFB58B4\">Unik!!</color>";
                if (!Con)
                {
                    RanKSocreCount[4] += RanKSocreCount[0];
                    commentCount[3]++;
                }
                break;
        }
        // Autoplay replaces the judgement text, while score and counts still update.
        if (autoplay) commentText = "<color=\"#FEFB58B4\">AutoPlay</color>";
        if (curGameState == 5)
        {
            // The combo line appears from the second hit in a row.
            if (comboCount > 1)
                commentText += "\nCombo " + comboCount;
            comboComment.gameObject.SetActive(true);
            comboComment.GetComponent<TextMesh>().text = commentText;
            scoreComment.GetComponent<TextMesh>().text = "<color=\"#FEFB58\">Unik\t\t </color>: " + commentCount[3]
                                               + "\n<color=\"#5BFE6F\">Good\t\t </color>: " + commentCount[2]
                                               + "\n<color=\"gray\">Normal\t </color>: " + commentCount[1]
                                               + "\n<color=\"red\">Miss\t\t </color>: " + commentCount[0] + "\n" + "Score\t\t : " + scoreCount;
        }
    }
}
