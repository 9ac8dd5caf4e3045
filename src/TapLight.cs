/*
 * Flashes a tap area, then fades a stack of six bars out one by one. Awake finds the TapAera
 * object two levels up and the six bars, and Default shows every bar, sets the area to alpha 0.45
 * and resets the counters; Tap calls Default to restart. Each Update, fadeOut hides one bar per
 * 0.03 s step and, unless CreateMode is set, dims the area to alpha 0.3.
 */
using UnityEngine;

public class TapLight : MonoBehaviour
{
    public float fadeTime;
    float curFadeTime;
    float lastTime;
    int curFadeNum;
    GameObject _TapAera;
    public GameObject[] BarList;
    public bool CreateMode;
    Color colorN;
    Color colorT;
    void Awake()
    {
        _TapAera = gameObject.transform.parent.parent.Find("TapAera").gameObject;
        // Stored in reverse, so index 0 is Bar6 and the fade hides Bar6 first and Bar1, at index
        // 5, last.
        BarList = new GameObject[6]
        {
            gameObject.transform.Find("Bar6").gameObject,
            gameObject.transform.Find("Bar5").gameObject,
            gameObject.transform.Find("Bar4").gameObject,
            gameObject.transform.Find("Bar3").gameObject,
            gameObject.transform.Find("Bar2").gameObject,
            gameObject.transform.Find("Bar1").gameObject,
        };
        BarList[0].SetActive(false);
        BarList[1].SetActive(false);
        BarList[2].SetActive(false);
        BarList[3].SetActive(false);
        BarList[4].SetActive(false);
        BarList[5].SetActive(false);
        colorN = new Color(1, 1, 1, 0.3f);
        colorT = new Color(1, 1, 1, 0.45f);
        Default();
    }
    void Default()
    {
        if (_TapAera.GetComponent<Renderer>().material.color != colorT)
        {
            _TapAera.GetComponent<Renderer>().material.color = colorT;
        }
        if (!BarList[0].activeSelf)
        {
            BarList[0].SetActive(true);
        }
        if (!BarList[1].activeSelf)
        {
            BarList[1].SetActive(true);
        }
        if (!BarList[2].activeSelf)
        {
            BarList[2].SetActive(true);
        }
        if (!BarList[3].activeSelf)
        {
            BarList[3].SetActive(true);
        }
        if (!BarList[4].activeSelf)
        {
            BarList[4].SetActive(true);
        }
        if (!BarList[5].activeSelf)
        {
            BarList[5].SetActive(true);
        }
        curFadeTime = 0;
        lastTime = 0;
        curFadeNum = 0;
    }
    public void Tap()
    {
        Default();
    }
    // Update is called once per frame
    void Update()
    {
        fadeOut();
    }

    public void CreateTap()
    {
    }
    void fadeOut()
    {
        // The fade runs while Bar1 is visible; hiding it on the sixth step, when curFadeNum
        // becomes 6, stops further indexing.
        if (BarList[5].activeSelf)
        {
            if (curFadeTime - lastTime >= 0.03f)
            {
                if (!CreateMode)
                {
                    _TapAera.GetComponent<Renderer>().material.color = colorN;
                }
                BarList[curFadeNum].SetActive(false);
                ++curFadeNum;
                lastTime = curFadeTime;
            }
            // Time is added after the check, so each step fires on the frame after 0.03 s has
            // built up; all six take at least 0.18 s.
            curFadeTime += Time.deltaTime;
        }
    }
}
