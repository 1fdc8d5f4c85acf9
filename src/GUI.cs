/*
 * Handles the main menu buttons. It requests the player-select scene load once, and swaps the
 * start canvas with the credits or tutorial canvas by enabling one and disabling the other. It
 * also opens web pages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUI : MonoBehaviour
{
    public Canvas StartUI;
    public Canvas CreditsCanvas;
    public Canvas SettingsCanvas;
    public Canvas TutorialCanvas;

    public void StartGame()
    {
        // AlreadyStarted is never reset here, so later presses on this instance do nothing and the
        // scene load is requested only once.
        if(!AlreadyStarted)
        {
            SceneLoader.Instance.AsyncLoadScene("PlayerSelectScene");
            AlreadyStarted = true;
        }
    }

    public void OpenCredits()
    {
        CreditsCanvas.enabled = true;
        StartUI.enabled = false;
    }

    public void CloseCredits()
    {
        CreditsCanvas.enabled = false;
        StartUI.enabled = true;
    }

    public void OpenTutorial()
    {
        StartUI.enabled = false;
        TutorialCanvas.enabled = true;
    }

    public void CloseTutorial()
    {
        StartUI.enabled = true;
        TutorialCanvas.enabled = false;
    }

    public void ClickLink(bool IsGolem)
    {
        // The flag picks between two fixed profile pages.
        if(IsGolem)
        {
            Application.OpenURL("https://itch.io/profile/example-studio");
        }
        else
        {
            Application.OpenURL("https://itch.io/profile/example-artist");

        }
    }

    public void OpenLink(string URL)
    {
        Application.OpenURL(URL);
    }

    private bool AlreadyStarted = false;
}
