/*
 * Judges taps on one lane. Timing holds tap notes and TimingCon holds held notes, each keyed by
 * judgement window. Tap takes the best non-empty window, marks its first note as hit and reports
 * the judgement to Settings.Comment. TapCon, while a hold lasts, shrinks the held note over time,
 * reports repeated ticks and finally a completed judgement. TapConFail dims the note, drops it and
 * reports a miss. AccuracyDetectType[0] is for taps and [1] is for holds, and each is reset to -1
 * after its final report.
 */
using System.Collections.Generic;
using UnityEngine;

public class checkTapTime : MonoBehaviour
{
    //元件
    public GameObject perfactAera;
    public GameObject goodAera;
    public GameObject normalAera;
    public GameObject missAera;
    public TapLight tapLight;

    //變數
    public float trimdiff = 10f;
   
    //計拍
    public Dictionary<string, List<GameObject>> Timing = new Dictionary<string, List<GameObject>>
            {
                {"Perfect", new List<GameObject>()},
                {"Good", new List<GameObject>()},
                {"Normal", new List<GameObject>()},
                {"Miss", new List<GameObject>()},
            };

    /// <summary>
    /// Same window keys as Timing, for held notes.
    /// </summary>
    public Dictionary<string, List<GameObject>> TimingCon = new Dictionary<string, List<GameObject>>
            {
                {"Perfect", new List<GameObject>()},
                {"Good", new List<GameObject>()},
                {"Normal", new List<GameObject>()},
                {"Miss", new List<GameObject>()},
            };

    //內部使用變數
    private float TapConLocalZ;
    private int[] AccuracyDetectType;
    private float curTime;
    private float lastTime;
    private float ScaleTime;
    private Settings settings;

    // Use this for initialization
    void Awake()
    {
        // Settings must sit on this object's grandparent; otherwise settings is null and every
        // report throws.
        settings = this.gameObject.transform.parent.parent.GetComponent<Settings>();
        AccuracyDetectType = new int[2];
    }

    public void MessageGetter(string message)
    {
        // Clears every window and the hold timers so a restarted song starts with no pending
        // notes.
        if (message == "ReDo")
        {
            Timing["Perfect"].Clear();
            Timing["Good"].Clear();
            Timing["Normal"].Clear();
            Timing["Miss"].Clear();
            TimingCon["Perfect"].Clear();
            TimingCon["Good"].Clear();
            TimingCon["Normal"].Clear();
            TimingCon["Miss"].Clear();
            curTime = 0;
            lastTime = 0;
        }
    }

    public void Tap()
    {
        tapLight.Tap();
        // Windows are checked from best to worst, and only the first non-empty one is judged; with
        // all four empty, only the light reacts.
        if (Timing["Perfect"].Count != 0)
        {
            AccuracyDetectType[0] = 3;//Unik
            notesDelete("Perfect");
        }
        else if (Timing["Good"].Count != 0)
        {
            AccuracyDetectType[0] = 2;//Good
            notesDelete("Good");
        }
        else if (Timing["Normal"].Count != 0)
        {
            AccuracyDetectType[0] = 1;//Normal
            notesDelete("Normal");
        }
        else if (Timing["Miss"].Count != 0)
        {
            AccuracyDetectType[0] = 0;//Miss
            notesDelete("Miss");
        }
    }

    public void TapCon()
    {
        tapLight.Tap();
        if (TimingCon["Perfect"].Count != 0)
        {
            AccuracyDetectType[1] = 3;//Unik
            notesDeleteCon("Perfect", false);
        }
        else if (TimingCon["Good"].Count != 0)
        {
            AccuracyDetectType[1] = 2;//Good
            notesDeleteCon("Good", false);
        }
        else if (TimingCon["Normal"].Count != 0)
        {
            AccuracyDetectType[1] = 1;//Normal
            notesDeleteCon("Normal", false);
        }
        else if (TimingCon["Miss"].Count != 0)
        {
            AccuracyDetectType[1] = 0;//miss
            // A held note still in the Miss window is dimmed and the whole Miss list is cleared,
            // with no judgement reported.
            TimingCon["Miss"][0].GetComponent<NodeMove>().Hitable = false;
            Color c = TimingCon["Miss"][0].gameObject.GetComponent<Renderer>().material.color;
            c.a = 0.5f;
            TimingCon["Miss"][0].gameObject.GetComponent<Renderer>().material.color = c;
            TimingCon["Miss"].Clear();
        }
    }

    /// <summary>
    /// Each non-empty window ends its first held note as a miss, so one call can report up to three
    /// misses.
    /// </summary>
    public void TapConFail()
    {
        if (TimingCon["Perfect"].Count != 0)
        {
            AccuracyDetectType[1] = 0;
            notesDeleteCon("Perfect", true);
        }
        if (TimingCon["Good"].Count != 0)
        {
            AccuracyDetectType[1] = 0;
            notesDeleteCon("Good",true);
        }
        if (TimingCon["Normal"].Count != 0)
        {
            AccuracyDetectType[1] = 0;
            notesDeleteCon("Normal", true);
        }
    }

