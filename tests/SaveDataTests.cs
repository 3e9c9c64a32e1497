/*
 * Checks SaveDataManager on its own. A handler registered under a key gives its string to
 * SaveGame, and after the instance is destroyed and the prefs reloaded, LoadGame hands that string
 * back to a new handler registered under the same key. A reader at data version 0 is refused a
 * save made at version 1. Each test class instance gets its own folder through GAME_SAVE_DIR, and
 * both the constructor and Dispose destroy the singleton and reload prefs so that nothing carries
 * between tests.
 */
using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveDataTests : IDisposable
{
    readonly string saveDir = Path.Combine(Path.GetTempPath(), "savetest-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Returns and stores its string verbatim and ignores the version number, so the asserts
    /// compare exact text.
    /// </summary>
    class Holder : ISaveGameData
    {
        public string data = "";
        public string GetSaveGameData() { return data; }
        public void LoadSaveGameData(int versionNumber, string dataString) { data = dataString; }
    }

    public SaveDataTests()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
        PlayerPrefs.Reload();
        SaveDataManager.DestroyInstance();
    }

    public void Dispose()
    {
        SaveDataManager.DestroyInstance();
        PlayerPrefs.Reload();
        if (Directory.Exists(saveDir))
        {
            Directory.Delete(saveDir, true);
        }
    }

    [Fact]
    public void SavedHandlerDataLoadsBackIntoHandlers_AndANewerVersionIsRefused()
    {
        Holder saved = new Holder { data = "{\"mGold\":42}" };
        SaveDataManager.Instance.CurrentGameDataVersion = 1;
        SaveDataManager.Instance.RegisterSaveGameData("Player_SaveData", saved);
        SaveDataManager.Instance.SaveGame();

        // A fresh start reads the save back from the prefs file through ObscuredPrefs.
        SaveDataManager.DestroyInstance();
        PlayerPrefs.Reload();
        Holder loaded = new Holder();
        SaveDataManager.Instance.CurrentGameDataVersion = 1;
        SaveDataManager.Instance.RegisterSaveGameData("Player_SaveData", loaded);
        Assert.True(SaveDataManager.Instance.LoadGame());
        Assert.Equal("{\"mGold\":42}", loaded.data);

        // The same save read by an older build is refused and loads nothing.
        SaveDataManager.DestroyInstance();
        Holder older = new Holder();
        SaveDataManager.Instance.CurrentGameDataVersion = 0;
        SaveDataManager.Instance.RegisterSaveGameData("Player_SaveData", older);
        // LoadGame returns false, and the handler keeps its empty string.
        Assert.False(SaveDataManager.Instance.LoadGame());
        Assert.Equal("", older.data);
    }
}
