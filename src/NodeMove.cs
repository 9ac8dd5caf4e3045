/*
 * Moves one note down its lane during play and handles how it ends. Once Go is set
 * (NodeCreater.NodeGo does this) and the NodeCreater's GO flag is on, Update slides the note to
 * the scoring target over 1/factor seconds, then on toward the miss position. A long note marked
 * Done shrinks to tap length before Hit removes it. In autoplay the note scores itself through
 * Settings.Comment and flashes TapLight. Hit takes the note out of checkTapTime's timing lists and
 * deactivates it; Init restores it for a replay.
 */
using System.Collections.Generic;
using UnityEngine;

public class NodeMove : MonoBehaviour
{
    public int NodeType, NodeNum, targetDiff;
    /// <summary>
    /// The trip to the scoring target takes 1/factor seconds, for example 0.5 seconds at factor 2.
    /// In manual play, conStillTime is subtracted from the elapsed time, which holds the motion
    /// back by that amount.
    /// </summary>
    public float moveTime, conStillTime, StartAeraZ, factor, DissTime;
    public GameObject scoreTarget,missTarget;
    public Vector3 InitPos, InitScale, TartgetScale,missTargetPos, failScale;
    private NodeCreater _nodeCreater;
    private float curTime, lastTime, fadeingTime,targetAlpha,lastAlpha,alphaDiffTime, targetMoveTime = 0.2f, ScaleTime;
    public Vector3 StartAera;
    public Color InitColor, SelectColor;
    private Settings settings;
    private TapLight tapLight;
    public int curNodeLine;
    public bool Done,trim,editMode, target, Hitable = true, Go;
    private checkTapTime CheckTapTime;

    /// <summary>
    /// Must run after InitPos, the scale and missTarget are set. It expects TapPosition, holding
    /// NodeLight, under the lane, and NodeCreater with Settings two levels up.
    /// </summary>
    public void StartSet()
    {
        // 0.0455 / 0.91 is 0.05, so a long note takes 0.05 seconds per type unit to shrink; type 4
        // takes 0.2 seconds.
        ScaleTime = 0.0455f * NodeType / 0.91f;

        StartAera = InitPos;
        StartAeraZ = InitPos.z - transform.localScale.z / 2;
        missTargetPos = missTarget.transform.localPosition;
        InitColor = new Color(0,1,(202/255f));
        SelectColor = new Color(1, 1, 0);
        _nodeCreater = transform.parent.parent.transform.GetComponent<NodeCreater>();
        settings = transform.parent.parent.GetComponent<Settings>();
        tapLight = transform.parent.Find("TapPosition").Find("NodeLight").GetComponent<TapLight>();
        Hitable = true;
        CheckTapTime = transform.parent.Find("TapPosition").GetComponent<checkTapTime>();
        lastTime = 0;
    }

    public void ColorChange(bool Select)
    {
        if (Select)
        {
            SelectColor.a = 1;
            gameObject.GetComponent<Renderer>().material.color = SelectColor;
        }
        else
        {
            InitColor.a = 1;
            gameObject.GetComponent<Renderer>().material.color = InitColor;
        }
    }

    /// <summary>
    /// Like Init, but keeps the colour, Go, lastTime, conStillTime and failScale.
    /// </summary>
    public void DataChangeReset()
    {
        ScaleTime = 0.0455f * NodeType / 0.91f;

        transform.localPosition = InitPos;
        transform.localScale = InitScale;

        StartAera = InitPos;
        // The start z is the note's near end, where Update's Lerp begins.
        StartAeraZ = InitPos.z - transform.localScale.z / 2;

        curTime = 0;

        Done = false;
        trim = false;
        target = false;
        Hitable = true;
    }

    public void Init()
    {
        ScaleTime = 0.0455f * NodeType / 0.91f;

        transform.localPosition = InitPos;
        transform.localScale = InitScale;

        StartAera = InitPos;
        StartAeraZ = InitPos.z - transform.localScale.z / 2;

        ColorChange(false);

        curTime = 0;
        lastTime = 0;
        conStillTime = 0;

        failScale = new Vector3(0, 0, 0);

        Done = false;
        trim = false;
        target = false;
        Hitable = true;
        Go = false;
    }