    private void notesDelete(string key)
    {
        // Acts only on the first note in the list; removing it is not done here.
        Timing[key][0].GetComponent<NodeMove>().Hitable = false;
        Timing[key][0].GetComponent<NodeMove>().Done = true;
        Timing[key][0].GetComponent<NodeMove>().Hit();
        settings.Comment(AccuracyDetectType[0], false); 
        AccuracyDetectType[0] = -1;
    }

    private void notesDeleteCon(string key, bool fail)
    {
        try
        {
            if (!fail)
            {
                if (!TimingCon[key][0].transform.GetComponent<NodeMove>().Done && key != "Miss")
                {
                    // First frame of a hold: store the far end of the score target (position plus
                    // half its depth) and the shrink time, 0.0455/0.91 = 0.05 s per NodeType unit,
                    // so NodeType 4 gives 0.2 s. The entry judgement is reported as a tick, and
                    // the other windows are cleared so the note is judged once.
                    if (!TimingCon[key][0].transform.GetComponent<NodeMove>().trim)
                    {
                        TapConLocalZ = TimingCon[key][0].transform.GetComponent<NodeMove>().scoreTarget.transform.localPosition.z + TimingCon[key][0].transform.GetComponent<NodeMove>().scoreTarget.transform.localScale.z / 2;
                        ScaleTime = 0.0455f * TimingCon[key][0].transform.GetComponent<NodeMove>().NodeType / 0.91f;
                        TimingCon[key][0].transform.GetComponent<NodeMove>().trim = true;
                        settings.Comment(AccuracyDetectType[1], true);
                        TimingCon[key][0].GetComponent<NodeMove>().Hitable = false;
                        if (key != "Perfect") TimingCon["Perfect"].Clear();
                        if (key != "Good") TimingCon["Good"].Clear();
                        if (key != "Normal") TimingCon["Normal"].Clear();
                    }


                    // Scale follows curTime/ScaleTime, and the note's centre is placed half its
                    // depth from TapConLocalZ so that end stays fixed while it shrinks.
                    if (TimingCon[key][0].transform.localScale.z >= 0.013f && TimingCon[key][0].transform.GetComponent<NodeMove>().target)
                    {
                        float t = curTime / ScaleTime;
                        TimingCon[key][0].transform.localScale = Vector3.Lerp(TimingCon[key][0].GetComponent<NodeMove>().InitScale, TimingCon[key][0].GetComponent<NodeMove>().TartgetScale, t);
                        TimingCon[key][0].transform.localPosition = new Vector3(TimingCon[key][0].transform.localPosition.x, TimingCon[key][0].transform.localPosition.y, TapConLocalZ + TimingCon[key][0].transform.localScale.z / 2);
                        // A tick every ScaleTime/NodeType seconds, which is 0.05 s, reports Unik
                        // with Con true; with NodeType 4 that is four ticks over 0.2 s.
                        if (curTime - lastTime >= ScaleTime / TimingCon[key][0].transform.GetComponent<NodeMove>().NodeType)
                        {
                            AccuracyDetectType[1] = 3;
                            settings.Comment(AccuracyDetectType[1], true);
                            lastTime = curTime;
                            
                        }
                        curTime += Time.deltaTime;
                        TimingCon[key][0].transform.GetComponent<NodeMove>().conStillTime = curTime;
                    }

                    // At a depth of 0.013 or less the hold is done. The final report counts once
                    // toward counts and rank, using AccuracyDetectType[1], which a tick has set to
                    // 3 if any tick occurred.
                    if (TimingCon[key][0].transform.localScale.z <= 0.013f)
                    {
                        TimingCon[key][0].GetComponent<NodeMove>().Done = true;
                        TimingCon[key][0].GetComponent<NodeMove>().Hit();
                        curTime = 0f;
                        lastTime = 0f;
                        settings.Comment(AccuracyDetectType[1], false);
                        AccuracyDetectType[1] = -1;
                    }
                }
            }
            else
            {
                // A failed hold records where the remaining part starts, dims the note, reports
                // the miss set by TapConFail and removes the note from the window.
                TimingCon[key][0].GetComponent<NodeMove>().StartAeraZ = TimingCon[key][0].GetComponent<NodeMove>().InitPos.z - TimingCon[key][0].transform.localScale.z / 2;
                TimingCon[key][0].GetComponent<NodeMove>().trim = false;
                TimingCon[key][0].transform.GetComponent<NodeMove>().conStillTime = curTime;
                TimingCon[key][0].GetComponent<NodeMove>().Hitable = false;
                Color c = TimingCon[key][0].gameObject.GetComponent<Renderer>().material.color;
                c.a = 0.5f;
                TimingCon[key][0].gameObject.GetComponent<Renderer>().material.color = c;
                settings.Comment(AccuracyDetectType[1], false);
                AccuracyDetectType[1] = -1;
                curTime = 0f;
                lastTime = 0f;
                TimingCon[key].RemoveAt(0);
            }
        }
        catch (System.NullReferenceException Err)
        {
            Debug.LogError("Null Error" + Err);
        }
    }
}
