/*
 * Drives two spectrum displays from the arrays on Settings. A ring of 256 cubes changes length
 * with Settings.sampleFFTdata in game state 5 with EQMode on. Twelve login cubes follow three
 * frequency bands while the state is 2 or lower, and their colours drift toward a randomly drawn
 * target. BeatOn performs both updates. MessageGetter swaps the login cubes for the ring once
 * loading completes.
 */
using UnityEngine;

public class Samples_512cubes : MonoBehaviour
{

    public GameObject sampleCubePrefab;
    /// <summary>
    /// Holds 256 slots, so Start and CubesReset need Settings.sampleFFTdata to have exactly 256
    /// entries.
    /// </summary>
    GameObject[] _sampleCubes = new GameObject[256];
    public Settings settings;
    float curTime = 0;
    Color tarColor;

    /// <summary>
    /// Must be assigned with at least 12 slots; Awake fills 0–2 with LU, 3–5 with LD, 6–8 with RU
    /// and 9–11 with RD.
    /// </summary>
    public GameObject[] _LoginSampleCubes;
    public float maxScaleY;

    private void Awake()
    {
        _LoginSampleCubes[0] = transform.Find("LoginFFTcubes").Find("LU1").gameObject;
        _LoginSampleCubes[1] = transform.Find("LoginFFTcubes").Find("LU2").gameObject;
        _LoginSampleCubes[2] = transform.Find("LoginFFTcubes").Find("LU3").gameObject;
        _LoginSampleCubes[3] = transform.Find("LoginFFTcubes").Find("LD1").gameObject;
        _LoginSampleCubes[4] = transform.Find("LoginFFTcubes").Find("LD2").gameObject;
        _LoginSampleCubes[5] = transform.Find("LoginFFTcubes").Find("LD3").gameObject;
        _LoginSampleCubes[6] = transform.Find("LoginFFTcubes").Find("RU1").gameObject;
        _LoginSampleCubes[7] = transform.Find("LoginFFTcubes").Find("RU2").gameObject;
        _LoginSampleCubes[8] = transform.Find("LoginFFTcubes").Find("RU3").gameObject;
        _LoginSampleCubes[9] = transform.Find("LoginFFTcubes").Find("RD1").gameObject;
        _LoginSampleCubes[10] = transform.Find("LoginFFTcubes").Find("RD2").gameObject;
        _LoginSampleCubes[11] = transform.Find("LoginFFTcubes").Find("RD3").gameObject;
    }

