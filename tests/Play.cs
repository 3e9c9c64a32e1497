using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the host does, on a fresh save folder, and plays it with the host's own
/// commands. Dispose removes the save folder.
/// </summary>
public class Play : IDisposable
{
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Error;

    public Play(string scene = Scenes.MainMenu)
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
        Console.SetError(log);
        Restart(scene);
    }

    /// <summary>What the game and its services wrote to the log.</summary>
    public string Log
    {
        get { return log.ToString(); }
    }

    /// <summary>
    /// A player back for another visit: the first visit's menu (which hides the extra buttons)
    /// is over and saved.
    /// </summary>
    public static Play Returning()
    {
        Play play = new Play();
        PlayerData.instance.isFirstTimer = false;
        SaveDataManager.Instance.SaveGame();
        play.Restart();
        return play;
    }

    /// <summary>Every component of a type in the scenes, shown or hidden (prefabs left out).</summary>
    public static List<T> All<T>()
    {
        List<T> found = new List<T>();
        foreach (GameObject go in Engine.Objects)
        {
            if (go.transform.root.name != "Prefabs")
            {
                found.AddRange(go.GetComponents<T>());
            }
        }
        return found;
    }

    /// <summary>Closes the game (the player keeps the prefs) and starts it again on the same save folder.</summary>
    public void Restart(string scene = Scenes.MainMenu)
    {
        if (PlayerData.instance != null)
        {
            PlayerPrefs.Save();
        }
        Engine.Reset();
        PlayerPrefs.Reload();
        SaveDataManager.DestroyInstance();
        Scenes.Register();
        Engine.LoadFirstScene(scene);
        Scenes.RunUntilLoaded();
    }

    /// <summary>Runs a host command and returns the screen it prints.</summary>
    public string Do(string command)
    {
        return Commands.Run(command);
    }

    public void Dispose()
    {
        Console.SetError(console);
        Engine.Reset();
        PlayerPrefs.Reload();
        SaveDataManager.DestroyInstance();
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", null);
        Environment.SetEnvironmentVariable("GAME_ONLINE", null);
        if (Directory.Exists(SaveDir))
        {
            Directory.Delete(SaveDir, true);
        }
    }
}
