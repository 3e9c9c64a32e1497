using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the host does, on a fresh save folder, and plays it with the host's own
/// commands. Dispose removes the save folder.
/// </summary>
public class Play : IDisposable
{
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Play(string scene = Scenes.MainMenu)
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
        Restart(scene);
    }

    /// <summary>Closes the game and starts it again on the same save folder.</summary>
    public void Restart(string scene = Scenes.MainMenu)
    {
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
        Engine.Reset();
        PlayerPrefs.Reload();
        SaveDataManager.DestroyInstance();
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", null);
        if (Directory.Exists(SaveDir))
        {
            Directory.Delete(SaveDir, true);
        }
    }
}