    void Start()
    {
        for (int i = 0; i < Settings.sampleFFTdata.Length; i++)
        {
            GameObject _sampleCube = Instantiate(sampleCubePrefab);

            _sampleCube.transform.localPosition = transform.localPosition;
            _sampleCube.transform.localRotation = transform.localRotation;
            _sampleCube.transform.parent = transform;

            _sampleCube.name = "SampleCube" + i;

            if (i < 128)
            {
                // Each step is 1.40625°, which is 360/256: cubes 0–127 run from (0, 100) down the
                // right side through (100, 0) at i = 64 to the bottom.
                _sampleCube.transform.localPosition = _sampleCube.transform.localPosition + new Vector3(Mathf.Sin(1.40625f * i * Mathf.PI / 180) * 100, Mathf.Cos(1.40625f * i * Mathf.PI / 180) * 100,-1);
            }
            else
            {
                // Negating y mirrors the left half: i = 128 sits at 180° yet lands at the top (0,
                // 100), and i = 192 at (−100, 0), so both halves run top to bottom.
                _sampleCube.transform.localPosition = _sampleCube.transform.localPosition + new Vector3(Mathf.Sin(1.40625f * i * Mathf.PI / 180) * 100, Mathf.Cos(1.40625f * i * Mathf.PI / 180) * -100,-1);
            }
            _sampleCubes[i] = _sampleCube;
            // Cubes start inactive; CubesReset(true) activates them later.
            _sampleCubes[i].SetActive(false);
        }

        GetComponent<MeshMerger>().MeshComBine(_sampleCubes, _sampleCubes.Length, "512Cube",0);
        ColorChange();
    }
    void ColorChange()
    {
        // Random.Range with int bounds excludes the maximum, so it returns 1 to 7 and every value
        // has a case.
        int color = Random.Range(1, 8);
        switch(color)
        {
            case 1:
                tarColor = Color.red;
                break;
            case 2:
                tarColor = Color.blue;
                break;
            case 3:
                tarColor = Color.gray;
                break;
            case 4:
                tarColor = Color.green;
                break;
            case 5:
                tarColor = Color.yellow;
                break;
            case 6:
                tarColor = Color.white;
                break;
            case 7:
                tarColor = Color.cyan;
                break;
        }
    }
    public void CubesReset(bool active) //모든 Cube 초기 상태로 변경
    {
        for (int i = 0; i < 256; i++)
        {
            if (_sampleCubes != null)
            {
                if (active) { _sampleCubes[i].SetActive(true); }
                else { _sampleCubes[i].SetActive(false); }
                Vector3 temp = _sampleCubes[i].GetComponent<Transform>().localScale;
                // 2 is the base length BeatOn adds to every sample, so a reset cube matches a zero
                // sample.
                temp.z = 2;//키보드 위치+1
                _sampleCubes[i].transform.localScale = temp;
            }
        }
    }
    public void BeatOn()
    {

        if (settings.curGameState == 5 && settings.EQMode)
        {
            for (int i = 0; i < 256; i++)
            {
                if (_sampleCubes != null)
                {
                    Vector3 temp = _sampleCubes[i].GetComponent<Transform>().localScale;

                    if (i < 128)
                    {
                        // Example: sample 0.5 with maxScaleY 40 gives length 22; cube i + 128
                        // reads the same sample, so the left half mirrors the right.
                        temp.z = Settings.sampleFFTdata[i] * maxScaleY + 2;//키보드 위치+1
                    }
                    else
                    {
                        temp.z = Settings.sampleFFTdata[i - 128] * maxScaleY + 2;//키보드 위치+1
                    }
                    _sampleCubes[i].transform.localScale = temp;
                }
            }
        }

        if (settings.curGameState <= 2)
        {
            for (int i = 0; i < 3; i++)
            {
                if (_LoginSampleCubes != null)
                {
                    Vector3 temp = _LoginSampleCubes[i].GetComponent<Transform>().localScale;
                    // Height is 0.01 plus a hundredth of the band value; the same scale goes to
                    // the matching cube in each of the four groups.
                    temp.y = 0.01f + Settings.freBandFFTdata[i] * 0.0100f;//키보드 위치+1
                    _LoginSampleCubes[i].transform.localScale = temp;
                    _LoginSampleCubes[i+3].transform.localScale = temp;
                    _LoginSampleCubes[i+6].transform.localScale = temp;
                    _LoginSampleCubes[i+9].transform.localScale = temp;

                    // sharedMaterial changes the material asset itself, so every renderer using it
                    // changes colour too. The blend factor curTime / 100 stays below 0.06, so each
                    // call closes only a few percent of the gap: at curTime 3 it moves 3% of the
                    // way.
                    _LoginSampleCubes[i + 3].GetComponent<MeshRenderer>().sharedMaterial.color = Color.Lerp(_LoginSampleCubes[i + 3].GetComponent<MeshRenderer>().sharedMaterial.color, tarColor, curTime / 100);
                    _LoginSampleCubes[i + 6].GetComponent<MeshRenderer>().sharedMaterial.color = Color.Lerp(_LoginSampleCubes[i + 6].GetComponent<MeshRenderer>().sharedMaterial.color, tarColor, curTime / 100);
                    _LoginSampleCubes[i + 9].GetComponent<MeshRenderer>().sharedMaterial.color = Color.Lerp(_LoginSampleCubes[i + 9].GetComponent<MeshRenderer>().sharedMaterial.color, tarColor, curTime / 100);
                    _LoginSampleCubes[i].GetComponent<MeshRenderer>().sharedMaterial.color = Color.Lerp(_LoginSampleCubes[i].GetComponent<MeshRenderer>().sharedMaterial.color, tarColor, curTime / 100);

                }
            }
            // curTime advances only on calls made in state 2 or lower; after 6 s of them a new
            // target colour is drawn.
            curTime += Time.deltaTime;
            if(curTime >= 6)
            {
                ColorChange();
                curTime = 0;
            }

        }
    }

    public void MessageGetter(string message)
    {
        if (message == "loadComplete")
        {
            // Hides all twelve login cubes and, with EQMode on, shows the ring at its base length.
            for (int i = 0; i < 12; i++)
            {
                _LoginSampleCubes[i].SetActive(false);
            }
            if (settings.EQMode) { CubesReset(true); }
        }
        Debug.Log(gameObject.name + " get message " + message);
    }
}
