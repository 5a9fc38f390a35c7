/*
 * Starts loading loadScene asynchronously and records the real start time. Every frame until the
 * load is done it sends SceneProgressBarUpdate, with itself as argument, to forwardProgress if
 * that is set.
 */
using UnityEngine;
using System.Collections;

public class SceneProgressBar : MonoBehaviour
{
    public string loadScene;
    public GameObject forwardProgress;
    [HideInInspector]
    public float loading = 0;
    [HideInInspector]
    public float loading2 = 0;
    public float startTime = 0;
    AsyncOperation loadingAsync;

    IEnumerator Start()
    {

        StartCoroutine("LoadLevelWithProgress");
        yield return null;
    }

    IEnumerator LoadLevelWithProgress()
    {
        startTime = Time.realtimeSinceStartup;

        loadingAsync = Application.LoadLevelAsync(loadScene);

        while (!loadingAsync.isDone)
        {
            if (forwardProgress != null)
            {
                forwardProgress.SendMessage("SceneProgressBarUpdate", this);
            }
            // Waiting for the end of the frame gives one message per rendered frame.
            yield return new WaitForEndOfFrame();

        }
    }
}
