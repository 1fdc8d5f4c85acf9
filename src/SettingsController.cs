/*
 * Runs the settings panel, which persists across scenes; only the first instance survives. It
 * pauses by saving and zeroing Time.timeScale and turning player input off. It also toggles the
 * score cards, returns to the menu scene while switching the music, and shows a running count of
 * button mashes reported by PlayerInput.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsController : MonoBehaviour
{
    public GameObject SettingsPanel;
    public GameObject SettingsButton;
    public GameObject ScoreButton;
    public GameObject BackToSettings;
    public UnityEngine.UI.Button MenuButton;
    public PlayerLoader PL;
    private TextMeshProUGUI ButtonMashText;

    private bool IsPaused;
    private bool PointsShown;
    private float originalTimeScale;
    private long ButtonMashNumber = 0;


    public static SettingsController Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);


            // The mash text is found by child position under BackToSettings, so reordering those
            // children breaks the lookup.
            ButtonMashText = BackToSettings.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>();
    }
        else
        {
            Destroy(gameObject);
        }
    }

    public void MainMenu()
    {
        // Any exception while resetting the choice lists is swallowed, so the scene change below
        // always runs.
        try
        {
            GlobalDataSingleton.Instance.ColorsToChoose = GlobalDataSingleton.Instance.CurrentColorPicker.AllPossibleColors.ToList();
            GlobalDataSingleton.Instance.KeyCodesToChoose = GlobalDataSingleton.Instance.CurrentKeyCodePicker.DefaultKeyCodes.ToList();
        }
        catch
        {
            //Ignore, everything will be okayyyy
        }
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            AudioController.Instance.StopSound(Sounds.MusicMainRepeat);
            AudioController.Instance.PlayMenuSong();
        }
        // Restores normal time in case the game was paused when the player left.
        Time.timeScale = 1;
        SceneLoader.Instance.AsyncLoadScene("MenuScene");
        IsPaused = false;
    }
    public void ToggleSettings()
    {
        bool MenuSceneActive = (SceneManager.GetActiveScene().name == "MenuScene");
        bool GameSceneActive = (SceneManager.GetActiveScene().name == "GameScene");

        MenuButton.gameObject.SetActive(!MenuSceneActive);
        ScoreButton.SetActive(GameSceneActive);

        // Both branches read IsPaused before it flips at the end. Pausing saves the current time
        // scale and sets it to 0, and unpausing restores the saved value.
        if (IsPaused)
        {
            Time.timeScale = originalTimeScale;
        }
        else
        {
            originalTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }

        if (GameSceneActive)
        {
            // Passing the old IsPaused enables input when unpausing and disables it when pausing.
            // PL is only used in GameScene.
            PL.SetAllPlayersActive(IsPaused);
        }
        SettingsPanel.SetActive(!IsPaused);
        IsPaused = !IsPaused;
    }
    public void OpenPointsCanvas()
    {
        PointsShown = !PointsShown;
        ScoreCardController.Instance.SetScoreCardsActive(PointsShown);
        BackToSettings.SetActive(PointsShown);
        SettingsPanel.SetActive(!PointsShown);
        SettingsButton.SetActive(!PointsShown);
    }

    public void IncrementButtonMashStatistic()
    {
        ButtonMashNumber++;
        ButtonMashText.text = $"Button Mashes: {ButtonMashNumber}";
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
