/*
 * Checks the player select screen, where each slot under Canvas/Stretch/Players has a colour, a
 * key button and a name. Slot colours are taken from GlobalDataSingleton.ColorsToChoose and
 * returned to it when a slot is removed or its colour changes. Keys are rebound through
 * CheckForButtonPress, which listens only after its button is clicked. Play writes the names, keys
 * and colours into GlobalDataSingleton and then loads GameScene.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SelectTests : GameTest
{
    const string Slots = "Canvas/Stretch/Players";

    static Color SlotColor(int slot)
    {
        return Get<ColorChecker>($"{Slots}/PlayerSelect ({slot})/Color").CurrentColor;
    }

    static string KeyLabel(int slot)
    {
        return Get<TextMeshProUGUI>($"{Slots}/PlayerSelect ({slot})/Key/Label").text;
    }

    [Fact]
    public void AddKeepsTheRowCentredAndRemoveReturnsTheColour()
    {
        ToPlayerSelect(4);
        Transform players = At(Slots).transform;
        Assert.Equal(4, players.childCount);
        Assert.Equal("PlayerSelect (4)", players.GetChild(3).name);
        float[] xs = Enumerable.Range(0, 4).Select(i => ((RectTransform)players.GetChild(i)).anchoredPosition.x).ToArray();
        // The slots are 250 apart and centred on 0, so four slots sit at -375, -125, 125 and 375.
        Assert.Equal(new float[] { -375, -125, 125, 375 }, xs);
        // Stretch scales by 1000 / (250 × slots): 1 for four slots and 1.333 for three.
        Assert.Equal(1000f / (250 * 4), At("Canvas/Stretch").transform.localScale.x, 3);
        Color removed = SlotColor(4);
        Run("click Canvas/Remove");
        Assert.Equal(3, players.childCount);
        Assert.Equal(1000f / (250 * 3), At("Canvas/Stretch").transform.localScale.x, 3);
        // A removed slot's colour goes back into the free pool.
        Assert.Contains(removed, GlobalDataSingleton.Instance.ColorsToChoose);
    }

    [Fact]
    public void PlayerCountStaysBetweenTwoAndTen()
    {
        ToPlayerSelect(10);
        // An eleventh Add is ignored.
        Run("click Canvas/Add");
        Assert.Equal(10, At(Slots).transform.childCount);
        for (int i = 0; i < 9; i++)
        {
            Run("click Canvas/Remove");
        }
        Assert.Equal(2, At(Slots).transform.childCount);
        // Nine removes from ten stop at two slots, and two slots use the same scale as three,
        // 1000/750, not 1000/500.
        Assert.Equal(1000f / 750, At("Canvas/Stretch").transform.localScale.x, 3);
    }

    [Fact]
    public void ColourRotatesThroughTheFreeOnes()
    {
        ToPlayerSelect(3);
        Color first = SlotColor(1);
        Assert.Equal(3, new[] { first, SlotColor(2), SlotColor(3) }.Distinct().Count());
        Color next = GlobalDataSingleton.Instance.ColorsToChoose[0];
        Run("click Canvas/Stretch/Players/PlayerSelect (1)/Color");
        // A click takes the first free colour and puts the old one at the end of the pool, so the
        // colours stay distinct.
        Assert.Equal(next, SlotColor(1));
        Assert.Equal(next, Get<Image>($"{Slots}/PlayerSelect (1)/Color/Character").color);
        Assert.Equal(first, GlobalDataSingleton.Instance.ColorsToChoose.Last());
        Assert.Equal(3, new[] { SlotColor(1), SlotColor(2), SlotColor(3) }.Distinct().Count());
    }

    [Fact]
    public void ColourStaysWhenThePoolIsEmpty()
    {
        ToPlayerSelect(10);
        // Ten slots take all ten colours, so a click has no free colour to swap to and the colour
        // stays as it was.
        Assert.Empty(GlobalDataSingleton.Instance.ColorsToChoose);
        Color before = SlotColor(1);
        Run("click Canvas/Stretch/Players/PlayerSelect (1)/Color");
        Assert.Equal(before, SlotColor(1));
    }

    [Fact]
    public void KeysBindAndAreLabelled()
    {
        ToPlayerSelect(3);
        // New slots get the keys a, l and q in order.
        Assert.Equal(new[] { "a", "l", "q" }, new[] { KeyLabel(1), KeyLabel(2), KeyLabel(3) });
        CheckForButtonPress press = Get<CheckForButtonPress>($"{Slots}/PlayerSelect (1)/Key");
        var binds = new (string key, KeyCode code, string label)[]
        {
            ("l", KeyCode.L, "l"), ("Space", KeyCode.Space, "Space"), ("LeftShift", KeyCode.LeftShift, "L. Shift"),
            ("F5", KeyCode.F5, "F5"), ("Mouse0", KeyCode.Mouse0, "L. Mouse"), ("Mouse3", KeyCode.Mouse3, "Mouse3"),
        };
        foreach ((string key, KeyCode code, string label) in binds)
        {
            Run("click Canvas/Stretch/Players/PlayerSelect (1)/Key");
            string shown = KeyLabel(1);
            Assert.Contains(shown, new[] { "--", "==" });
            Run("wait 0.34");
            // While listening, the label swaps between "--" and "==" about every third of a
            // second.
            Assert.Equal(shown == "--" ? "==" : "--", KeyLabel(1));
            Run($"down {key}", "wait 0.02", $"up {key}", "wait 0.02");
            Assert.False(press.enabled);
            Assert.Equal(code, press.keyCode);
            // Binding ends the listening, and some keys get short labels: LeftShift shows "L.
            // Shift" and Mouse0 shows "L. Mouse", while Mouse3 keeps its name.
            Assert.Equal(label, KeyLabel(1));
        }
        Run("click Canvas/Stretch/Players/PlayerSelect (1)/Key", "down Escape", "wait 0.02");
        // Escape cancels listening and keeps the previous key.
        Assert.Equal(KeyCode.Mouse3, press.keyCode);
        Assert.False(press.enabled);

        // With Shift held, a letter key types its upper-case letter.
        Run("down LeftShift", "wait 0.02", "click Canvas/Stretch/Players/PlayerSelect (1)/Key");
        Engine.Type('Q');
        Run("wait 0.02");
        Assert.Equal(KeyCode.Q, press.keyCode);
        // The typed 'Q' binds KeyCode.Q, and its label is lower case.
        Assert.Equal("q", KeyLabel(1));
    }

    [Fact]
    public void ACharacterThatIsNoKeyIsRefused()
    {
        ToPlayerSelect();
        CheckForButtonPress press = Get<CheckForButtonPress>($"{Slots}/PlayerSelect (2)/Key");
        Run("click Canvas/Stretch/Players/PlayerSelect (2)/Key", "down é", "wait 0.02");
        // A character with no key prints "Failed", and the slot keeps listening with its old key
        // L.
        Assert.Contains("Failed", Printed);
        Assert.True(press.enabled);
        Assert.Equal(KeyCode.L, press.keyCode);
        Run("down 7", "wait 0.02");
        Assert.Equal(KeyCode.Alpha7, press.keyCode);
        Assert.Equal("7", KeyLabel(2));
    }

    [Fact]
    public void EmptyNamesBecomePlayerN()
    {
        ToPlayerSelect(10);
        Run("type Canvas/Stretch/Players/PlayerSelect (1)/Name = Ada", "click Canvas/Play");
        List<string> names = GlobalDataSingleton.Instance.PlayerNames;
        Assert.Equal("Ada", names[0]);
        // Empty names become "Player n", with n the 1-based slot number.
        Assert.Equal("Player 2", names[1]);
        Assert.Equal("Player 10", names[9]);
    }

    [Fact]
    public void PlayHandsTheChoicesOverAndLoadsTheGame()
    {
        ToPlayerSelect();
        Color[] colors = { SlotColor(1), SlotColor(2) };
        Run("click Canvas/Play");
        // Play disables itself so that a second click cannot start another load.
        Assert.False(Get<Button>("Canvas/Play").interactable);
        Assert.Equal(new[] { KeyCode.A, KeyCode.L }, GlobalDataSingleton.Instance.PlayerKeyCodes);
        Assert.Equal(colors, GlobalDataSingleton.Instance.PlayerColors);
        Run("wait 0.6");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal("Open", Get<Animator>("SceneLoader/Transition").lastTrigger);
        // Entering GameScene stops the menu music and starts the main repeating track.
        Assert.False(Playing(Sounds.MusicMenuIntro) || Playing(Sounds.MusicMenuRepeat));
        Assert.True(Playing(Sounds.MusicMainRepeat));
    }
}
