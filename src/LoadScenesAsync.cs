using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the listed scenes in the background one after another; none is activated here.
/// </summary>
public class LoadScenesAsync : MonoBehaviour
{
    public string[] Scenes2load;
    private bool doneLoading = true;
    private int x;
    private bool completelyDone;

    void Start()
    {

    }

    void Update()
    {
        if (!completelyDone)
        {
            if (doneLoading)
            {
                // Stops at the end of the list or at the first null entry.
                if (x < Scenes2load.Length && Scenes2load[x] != null)
                {
                    doneLoading = false;
                    StartCoroutine(LoadYourAsyncScene(Scenes2load[x]));
                    x++;
                }
                else
                {
                    completelyDone = true;
                }
            }
        }
    }

    IEnumerator LoadYourAsyncScene(string myScene)
    {
        // The Application loads the Scene
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(myScene);
        Debug.Log("Loading Scene " + myScene);
        // Stop Scene from loading immediately
        asyncLoad.allowSceneActivation = false;
        // While the asynchronous operation to load the new scene is not yet complete, continue waiting until it's done.
        while (!asyncLoad.isDone)
        {
            // Check if the load has finished
            if (asyncLoad.progress >= 0.9f)
            {
                // With activation off, progress holds at 0.9 and isDone stays false, so this marks
                // the load ready and lets Update start the next one.
                doneLoading = true;
                Debug.Log("Done Loading " + myScene + " for " + asyncLoad.progress);
                yield break;
            }
            yield return null;
        }
    }
}
