/*
 * Gates the game behind a remotely set flag. At start it applies the last saved "betaBlocked"
 * value, then downloads a JSON document and saves the integer of its first element as the new
 * value. A value of 1, or no saved value at all, hides the blocker object. Any other value shows
 * it, and while it is shown Escape quits the application.
 */
using UnityEngine;
using System.Collections;
using System.Net;
using System.IO;
using System.Text;
using System;

public class BetaBlocker : MonoBehaviour
{
    public GameObject blocker;
    // Use this for initialization
    void Start()
    {
        PullFromDisk();
        // Runs after the saved value is applied, so the blocker shows the last known state until
        // the download finishes.
        StartCoroutine("GetText");
    }

    private void PullFromDisk()
    {
        UpdateBlocker();
    }

    IEnumerator GetText()
    {
        WWW www = new WWW("http://game-studio.example/Beta.html");
        yield return www;

        try
        {
            JSONObject pairs = new JSONObject(www.text);
            // An empty list leaves the saved flag and the blocker unchanged.
            if (pairs.list.Count >= 1)
            {
                SaveManager.SetInt("betaBlocked", (int)pairs.list[0].i);
                UpdateBlocker();
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
            Debug.Log("Problem Fetching Current Update");
            // Any failure while parsing or saving shows the blocker, even when the saved value
            // would hide it.
            blocker.gameObject.SetActive(true);
        }
    }

    private string ReadTextFromUrl(string url)
    {
        using (WebClient client = new WebClient())
        {
            using (Stream stream = client.OpenRead(url))
            {
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }

    private void UpdateBlocker()
    {
        if (SaveManager.GetInt("betaBlocked", 1) == 1)
        {
            blocker.gameObject.SetActive(false);
        }
        else
        {
            blocker.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        if (blocker.activeSelf)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
}
