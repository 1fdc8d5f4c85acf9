/*
 * Loads scenes asynchronously behind a close/open transition animation while showing load
 * progress. A single instance survives scene loads, caches its Animator and progress text, and
 * sizes its transition wait from a clip length. Activation is held back until loading reaches 0.9
 * and the wait for the close animation has passed, and the open trigger fires at that point.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    private WaitForSeconds transitionDelay;
    public Animator an;
    private TextMeshProUGUI progressText;
    public static SceneLoader Instance { get; private set; }
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            an = transform.GetChild(0).GetComponent<Animator>();
            progressText = an.transform.GetChild(2).GetComponent<TextMeshProUGUI>();
            // The delay is the length of the clip playing on layer 0 of the child Animator at
            // Awake.
            transitionDelay = new WaitForSeconds(an.GetCurrentAnimatorClipInfo(0)[0].clip.length);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public void AsyncLoadScene(string Scene)
    {
        StartCoroutine(LoadSceneCoroutine(Scene));
    }

    /// <summary>
    /// AsyncLoadScene never passes TriggerDebug, so the logging runs only when the coroutine is
    /// started with true.
    /// </summary>
    IEnumerator LoadSceneCoroutine(string Scene, bool TriggerDebug = false)
    {
        an.SetTrigger("Close");
        AsyncOperation LoadingLevel = SceneManager.LoadSceneAsync(Scene);
        // While activation is held, Unity's reported progress stops at 0.9 and isDone stays false
        // until activation is allowed.
        LoadingLevel.allowSceneActivation = false;
        float start = Time.time;
        if (TriggerDebug)
        {
            Debug.Log($"Started loading {Scene} at {start}s");
        }
        while (!LoadingLevel.isDone)
        {
            //Apparent % is how percent is scaled virtually for the user
            progressText.text = "Loading progress: " + ((LoadingLevel.progress*100 / .9f).ToString()) + "%";
            if (TriggerDebug)
            {
                Debug.Log($"Time Lapsed: {(Time.time - start) * 1000}ms. True loading progress: {LoadingLevel.progress}. Apparent percent: {LoadingLevel.progress * 100 / .9f}%");
            }
            if (LoadingLevel.progress >= 0.9f)
            {
                if (TriggerDebug)
                {
                    Debug.Log($"Done loading scene after {(Time.time - start) * 1000}ms. Waiting for close animation to complete...");
                }
                yield return transitionDelay;
                if (TriggerDebug)
                {
                    Debug.Log($"Close animation done after {(Time.time - start) * 1000}ms ({Time.time}s real). Level activated.");
                }
                an.SetTrigger("Open");
                LoadingLevel.allowSceneActivation = true;
                SettingsController.Instance.SettingsPanel.SetActive(false);
            }
            yield return null;
        }
    }
}
