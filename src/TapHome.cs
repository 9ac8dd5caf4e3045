using UnityEngine;

/// <summary>
/// The player's input in the game scene: fingers and the mouse on a lane's TapAera judge that lane
/// through its TapPosition's checkTapTime.
/// </summary>
public class TapHome : MonoBehaviour
{
    TapGetter tapGetter;

    void Awake()
    {
        tapGetter = GetComponent<TapGetter>();
    }

    void Update()
    {
        foreach (GameObject key in tapGetter.OnTouchPhase().Keys)
        {
            checkTapTime lane = Lane(key);
            if (lane != null)
            {
                lane.Tap();
                lane.TapCon();
            }
        }
        foreach (GameObject key in tapGetter.OnTouchPhaseContinue().Keys)
        {
            if (Lane(key) != null) Lane(key).TapCon();
        }
        foreach (GameObject key in tapGetter.OnTouchPhaseSlide().Keys)
        {
            if (Lane(key) != null) Lane(key).TapCon();
        }
        foreach (GameObject key in tapGetter.OnTouchPhaseContinueCancel().Keys)
        {
            if (Lane(key) != null) Lane(key).TapConFail();
        }
        foreach (GameObject key in tapGetter.OnMousePhase().Keys)
        {
            if (Lane(key) != null) Lane(key).Tap();
        }
        // Held includes the press frame, so a click also starts a long note.
        foreach (GameObject key in tapGetter.OnMousePhaseCon().Keys)
        {
            if (Lane(key) != null) Lane(key).TapCon();
        }
    }

    // The lane is the TapAera's parent NodeLine1 to NodeLine6; anything else hit is no lane.
    checkTapTime Lane(GameObject hit)
    {
        if (hit.name != "TapAera" || !hit.transform.parent.name.StartsWith("NodeLine"))
            return null;
        return hit.transform.parent.Find("TapPosition").GetComponent<checkTapTime>();
    }

    /// <summary>
    /// Empties every lane's timing lists, for a restart or a return to the menu.
    /// </summary>
    public void Clear()
    {
        for (int i = 1; i <= 6; i++)
        {
            transform.Find("NodeLine" + i).Find("TapPosition").GetComponent<checkTapTime>().MessageGetter("ReDo");
        }
    }
}
