/*
 * Saves each player row's key, name and colour into GlobalDataSingleton, then switches to
 * GameScene behind a close and open transition, with music changed in between.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour
{

    public Button GameSceneButton;

    List<KeyCode> PlayerKeyCodes = new List<KeyCode>();
    List<string> PlayerNames = new List<string>();
    List<Color> PlayerColors = new List<Color>();

    public void LoadGameScene()
    {
        // Blocks repeat clicks for one second of scaled time.
        GameSceneButton.interactable = false;
        StartCoroutine(EnableButtonAfterDelay(GameSceneButton, 1));

        // Each tagged row appends one entry to every list in the same order, so index i in all
        // three lists is the same player.
        foreach (var o in GameObject.FindGameObjectsWithTag("PlayerUI"))
        {
            PlayerKeyCodes.Add(o.GetComponentInChildren<CheckForButtonPress>().keyCode);
            PlayerNames.Add(o.GetComponentInChildren<PlayerName>().ReturnValue());
            PlayerColors.Add(o.GetComponentInChildren<ColorChecker>().CurrentColor);
        }

        GlobalDataSingleton.Instance.PlayerKeyCodes = PlayerKeyCodes;
        GlobalDataSingleton.Instance.PlayerNames = PlayerNames;
        GlobalDataSingleton.Instance.PlayerColors = PlayerColors;

        SceneLoader.Instance.an.SetTrigger("Close");

        StartCoroutine(nameof(WaitForAnimationAndLoad));

    }

    IEnumerator WaitForAnimationAndLoad()
    {
        // A real-time wait, unaffected by timeScale, gives the close animation half a second
        // before the scene changes.
        yield return new WaitForSecondsRealtime(0.5f);
        AudioController.Instance.StopSound(Sounds.MusicMenuIntro);
        AudioController.Instance.StopSound(Sounds.MusicMenuRepeat);

        AudioController.Instance.PlaySound(Sounds.MusicMainRepeat);
        SceneManager.LoadScene("GameScene");
        yield return new WaitForEndOfFrame();
        // The open trigger is set one frame after the load request.
        SceneLoader.Instance.an.SetTrigger("Open");
    }

    IEnumerator EnableButtonAfterDelay(Button button, float seconds)
    {
        yield return new WaitForSeconds(seconds);  // Wait for specified number of seconds
        button.interactable = true;
    }
}