    /// <summary>
    /// Moves alpha toward a random target over 0.1 seconds, then picks a new target. lastAlpha is
    /// sampled at each restart, so one step continues from where the last one ended.
    /// </summary>
    private void AlphaChange()
    {
        if (fadeingTime<=0)
        {
            lastAlpha = gameObject.GetComponent<MeshRenderer>().material.color.a;
            targetAlpha = Random.Range(0f, 1f);
        }

        fadeingTime += Time.deltaTime;
        Color tar = gameObject.GetComponent<MeshRenderer>().material.color;
        alphaDiffTime = fadeingTime / 0.1f;
        tar.a = Mathf.Lerp(lastAlpha, targetAlpha, alphaDiffTime);
        gameObject.GetComponent<MeshRenderer>().material.color = tar;

        if (alphaDiffTime >= 1)
        {
            fadeingTime = 0;
        }
    }

    /// <summary>
    /// A note that is Done is parked at (1000, 1000, 1000) and stopped. Every note is removed from
    /// checkTapTime's lists (TimingCon for long notes, Timing for taps) and deactivated.
    /// </summary>
    public void Hit()
    {
        if(Done)
        {
            if (!editMode)
            {
                transform.position = new Vector3(1000, 1000, 1000);
            }
            else
            {
                transform.position = new Vector3(1000, 1000, 1000);
            }
            Go = false;
            Hitable = false;
        }

        if (NodeType > 1)
        {
            if (CheckTapTime.TimingCon["Perfect"].Contains(gameObject))
                CheckTapTime.TimingCon["Perfect"].Remove(gameObject);
            if (CheckTapTime.TimingCon["Good"].Contains(gameObject))
                CheckTapTime.TimingCon["Good"].Remove(gameObject);
            if (CheckTapTime.TimingCon["Normal"].Contains(gameObject))
                CheckTapTime.TimingCon["Normal"].Remove(gameObject);
            if (CheckTapTime.TimingCon["Miss"].Contains(gameObject))
                CheckTapTime.TimingCon["Miss"].Remove(gameObject);
        }
        else
        {
            if (CheckTapTime.Timing["Perfect"].Contains(gameObject))
                CheckTapTime.Timing["Perfect"].Remove(gameObject);
            if (CheckTapTime.Timing["Good"].Contains(gameObject))
                CheckTapTime.Timing["Good"].Remove(gameObject);
            if (CheckTapTime.Timing["Normal"].Contains(gameObject))
                CheckTapTime.Timing["Normal"].Remove(gameObject);
            if (CheckTapTime.Timing["Miss"].Contains(gameObject))
                CheckTapTime.Timing["Miss"].Remove(gameObject);
        }
        
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (!settings.autoplay && Go)
        {
            if (_nodeCreater.GO)
            {
                curTime += Time.deltaTime;
                
                // diffT reaches 1 after 1/factor seconds of motion. At factor 2, a curTime of 0.25
                // with no still time gives 0.5, which is halfway.
                float diffT = (curTime-conStillTime) / (1/factor);

                // This counts from the moment the note reaches the target and spans targetMoveTime
                // (0.2 seconds) of travel on to the miss position.
                float aimMoveTime = (curTime - (1 / factor) - conStillTime) / targetMoveTime;

                if (!target)
                {
                    float targetPos = Mathf.Lerp(StartAeraZ, scoreTarget.transform.localPosition.z + scoreTarget.transform.localScale.z / 2, diffT);
                    // Lerp gives the z of the note's near end; half the length is added because
                    // the position is the centre.
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, targetPos+transform.localScale.z/2);
                    // The flicker applies only during the last second before the target.
                    if(_nodeCreater.NodeEffectFade && (1/factor - curTime+conStillTime)<=1)
                    {
                        AlphaChange();
                    }

                    if (diffT >= 1)
                    {
                        target = true;
                    }
                }

                if (target && !trim)
                {
                    float targetPos = Mathf.Lerp(scoreTarget.transform.localPosition.z - scoreTarget.transform.localScale.z / 2, missTargetPos.z, aimMoveTime);
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, targetPos + transform.localScale.z / 2);
                }
            }

