/*
 * Finds the scene objects under this frame's touches or left mouse button by casting a ray from
 * the main camera through each screen point and keeping the first collider it hits. Four touch
 * methods differ only in which touch phase they keep (Began, Stationary, Ended, Moved), and each
 * maps the hit object to that phase. Two mouse methods map the hit object to its parent's name:
 * one on the press frame, one while the button is held. Each call builds a fresh dictionary from
 * the current frame's Input and shares no state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TapGetter : MonoBehaviour
{
    //每次触控一次获得一个Dictionary
    public Dictionary<GameObject, TouchPhase> OnTouchPhase()
    {
        // Keys are the first collider each ray hits. Two fingers on the same object in one frame
        // give that object once.
        Dictionary<GameObject, TouchPhase> myDictionary = new Dictionary<GameObject, TouchPhase>();
        //如果手指碰到屏幕
        if (Input.touchCount > 0)
        {
            // Each index is one finger; touches in any other phase are skipped, so a finger that
            // moved on this frame adds nothing here.
            for(int i = 0;i < Input.touchCount; i++)
            {
                //touches[i]对应一个手指
                Touch touch = Input.GetTouch(i);
                //如果刚开始碰到手指
                if (touch.phase == TouchPhase.Began)
                {
                    //获得射线(屏幕上一个点（无穿透 无实体）)
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                    // The empty struct is only a target for the out parameter; Raycast fills it
                    // when it returns true.
                    RaycastHit hit = new RaycastHit();
                    //延射线发射 射线碰到物体
                    if (Physics.Raycast(ray, out hit))
                    {
                        // The indexer, unlike Add, does not throw when a second finger lands on
                        // the same object.
                        myDictionary[hit.collider.gameObject] = touch.phase;

                    }

                }

            }

        }
        // Returns an empty dictionary, never null, when nothing touched or every ray missed.
        return myDictionary;
    }

    //每次触控持续期间获得一个Dictionary
    public Dictionary<GameObject, TouchPhase> OnTouchPhaseContinue()
    {
        // Same scan as OnTouchPhase but keeps only fingers held still on this frame, so a held
        // finger reports its object every frame until it moves or lifts.
        Dictionary<GameObject, TouchPhase> myDictionary = new Dictionary<GameObject, TouchPhase>();
        //如果手指碰到屏幕
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                //touches[i]对应一个手指
                Touch touch = Input.GetTouch(i);
                //如果手指保持不动
                if (touch.phase == TouchPhase.Stationary)
                {
                    //获得射线(屏幕上一个点（无穿透 无实体）)
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                    RaycastHit hit = new RaycastHit();
                    //延射线发射 射线碰到物体
                    if (Physics.Raycast(ray, out hit) && hit.collider.gameObject)
                    {
                        myDictionary[hit.collider.gameObject] = touch.phase;

                    }

                }

            }

        }
        return myDictionary;
    }

    /// <summary>
    /// Keeps fingers lifted on this frame; the ray uses the lift position, so the result is the
    /// object under the finger at release, not where the touch began.
    /// </summary>
    public Dictionary<GameObject, TouchPhase> OnTouchPhaseContinueCancel()
    {
        Dictionary<GameObject, TouchPhase> myDictionary = new Dictionary<GameObject, TouchPhase>();
        //如果手指碰到屏幕
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                //touches[i]对应一个手指
                Touch touch = Input.GetTouch(i);
                //如果手指离开屏幕
                if (touch.phase == TouchPhase.Ended)
                {
                    //获得射线(屏幕上一个点（无穿透 无实体）)
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                    RaycastHit hit = new RaycastHit();
                    //延射线发射 射线碰到物体
                    if (Physics.Raycast(ray, out hit) && hit.collider.gameObject)
                    {
                        myDictionary[hit.collider.gameObject] = touch.phase;

                    }

                }

            }

        }
        return myDictionary;
    }

    //每次滑动期间获得一个Dictionary
    public Dictionary<GameObject, TouchPhase> OnTouchPhaseSlide()
    {
        // Keeps fingers that moved on this frame, reporting the object each is over now, so a
        // slide across several objects reports them on successive frames.
        Dictionary<GameObject, TouchPhase> myDictionary = new Dictionary<GameObject, TouchPhase>();
        //如果手指碰到屏幕
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                //touches[i]对应一个手指
                Touch touch = Input.GetTouch(i);
                //如果手指滑动
                if (touch.phase == TouchPhase.Moved)
                {
                    //获得射线(屏幕上一个点（无穿透 无实体）)
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                    RaycastHit hit = new RaycastHit();
                    //延射线发射 射线碰到物体
                    if (Physics.Raycast(ray, out hit) && hit.collider.gameObject)
                    {
                        myDictionary[hit.collider.gameObject] = touch.phase;

                    }

                }

            }

        }
        return myDictionary;
    }

    /// <summary>
    /// True only on the frame the left button goes down; the value is the name of the hit object's
    /// parent transform.
    /// </summary>
    public Dictionary<GameObject, string> OnMousePhase()
    {
        Dictionary<GameObject, string> myDictionary = new Dictionary<GameObject, string>();
        if (Input.GetMouseButtonDown(0))
        {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit))
            {
                // Only one ray is cast, so Add cannot meet a duplicate key here.
                myDictionary.Add(hit.collider.gameObject, hit.collider.gameObject.transform.parent.name);
            }

        }
        return myDictionary;
    }

    public Dictionary<GameObject, string> OnMousePhaseCon()
    {
        Dictionary<GameObject, string> myDictionary = new Dictionary<GameObject, string>();
        // Unlike OnMousePhase, this fires on every frame the left button is held, so dragging over
        // objects reports each one in turn.
        if (Input.GetMouseButton(0))
        {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit))
            {
                myDictionary.Add(hit.collider.gameObject, hit.collider.gameObject.transform.parent.name);
            }

        }
        return myDictionary;
    }
}
