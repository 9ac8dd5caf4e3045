/*
 * Keeps its object alive across scene loads and, on a mode message, fades out for one second
 * before loading the matching scene.
 */
using UnityEngine;

public class DontDestory : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
    System.Collections.IEnumerator ChangeLevel(int index)
    {
        // Needs a Fading component on this same object.
        transform.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(1);
        UnityEngine.SceneManagement.SceneManager.LoadScene(index);
        if (transform.name == "EditEvent")
        {
            transform.Find("Feeld").gameObject.SetActive(false);
        }
        if (transform.name == "GameEvent")
        {
        }
    }
    /// <summary>
    /// "EditingMode" loads scene 1, "GameMode" scene 0, and any other string does nothing.
    /// </summary>
    public void MessaGetter(string Message)
    {
        if (Message == "EditingMode")
        {
            StartCoroutine(ChangeLevel(1));
        }
        if (Message == "GameMode")
        {
            StartCoroutine(ChangeLevel(0));
        }
    }
}