            if (_nodeCreater.GO && Done)
            {
                if (NodeType > 1)
                {
                    if (transform.localScale.z > TartgetScale.z)
                    {
                        float diffScaleTime = (curTime - (1 / factor) - conStillTime) / ScaleTime;
                        // The note shrinks from the size it had when it was missed. Its near end
                        // stays on the miss position.
                        transform.localScale = Vector3.Lerp(failScale, TartgetScale, diffScaleTime);
                        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, missTargetPos.z + transform.localScale.z / 2);
                    }
                    else if (transform.localScale.z <= TartgetScale.z)
                    {
                        // Once the note is at tap length, it is removed.
                        Hit();
                    }
                }
            }

        }
        else if (settings.autoplay && Go && _nodeCreater.GO)
        {
            // Autoplay times the note from curTime alone and ignores conStillTime.
            curTime += Time.deltaTime;
            float diffT = curTime / (1/factor);

            if (!target)
            {
                float targetPos = Mathf.Lerp(StartAeraZ, scoreTarget.transform.localPosition.z + scoreTarget.transform.localScale.z / 2, diffT);
                transform.localPosition = new Vector3(0, 0.5f, targetPos+transform.localScale.z/ 2);

                if (_nodeCreater.NodeEffectFade && (1 / factor - curTime) <= 1)
                {
                    AlphaChange();
                }

                if (diffT >= 1)
                {
                    target = true;
                }
            }

            if (target && NodeType == 1)
            {
                settings.Comment(3, false);
                Done = true;
                tapLight.Tap();
                Hit();
            }

            // A long note ends when it has shrunk to tap length or when ScaleTime has passed since
            // it reached the target.
            if (transform.localScale.z <= TartgetScale.z || (curTime - (1/factor)) >= ScaleTime)
            {
                if (NodeType > 1)
                {
                    settings.Comment(3, false);
                    Done = true;
                    Hit();
                    return;
                }
            }

            if (target && NodeType>1)
            {
                if (transform.localScale.z >= TartgetScale.z)
                {
                    float diffScaleTime = (curTime - (1 / factor)) / (ScaleTime);

                    transform.localScale = Vector3.Lerp(InitScale, TartgetScale, diffScaleTime);
                    // While shrinking from InitScale, the note's near end is held on the scoring
                    // target.
                    transform.localPosition = new Vector3(0, 0.5f, scoreTarget.transform.localPosition.z + scoreTarget.transform.localScale.z / 2+transform.localScale.z/2);

                    tapLight.Tap();

                    // A tick is scored every ScaleTime/NodeType seconds, which is 0.05 seconds for
                    // any type.
                    if ((curTime - (1 / factor) - lastTime) > (ScaleTime/NodeType))
                    {
                        settings.Comment(3, true);
                        lastTime = (curTime - (1 / factor) );
                    }
                }
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        // Counts a miss only on the first entry and only while Hitable. It sets alpha to 0.5 and
        // records failScale for the shrink. Taps are removed at once, while long notes shrink away
        // in Update.
        if (collider.CompareTag("MissAera") && !settings.autoplay && !editMode)
        {
            if (!Done)
            {
                Color a = gameObject.GetComponent<Renderer>().material.color;
                a.a = 0.5f;
                gameObject.GetComponent<Renderer>().material.color = a;
                if(Hitable)
                    settings.Comment(0, false);
                Done = true;
                Hitable = false;
                failScale = transform.localScale;
            }

            if (NodeType == 1)
            {
                Hit();
            }
        }

        if (collider.CompareTag("EndLine"))
        {
        }
    }

}
