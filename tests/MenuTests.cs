/*
 * Checks the menu scene that every test starts in: Start and the scene transition, the Credits and
 * Tutorial canvases, the output from the link buttons, the hint kept across runs through the
 * PlayerPrefs file, Quit, the music, and how the layout scales with the screen. The GameTest
 * constructor deletes the prefs file, but its Start keeps it, so repeated Start calls act as later
 * runs of the program.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartLoadsPlayerSelectOnceAfterTheCloseClip()
    {
        Animator transition = Get<Animator>("SceneLoader/Transition");
        // The second click must not start a second load, as the single "scene PlayerSelectScene"
        // line at the end proves.
        Run("click Menu/StartUI/Start", "click Menu/StartUI/Start");
        Assert.Equal("Close", transition.lastTrigger);
        Assert.Equal("Loading progress: 100%", Get<TextMeshProUGUI>("SceneLoader/Transition/Progress").text);
        Run("wait 0.4");
        // The close clip holds the menu for more than 0.4 s, and the scene changes by 0.6 s.
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Run("wait 0.2");
        Assert.Equal("PlayerSelectScene", SceneManager.GetActiveScene().name);
        Assert.Equal("Open", transition.lastTrigger);
        Assert.False(SettingsController.Instance.SettingsPanel.activeSelf);
        Run("wait 2");
        Assert.Single(Printed.FindAll(line => line == "scene PlayerSelectScene"));
    }

    [Fact]
    public void CreditsAndTutorialOpenAndClose()
    {
        Canvas start = Get<Canvas>("Menu/StartUI");
        foreach (string page in new[] { "Credits", "Tutorial" })
        {
            Canvas canvas = Get<Canvas>($"Menu/{page}Canvas");
            Run($"click Menu/StartUI/{page}");
            Assert.True(canvas.enabled);
            Assert.False(start.enabled);
            Run($"click Menu/{page}Canvas/Back");
            Assert.False(canvas.enabled);
            Assert.True(start.enabled);
        }
    }

    [Fact]
    public void LinksPrintTheirAddresses()
    {
        Run("click Menu/StartUI/Credits", "click Menu/CreditsCanvas/Studio", "click Menu/CreditsCanvas/Artist", "click Menu/CreditsCanvas/Music");
        Assert.Contains("open https://itch.io/profile/example-studio", Printed);
        Assert.Contains("open https://itch.io/profile/example-artist", Printed);
        Assert.Contains("open https://example.com/music", Printed);
    }

    [Fact]
    public void HintShowsAtTheFirstTwoMenuLoadsAcrossRuns()
    {
        // The load count lives in the PlayerPrefs file, so the first boot and one restart show the
        // hint and the third boot does not.
        Assert.True(At("Menu/StartUI/Hint").activeSelf);
        Start();
        Assert.True(At("Menu/StartUI/Hint").activeSelf);
        Start();
        Assert.False(At("Menu/StartUI/Hint").activeSelf);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Run("click Settings/SettingsButton", "click Settings/SettingsPanel/Quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void MusicLoopsAndButtonsSound()
    {
        Assert.True(Playing(Sounds.MusicMenuIntro));
        // The intro ends within about 2.1 s and hands over to the repeating track, which is still
        // playing after 8 s more.
        Run("wait 2.1");
        Assert.False(Playing(Sounds.MusicMenuIntro));
        Assert.True(Playing(Sounds.MusicMenuRepeat));
        Run("wait 8");
        Assert.True(Playing(Sounds.MusicMenuRepeat));
        Run("click Menu/StartUI/Logo");
        Assert.True(Playing(Sounds.Hover));
        Assert.True(Playing(Sounds.Click));
        Assert.True(Playing(Sounds.GetPowerup));
    }

    [Fact]
    public void ScreenFit()
    {
        // 1440x1080 is 4:3, so the menu is stretched by (16/9)/(4/3) = 1.333 and the background by
        // the inverse, 0.75.
        Start(1440, 1080);
        Assert.Equal(1.333f, At("Menu").transform.localScale.y, 3);
        Assert.Equal(0.75f, At("Menu/Background").transform.localScale.y, 3);
        Run("screen 1920 720");
        ToPlayerSelect();
        // At 1920x720 (8:3) the character scales by (16/9)/(8/3) = 0.667.
        Assert.Equal(0.667f, At("Canvas/Stretch/Players/PlayerSelect (1)/Color/Character").transform.localScale.x, 3);
        Run("screen 1440 1080", "click Canvas/Play", "wait 1.6");
        foreach (string ship in new[] { "Player 1", "Player 2" })
        {
            // Undoing the 0.75 board scale, shifting by 7.778 and dividing by the cell width of
            // 2.2222 must give a whole column, so the ships land on the grid.
            float column = (At(ship).transform.position.x / 0.75f + 7.778f) / 2.2222f;
            Assert.Equal(System.Math.Round(column), column, 2);
        }
        Run("screen 2560 1080", "wait 0.1");
        // At 2560x1080 the walls widen by (2560/1080)/(16/9) = 1.333.
        Assert.Equal(1.333f, At("Walls").transform.localScale.x, 3);
    }
}
