/*
 * Sends this object's name upward as a MessageGetter message while touchAble is set.
 */
using UnityEngine;

public class TouchMessager : MonoBehaviour
{
    public bool touchAble = true;

    public void send()
    {
        if(touchAble)
            SendMessageUpwards("MessageGetter", gameObject.transform.name);
    }
}
