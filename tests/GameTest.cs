using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as a new user does (the host's scenes, from MenuScene) and types its
/// commands. A test fails too where a script threw in a message.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Printed = new List<string>();

    protected GameTest()
    {
        Engine.PrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");
        File.Delete(Engine.PrefsPath);
        Start();
    }

    // A new run of the program; the PlayerPrefs file stays.
    protected void Start(int width = 1920, int height = 1080)
    {
        Engine.Reset(7);
        Engine.SetScreen(width, height);
        Engine.Output = Printed.Add;
        Host.Boot();
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Execute(command);
        }
    }

    protected static GameObject At(string path)
    {
        return Host.Find(path);
    }

    protected static T Get<T>(string path)
    {
        return Host.Find(path).GetComponent<T>();
    }

    protected static void ToPlayerSelect(int players = 2)
    {
        Run("click Menu/StartUI/Start", "wait 1");
        for (int i = 2; i < players; i++)
        {
            Run("click Canvas/Add");
        }
    }

    // Into a match, past Ready and Brawl, ships taking input.
    protected static void ToMatch(int players = 2)
    {
        ToPlayerSelect(players);
        Run("click Canvas/Play", "wait 1.6");
    }

    // Puts a ship on the board heading at angle, the mirrors off.
    protected static void Place(string ship, float x, float y, float angle)
    {
        for (int i = 1; i <= 8; i++)
        {
            At($"Mirror ({i})").SetActive(false);
        }
        GameObject go = At(ship);
        go.transform.position = new Vector3(x, y, 0);
        go.transform.eulerAngles = new Vector3(0, 0, angle);
        go.GetComponent<PlayerInput>().CurrentDirection = new Vector2(Mathf.RoundToInt(Mathf.Cos(angle * Mathf.Deg2Rad)), Mathf.RoundToInt(Mathf.Sin(angle * Mathf.Deg2Rad)));
    }

    protected static bool Playing(Sounds sound)
    {
        return AudioController.Instance.IsPlaying(sound);
    }
}
