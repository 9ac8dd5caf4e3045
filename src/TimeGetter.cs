/*
 * Tracks which notes are inside this trigger, in lists on the checkTapTime component keyed by this
 * object's name: Timing for Node, TimingCon for LongNode. A note is added on entry only when
 * autoplay is off, its NodeMove reports Hitable and it is not already listed; on exit it is
 * removed if listed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeGetter : MonoBehaviour
{
    public GameObject tapPosition;
    private checkTapTime checkTapTime;
    private Settings settings;

    private void Awake()
    {
        checkTapTime = tapPosition.GetComponent<checkTapTime>();
        // Settings is read from the object three levels up the hierarchy.
        settings = transform.parent.parent.parent.GetComponent<Settings>();
    }
    private void OnTriggerEnter(Collider collider)
    {
        if(!settings.autoplay)
        {
            if (collider.CompareTag("Node") && checkTapTime != null)
            {
                bool hitable = collider.gameObject.GetComponent<NodeMove>().Hitable;
                // The Contains check keeps each note listed at most once.
                if (
                checkTapTime.Timing[gameObject.name].Contains(collider.gameObject) == false
                && hitable) checkTapTime.Timing[gameObject.name].Add(collider.gameObject);
            }
            if (collider.CompareTag("LongNode") && checkTapTime != null)
            {
                bool hitable = collider.gameObject.GetComponent<NodeMove>().Hitable;
                if (
                    checkTapTime.TimingCon[gameObject.name].Contains(collider.gameObject) == false
                    && hitable) checkTapTime.TimingCon[gameObject.name].Add(collider.gameObject);
            }
        }
    }
    private void OnTriggerExit(Collider collider)
    {
        // Tap notes and long notes are removed on exit, and this runs even under autoplay.
        if (collider.CompareTag("Node") && checkTapTime != null)
        {
            if (
            checkTapTime.Timing[gameObject.name].Contains(collider.gameObject) == true)
                checkTapTime.Timing[gameObject.name].Remove(collider.gameObject);
        }
        if (collider.CompareTag("LongNode") && checkTapTime != null)
        {
            if (
            checkTapTime.TimingCon[gameObject.name].Contains(collider.gameObject) == true)
                checkTapTime.TimingCon[gameObject.name].Remove(collider.gameObject);
        }
    }
}
