/*
 * Animates a TextMesh: with mesh set it grows and fades out over destoryTime, then deactivates;
 * otherwise it fades in over destoryTime. Any change of text calls Init, which restarts the timer
 * and remembers the text in FxText.
 */
using UnityEngine;

public class CommentMesh : MonoBehaviour
{
    public bool mesh;
    public float destoryTime = 1.0f;
    public float targetSize = 1.3f;
    string curText;
    string FxText;
    float curTime;
    TextMesh textMesh;

    // Use this for initialization
    void Awake()
    {
        textMesh = GetComponent<TextMesh>();
    }

    // Update is called once per frame
    void Update()
    {
    if(mesh == true)
        {
            Diff();
        }
    else
        {
            textFade();
        }
        // Time advances after the animation, so the first frame after Init uses t = 0.
        curTime += Time.deltaTime;
    }

    void Init()
    {
        curTime = 0;
        textMesh.characterSize = 1.0f;
        Color color = textMesh.color;
        color.a = 0.8f;
        textMesh.color = color;

        // Callers read curText before calling Init, so later frames compare against the current
        // text.
        FxText = curText;
    }

    void Diff()
    {
        curText = textMesh.text;

        if (FxText == curText)
        {
            float t = curTime / destoryTime;

            // Mathf.Lerp clamps t to 0..1; with destoryTime 1 and curTime 0.5, size is 1.15 and
            // alpha 0.4.
            textMesh.characterSize = Mathf.Lerp(1.0f, targetSize, t);

            Color color = textMesh.color;
            color.a = Mathf.Lerp(0.8f, 0.0f, t);
            textMesh.color = color;

            if (textMesh.color.a <= 0)
            {
                this.gameObject.SetActive(false);
            }


        }
        else
        {
            Init();
        }
    }

    void textFade()
    {
        // As in Diff, a change in text restarts the fade-in.
        curText = textMesh.text;
        if(FxText != curText)
        {
            Init();

            Color color = textMesh.color;
            color.a = 0;
            textMesh.color = color;
        }
        else
        {
            textMesh.characterSize = 1.0f;
            float t = curTime / destoryTime;

            Color color = textMesh.color;
            color.a = Mathf.Lerp(0.0f, 0.8f, t);
            textMesh.color = color;

        }

    }
}
