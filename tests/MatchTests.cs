/*
 * Plays whole matches the way a user does. Each test reaches GameScene through ToPlayerSelect or
 * ToMatch, then uses Place to set the ships (which also hides every mirror), holds and releases
 * keys, and lets game time pass with wait commands. It then checks beam pieces, pickups, score
 * cards, time scale, camera and scenes. Ships, mirrors and pools exist only in GameScene, so Place
 * and GivePickup must come after ToMatch. Asserts between commands see the game at exactly that
 * moment, so the wait lengths set which side of a timer each check falls on.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchTests : GameTest
{
    static Vector3 Position(string path)
    {
        return At(path).transform.position;
    }

    /// <summary>
    /// Each straight piece of a beam is its own child with a LineRenderer: index 0 starts at the
    /// ship, and each mirror the beam turns off adds the next child.
    /// </summary>
    static LineRenderer Segment(string laser, int index)
    {
        return At(laser).transform.GetChild(index).GetComponent<LineRenderer>();
    }

    /// <summary>
    /// card is the 1-based score card number, and field is a child such as Kills or Wins.
    /// </summary>
    static string CardText(int card, string field)
    {
        return Get<TextMeshProUGUI>($"ScoreCards/ScoreCard ({card})/{field}").text;
    }

    // Lays a pickup of the pool on a ship; the ship takes it in the next frame.
    static GameObject GivePickup(string pickup, string ship)
    {
        // The pool holds instantiated pickups, so their names carry the "(Clone)" suffix that
        // Unity adds.
        Transform pool = At("Powerups").transform;
        // Takes the first hidden clone of that kind; First throws InvalidOperationException if
        // every one of them is already on the board.
        GameObject found = Enumerable.Range(0, pool.childCount).Select(i => pool.GetChild(i).gameObject).First(g => g.name == pickup + "(Clone)" && !g.activeSelf);
        // Moved before it is shown, so it appears on the ship and not at its old place.
        found.transform.position = Position(ship);
        found.SetActive(true);
        // One 0.02 s step is enough for the pickup frame, so callers can check the power right
        // after.
        Run("wait 0.02");
        return found;
    }

    [Fact]
    public void BoardSetsUpShipsAndMirrorsThenReadyAndBrawl()
    {
        // At 0.6 s after Play the scene has changed but Ready is still showing and no ship takes
        // input yet.
        ToPlayerSelect(3);
        Run("click Canvas/Play", "wait 0.6");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        GlobalDataSingleton data = GlobalDataSingleton.Instance;
        List<Vector3> cells = new List<Vector3>();
        for (int i = 0; i < 3; i++)
        {
            GameObject ship = At($"Player {i + 1}");
            Assert.True(ship.activeSelf);
            Assert.Equal(data.PlayerKeyCodes[i], ship.GetComponent<PlayerInput>().KeyToMove);
            // The ship's colour sits on the sprite two levels down, under the first child and its
            // first child.
            Assert.Equal(data.PlayerColors[i], ship.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color);
            Assert.False(ship.GetComponent<PlayerInput>().enabled);
            cells.Add(ship.transform.position);
        }
        Assert.False(At("Player (4)").activeSelf);
        Assert.False(At("Player (10)").activeSelf);
        for (int i = 1; i <= 8; i++)
        {
            if (At($"Mirror ({i})").activeSelf)
            {
                // Mirrors sit 0.1 above their cell, so subtracting 0.1 puts them on the same grid
                // as the ships before the duplicate check.
                cells.Add(Position($"Mirror ({i})") - new Vector3(0, 0.1f, 0));
            }
        }
        // Comparing ToString forms rounds the floats, so two objects in the same cell count as
        // equal even with tiny float differences.
        Assert.Equal(cells.Count, cells.Select(c => c.ToString()).Distinct().Count());
        Assert.Equal("StartAnimation", Get<Animator>("ReadyBrawl/Ready").lastState);
        Assert.Null(Get<Animator>("ReadyBrawl/Brawl").lastState);
        // This makes 1.6 s in all, the same wait ToMatch uses, by which point Brawl has played and
        // input is on.
        Run("wait 1");
        Assert.Equal("BrawlAnimation", Get<Animator>("ReadyBrawl/Brawl").lastState);
        Assert.True(At("Player 1").GetComponent<PlayerInput>().enabled);
    }

    [Fact]
    public void HoldingFliesAndReleasingTurnsClockwise()
    {
        ToMatch();
        Place("Player 1", 0, 0, 0);
        // Player 2 is placed away from the row y = 0 so the beam cannot reach it.
        Place("Player 2", -6, 4, 0);
        Run("down a", "wait 0.5");
        Assert.True(Position("Player 1").x > 0.5f);
        Assert.Equal(0, Position("Player 1").y, 3);
        Assert.True(At("Player 1/Laser/Laser Beam").activeSelf);
        Run("up a", "wait 0.02");
        // A release turns 90° clockwise, so heading 0 becomes 270 and the direction (1, 0) becomes
        // (0, -1).
        Assert.Equal(270, At("Player 1").transform.eulerAngles.z, 2);
        Assert.Equal(new Vector2(0, -1), At("Player 1").GetComponent<PlayerInput>().CurrentDirection);
        Assert.False(At("Player 1/Laser/Laser Beam").activeSelf);
        Assert.Equal("Button Mashes: 1", Get<TextMeshProUGUI>("Settings/BackToSettings/Stats/Mashes").text);

        Run("down a", "wait 3");
        // Three seconds of flying down from y = 0 stop at y = -4.5 rather than leaving the board.
        Assert.Equal(-4.5f, Position("Player 1").y, 3);
    }

    [Fact]
    public void BeamEndsAtAWallAndTurnsOffAMirror()
    {
        ToMatch();
        Place("Player 1", 0, 0, 0);
        Place("Player 2", 0, 4, 0);
        Run("down a", "wait 0.1");
        LineRenderer beam = Segment("Player 1/Laser", 0);
        Assert.Equal(Position("Player 1/Laser").x, beam.GetPosition(0).x, 3);
        // The beam runs behind the ship, so a ship heading 0° at x = 0 fires toward -x, ending at
        // x = -8.89.
        Assert.Equal(-8.89f, beam.GetPosition(1).x, 2);
        Transform detector = At("LaserContainer").transform.GetChild(0);
        // The LaserContainer child for a piece sits at the midpoint of that piece's two ends.
        Assert.Equal(((Vector2)beam.GetPosition(0) + (Vector2)beam.GetPosition(1)).x / 2, detector.position.x, 3);
        // The hit collider is still off at 0.1 s and on by 0.2 s, so a beam only harms after a
        // short delay.
        Assert.False(detector.GetChild(0).GetComponent<BoxCollider2D>().enabled);
        AudioSource hum = detector.GetComponent<AudioSource>();
        Assert.True(hum.isPlaying);
        Run("wait 0.1");
        Assert.True(detector.GetChild(0).GetComponent<BoxCollider2D>().enabled);

        At("Mirror (1)").SetActive(true);
        At("Mirror (1)").transform.position = new Vector3(-4, 0.1f, 0);
        Run("wait 0.02");
        // A mirror at x = -4 stops the first piece at -3.49, and the turned piece starts at -3.39
        // and runs down to y = -5.
        Assert.Equal(-3.49f, Segment("Player 1/Laser", 0).GetPosition(1).x, 2);
        LineRenderer turned = Segment("Player 1/Laser", 1);
        Assert.Equal(-3.39f, turned.GetPosition(0).x, 2);
        Assert.Equal(-3.39f, turned.GetPosition(1).x, 2);
        Assert.Equal(-5, turned.GetPosition(1).y, 2);
        // The second detector is centred between y = 0 and y = -5, which gives -2.5.
        Assert.Equal(-2.5f, At("LaserContainer").transform.GetChild(1).position.y, 2);

        Run("up a", "wait 0.1");
        Assert.True(hum.isPlaying);
        // After release the hum fades out: at 0.1 s it still plays at lower volume, and by 0.3 s
        // it has stopped.
        Assert.True(hum.volume < 1);
        Run("wait 0.2");
        Assert.False(hum.isPlaying);

        // Four mirrors send the beam round and back onto the first: it ends there.
        Place("Player 1", 0, 0, 0);
        Vector3[] loop = { new Vector3(-3, 0.3f, 0), new Vector3(-2.9f, -3, 0), new Vector3(3, -2.9f, 0), new Vector3(2.9f, 1, 0) };
        for (int i = 0; i < loop.Length; i++)
        {
            At($"Mirror ({i + 1})").SetActive(true);
            At($"Mirror ({i + 1})").transform.position = loop[i];
        }
        Run("down a", "wait 0.05");
        // The fifth piece, index 4, comes back onto the first mirror at (-3, 0.3), ends at y =
        // 0.6, and the LaserEnd particle marks that point.
        Assert.Equal(0.6f, Segment("Player 1/Laser", 4).GetPosition(1).y, 2);
        Assert.True(At("Particles/LaserEnd(Clone)").activeSelf);
        Assert.Equal(new Vector2(-2.59f, 0.6f).ToString(), ((Vector2)Position("Particles/LaserEnd(Clone)")).ToString());
    }

    [Fact]
    public void BeamKillsOthersButNotShieldsOrItsShip()
    {
        ToMatch(3);
        Place("Player 1", 0, 0, 0);
        // Players 2 and 3 are both on the row y = 0 behind ship 1, where its beam runs, so both
        // are in its path.
        Place("Player 2", -4, 0, 90);
        Place("Player 3", -6, 0, 90);
        GivePickup("Shield", "Player 3");
        // Index 1 is Player 2, whose colour the death particles must take.
        Color killed = GlobalDataSingleton.Instance.PlayerColors[1];
        Run("down a", "wait 0.1");
        Assert.True(At("Player 2").activeSelf);
        Run("wait 0.1");
        // Player 2 dies between 0.1 s and 0.2 s, after the collider delay, while the shielded
        // Player 3 survives and the shield sound plays.
        Assert.False(At("Player 2").activeSelf);
        Assert.True(At("Player 3").activeSelf);
        Assert.True(At("Player 1").activeSelf);
        Assert.True(Playing(Sounds.ShieldUsed));
        Assert.True(Playing(Sounds.PlayerDeath));
        ParticleSystem death = Get<ParticleSystem>("Particles/Death_(1)");
        Assert.True(death.isPlaying);
        Assert.Equal(killed, death.main.startColor);
        // The camera is shaken off (0, 0, -10) at the kill and is back within 0.5 s.
        Assert.NotEqual(new Vector3(0, 0, -10).ToString(), Position("Camera Rig/Main Camera").ToString());
        Assert.Equal("Kills: 1", CardText(1, "Kills"));
        Run("wait 0.5");
        Assert.Equal(new Vector3(0, 0, -10).ToString(), Position("Camera Rig/Main Camera").ToString());
        Assert.True(At("Player 1").activeSelf);
    }

    [Fact]
    public void ShieldLastsSixSeconds()
    {
        ToMatch(3);
        Place("Player 1", 0, 0, 0);
        Place("Player 2", -4, 0, 90);
        Place("Player 3", 0, 4, 0);
        GivePickup("Shield", "Player 2");
        // The shield is taken at about 0.02 s. The beam starts at 5.5 s and can first hit at about
        // 5.7 s, so the ship is still alive at 5.8 s and dead by 6.1 s.
        Run("wait 5.5", "down a", "wait 0.3");
        Assert.True(At("Player 2").activeSelf);
        Run("wait 0.3");
        Assert.False(At("Player 2").activeSelf);
    }

    [Fact]
    public void PickupsSpawnOnFreeCellsAndGivePowers()
    {
        ToMatch();
        Transform pool = At("Powerups").transform;
        Run("wait 4");
        // After 4 s of play exactly one pickup is showing.
        List<GameObject> shown = Enumerable.Range(0, pool.childCount).Select(i => pool.GetChild(i).gameObject).Where(g => g.activeSelf).ToList();
        GameObject spawned = Assert.Single(shown);
        foreach (GameObject taken in GameObject.FindGameObjectsWithTag("Player").Concat(Enumerable.Range(1, 8).Select(i => At($"Mirror ({i})")).Where(m => m.activeSelf)))
        {
            // Positions are compared as "x,y" text, so a pickup is refused on the cell of any ship
            // or active mirror.
            Assert.NotEqual(taken.transform.position.x + "," + taken.transform.position.y, spawned.transform.position.x + "," + spawned.transform.position.y);
        }
        // The spawned pickup is hidden so it cannot be collected by the ships placed next.
        spawned.SetActive(false);

        Place("Player 1", 0, 0, 0);
        Place("Player 2", 0, 4, 0);
        GameObject shield = GivePickup("Shield", "Player 1");
        SpriteRenderer sprite = Get<SpriteRenderer>("Player 1/Visual/Sprite");
        Assert.Equal("PlayerShield", sprite.sprite.name);
        Assert.False(shield.activeSelf);
        Assert.True(Get<ParticleSystem>("Particles/PowerupPickupParticle(Clone)_(0)").isPlaying);
        GivePickup("DoubleShooter", "Player 1");
        // Both powers at once show the combined PlayerShieldGun sprite.
        Assert.Equal("PlayerShieldGun", sprite.sprite.name);
        Assert.True(At("Player 1/SecondLaser").activeSelf);
        Assert.True(At("Player 1/Visual/Arrow").activeSelf);
        Run("down a", "wait 0.1");
        // The second laser fires forward, the opposite way to the main beam, to x = 8.89.
        Assert.Equal(8.89f, Segment("Player 1/SecondLaser", 0).GetPosition(1).x, 2);
        // After 6 s more both powers have run out and the plain sprite is back.
        Run("up a", "wait 6");
        Assert.False(At("Player 1/SecondLaser").activeSelf);
        Assert.Equal("Player", sprite.sprite.name);
    }

    [Fact]
    public void NoMoreThanTwoPickupsAtOnce()
    {
        ToMatch();
        Run("wait 15");
        Transform pool = At("Powerups").transform;
        // After 15 s the pool still shows only two pickups at once.
        Assert.Equal(2, Enumerable.Range(0, pool.childCount).Count(i => pool.GetChild(i).gameObject.activeSelf));
    }

    [Fact]
    public void LastShipWinsTheRoundThenTheBoardResets()
    {
        ToMatch();
        Place("Player 1", 0, 0, 0);
        Place("Player 2", -4, 0, 90);
        Run("down a", "wait 0.3", "up a");
        Assert.Equal("Wins: 1", CardText(1, "Wins"));
        // A won round slows time to 0.3 and zooms the camera out from size 5 to 6 while the score
        // card shows.
        Assert.Equal(0.3f, Time.timeScale);
        Assert.Equal(6, Camera.main.orthographicSize);
        Assert.True(At("ScoreCards/ScoreCard (1)").activeSelf);
        // Cleared so that the check after the reset proves Ready played again.
        Get<Animator>("ReadyBrawl/Ready").lastState = null;
        Run("wait 2.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(5, Camera.main.orthographicSize);
        Assert.False(At("ScoreCards/ScoreCard (1)").activeSelf);
        Assert.True(At("Player 2").activeSelf);
        Assert.Equal("StartAnimation", Get<Animator>("ReadyBrawl/Ready").lastState);

        // The ships take input again 1.6 s after the reset, as at the start of a match.
        Run("wait 1.6");
        Place("Player 1", 0, 3, 0);
        Place("Player 2", -4, 3, 90);
        Run("down a", "wait 0.3");
        Assert.False(At("Player 2").activeSelf);
        Assert.True(Get<ParticleSystem>("Particles/Death_(1)").isPlaying);
        // A second round plays the death and speedline particles again, this time at the new kill
        // place.
        Assert.Equal(2.5f, Position("Particles/Death_(1)").y, 2);
        Assert.True(Get<ParticleSystem>("Particles/Speedline_(1)").isPlaying);
    }

    [Fact]
    public void ADrawResetsTheBoardWithNoWinner()
    {
        ToMatch();
        Place("Player 1", 2, 0, 0);
        // Both beams run behind their ships, so each ship sits in the other's beam: the beam from
        // x = 2 goes toward -x and the beam from x = -2 goes toward +x.
        Place("Player 2", -2, 0, 180);
        // a and l are the default keys of the first two slots, so both ships fire together.
        Run("down a", "down l", "wait 0.3", "up a", "up l");
        Assert.False(At("Player 1").activeSelf);
        Assert.False(At("Player 2").activeSelf);
        Assert.Equal(0.3f, Time.timeScale);
        // The camera is back at rest by 2.0 s, and the ships return by 2.4 s.
        Run("wait 1.7");
        Assert.Equal(new Vector3(0, 0, -10).ToString(), Position("Camera Rig/Main Camera").ToString());
        Run("wait 0.4");
        Assert.True(At("Player 1").activeSelf);
        // Neither score card gains a win.
        Assert.Equal("Wins: 0", CardText(1, "Wins"));
        Assert.Equal("Wins: 0", CardText(2, "Wins"));
    }

    [Fact]
    public void SettingsPauseTheGameAndGiveItBack()
    {
        ToMatch();
        PlayerInput ship = At("Player 1").GetComponent<PlayerInput>();
        Run("click Settings/SettingsButton");
        // Settings freezes time and turns ship input off until Resume.
        Assert.Equal(0, Time.timeScale);
        Assert.False(ship.enabled);
        Assert.True(At("Settings/SettingsPanel/Menu").activeSelf);
        Assert.True(At("Settings/SettingsPanel/Score").activeSelf);
        Run("click Settings/SettingsPanel/Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.True(ship.enabled);
        Assert.False(At("Settings/SettingsPanel").activeSelf);
        // A new run starts back at MenuScene, where the panel hides Menu and Score, as they only
        // apply to a match.
        Start();
        Run("click Settings/SettingsButton");
        Assert.False(At("Settings/SettingsPanel/Menu").activeSelf);
        Assert.False(At("Settings/SettingsPanel/Score").activeSelf);
    }

    [Fact]
    public void ScoreShowsTheCardsAndButtonMashes()
    {
        ToMatch();
        // One press and release counts as one mash.
        Run("down a", "wait 0.05", "up a", "wait 0.02", "click Settings/SettingsButton", "click Settings/SettingsPanel/Score");
        Assert.True(At("ScoreCards/ScoreCard (1)").activeSelf);
        Assert.True(At("Settings/BackToSettings").activeSelf);
        Assert.False(At("Settings/SettingsPanel").activeSelf);
        Assert.Equal("Button Mashes: 1", Get<TextMeshProUGUI>("Settings/BackToSettings/Stats/Mashes").text);
        Run("click Settings/BackToSettings/Back");
        Assert.True(At("Settings/SettingsPanel").activeSelf);
        Assert.False(At("ScoreCards/ScoreCard (1)").activeSelf);
    }

    [Fact]
    public void MenuButtonGoesBackWithFullPools()
    {
        ToMatch();
        Run("click Settings/SettingsButton", "click Settings/SettingsPanel/Menu");
        Assert.Equal(1, Time.timeScale);
        // The music switches to the menu intro at once, while the scene change follows within a
        // second.
        Assert.False(Playing(Sounds.MusicMainRepeat));
        Assert.True(Playing(Sounds.MusicMenuIntro));
        Run("wait 1");
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        // Back at the menu, the colour and key pools are full again with ten of each, the most
        // players allowed.
        Assert.Equal(10, GlobalDataSingleton.Instance.ColorsToChoose.Count);
        Assert.Equal(10, GlobalDataSingleton.Instance.KeyCodesToChoose.Count);
    }
}
