/*
 * Lets the user pick a note to edit by tapping it: each frame, when the MAP component is out of
 * preview mode and its curState is 3, touches that begin on a Node or LongNode object make that
 * object the map's current edit node. The previous selection is switched off with
 * ColorChange(false) and the new one switched on, its data is written to the info text, and the
 * delete and move/length buttons are enabled. The MAP reference comes from the child named Mapper
 * in Start, which Unity runs before the first Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TapHomeCreate : MonoBehaviour
{
    /// <summary>
    /// Read by every Update, so the Mapper child must exist and carry MAP.
    /// </summary>
    MAP map;

    private void Start()
    {
        map = transform.Find("Mapper").GetComponent<MAP>();
    }
    //每次触控一次获得一个Dictionary
    public Dictionary<GameObject, TouchPhase> OnTouchPhase()
    {
        Dictionary<GameObject, TouchPhase> myDictionary = new Dictionary<GameObject, TouchPhase>();
        //如果手指碰到屏幕
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                //touches[i]对应一个手指
                Touch touch = Input.GetTouch(i);
                //如果刚开始碰到手指
                if (touch.phase == TouchPhase.Began)
                {
                    //获得射线(屏幕上一个点（无穿透 无实体）)
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                    RaycastHit hit = new RaycastHit();
                    //延射线发射 射线碰到物体
                    if (Physics.Raycast(ray, out hit))
                    {
                        myDictionary[hit.collider.gameObject] = touch.phase;

                    }

                }

            }

        }
        return myDictionary;
    }

    public Dictionary<GameObject, string> OnMousePhase()
    {
        Dictionary<GameObject, string> myDictionary = new Dictionary<GameObject, string>();
        if (Input.GetMouseButtonDown(0))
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

    private void Update()
    {
        if (!map.previewMode && map.curState == 3)
        {
            Dictionary<GameObject, TouchPhase> dic = OnTouchPhase();
            // OnTouchPhase returns an empty dictionary rather than null, so with no hit the loop
            // simply runs zero times.
            if (dic != null)
            {
                // When several fingers begin on different notes in one frame, each is selected in
                // turn and the one handled last stays selected.
                foreach (GameObject tapped in dic.Keys)
                {
                    if (tapped.tag == "Node" || tapped.tag == "LongNode")
                    {
                        // Null before the first selection; otherwise the old note's highlight is
                        // turned off before the reference is replaced.
                        if (map.curEditNode != null)
                        {
                            map.curEditNode.ColorChange(false);
                        }
                        // Assumes every Node or LongNode object carries NodeMoveEdit.
                        map.curEditNode = tapped.GetComponent<NodeMoveEdit>();
                        map.curEditNode.ColorChange(true);
                        // moveTime is shown with four decimals, e.g. 1.5 becomes 1.5000; the
                        // Length line shows NodeType, and NodeSum reads the static count on MAP
                        // rather than this instance.
                        map.NodeDataText.GetComponent<Text>().text = $"MoveTime : {map.curEditNode.moveTime.ToString("F4")}\n" +
                            $"NodeLine : {map.curEditNode.curNodeLine}\n" +
                            $"NodeNum : {map.curEditNode.NodeNum}\n" +
                            $"Length : {map.curEditNode.NodeType}\n" +
                            $"NodeSum : {MAP.curNodeCount}";
                        // Each button is enabled only if currently disabled, so after the first
                        // selection these checks change nothing; nothing in this class disables
                        // them again.
                        if (!map.DeleteNodeButton.GetComponent<Button>().interactable)
                        {
                            map.DeleteNodeButton.GetComponent<Button>().interactable = true;
                        }
                        if (!map.LocateChange.transform.Find("UpAdd").GetComponent<Button>().interactable)
                        {
                            map.LocateChange.transform.Find("UpAdd").GetComponent<Button>().interactable = true;
                        }
                        if (!map.LocateChange.transform.Find("DownAdd").GetComponent<Button>().interactable)
                        {
                            map.LocateChange.transform.Find("DownAdd").GetComponent<Button>().interactable = true;
                        }
                        if (!map.LocateChange.transform.Find("RightAdd").GetComponent<Button>().interactable)
                        {
                            map.LocateChange.transform.Find("RightAdd").GetComponent<Button>().interactable = true;
                        }
                        if (!map.LocateChange.transform.Find("LeftAdd").GetComponent<Button>().interactable)
                        {
                            map.LocateChange.transform.Find("LeftAdd").GetComponent<Button>().interactable = true;
                        }
                        // The length panel has only Up and Down buttons, unlike the four-direction
                        // position panel above.
                        if (!map.LengthChange.transform.Find("UpAdd").GetComponent<Button>().interactable)
                        {
                            map.LengthChange.transform.Find("UpAdd").GetComponent<Button>().interactable = true;
                        }
                        if (!map.LengthChange.transform.Find("DownAdd").GetComponent<Button>().interactable)
                        {
                            map.LengthChange.transform.Find("DownAdd").GetComponent<Button>().interactable = true;
                        }
                    }
                }
            }
        }
    }
}
