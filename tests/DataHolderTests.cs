/*
 * Tests the data holders behind a save: PlayerData, CharacterDataHandler, TutorialDataHolder,
 * AchievementController and PlayerPrefsHandler. Each test first calls StartRun, which builds the
 * menu's objects in one scene and loads the save through SaveDataManager. The tests then act on
 * those objects through their static instance fields. The constructor points saves at a fresh
 * temporary folder and assets at the repository's data folder. The constructor and Dispose both
 * reset the engine, the prefs and the save manager, so each test starts from a relaunch.
 */
using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DataHolderTests : IDisposable
{
    /// <summary>
    /// The folder name carries a new Guid, and xUnit makes a new test-class instance for each test,
    /// so each test gets its own save folder; Dispose deletes it afterwards.
    /// </summary>
    readonly string saveDir = Path.Combine(Path.GetTempPath(), "holdertest-" + Guid.NewGuid().ToString("N"));

    public DataHolderTests()
    {
        // Set before the resets below, so they already run with this folder in place.
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
        // Walks up from the test binary's folder, one parent at a time, until a folder holding
        // data/CharacterDataList.json is found. If no ancestor holds it, GetDirectoryName returns
        // null past the root and Path.Combine then throws.
        string data = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(data, "data", "CharacterDataList.json"))) data = Path.GetDirectoryName(data.TrimEnd('/', '\\'));
        Environment.SetEnvironmentVariable("GAME_ASSETS_DIR", Path.Combine(data, "data"));
        // The same three calls are used between runs in the first test to stand for closing and
        // relaunching the game.
        Engine.Reset();
        PlayerPrefs.Reload();
        SaveDataManager.DestroyInstance();
    }

    public void Dispose()
    {
        Engine.Reset();
        SaveDataManager.DestroyInstance();
        PlayerPrefs.Reload();
        // Guarded because the folder may never have been created if nothing was saved.
        if (Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
    }

    /// <summary>The menu's persistent objects, as a scene makes them, then the save is loaded.</summary>
    static void StartRun()
    {
        // All the holders are made inside one BuildScene callback, so they exist together before
        // the load below reads into them.
        Engine.BuildScene(() =>
        {
            new GameObject("PlayerData").AddComponent<PlayerData>();
            new GameObject("CharacterDataHandler").AddComponent<CharacterDataHandler>();
            new GameObject("TutorialDataHolder").AddComponent<TutorialDataHolder>();
            AchievementController achievements = new GameObject("AchievementController").AddComponent<AchievementController>();
            // Adds one AchievementData to the list for each file in the Achievements folder,
            // loaded by the file's name without its extension.
            foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "Achievements")))
                achievements.mDataList.Add(Resources.Load<AchievementData>("Achievements/" + Path.GetFileNameWithoutExtension(file)));
            CharacterManager characters = new GameObject("CharacterManager").AddComponent<CharacterManager>();
            characters.charData = Resources.Load<CharacterDataList>("CharacterDataList");
            // Sets the private count of normal characters to 21 by reflection. The last test's
            // NoMoreCharacters checks depend on this number.
            typeof(CharacterManager).GetField("normalCharacters", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(characters, 21);
        });
        // The handler is empty until LoadGame runs, and it is LoadGame that fills both the handler
        // and the achievements. Any test that reads them must therefore go through StartRun first.
        Assert.True(CharacterDataHandler.instance.IsStillEmpty());
        Assert.True(SaveDataManager.Instance.LoadGame());
        Assert.False(CharacterDataHandler.instance.IsStillEmpty() || AchievementController.instance.IsStillEmpty());
    }

    [Fact]
    public void WhatOneRunSavesIsBackInTheNext_AndACloudBlobBringsBackThePrefsHeldFields()
    {
        // Changes one value in each holder and two prefs-held fields, then keeps the save string
        // from SaveGame as the cloud blob for the second pass.
        StartRun();
        PlayerData.instance.playerGold += 250;
        PlayerData.instance.SetFragmentCount(FRAGMENT_ID.BEAR_FRAGMENT, 3);
        CharacterDataHandler.instance.UnlockCharacter(CharacterID.DRAGON);
        CharacterDataHandler.instance.SetPowerLevel(CharacterID.DRAGON, 2);
        // Counted by hand because UnlockCharacter leaves this counter alone, as the last test
        // shows.
        CharacterDataHandler.instance.mCharactersUnlocked++;
        ++AchievementController.instance.mAchievementList[AchievementType.USE_ELIXIR].mProgress;
        AchievementController.instance.SetAchievementLevel(AchievementType.WATCH_ADS, 1);
        TutorialDataHolder.instance.key_tutorial = true;
        PlayerPrefsHandler.SetFollowedOn(SocialSites.TWITTER);
        PlayerPrefsHandler.SetLastChosenChar(CharacterID.DRAGON);
        string blob = SaveDataManager.Instance.SaveGame();

        // Pass 0 relaunches with prefs kept, so everything comes back from the local save. Pass 1
        // wipes prefs and restores from the blob alone, so the same assertions then prove that the
        // blob carries the prefs-held fields too.
        for (int run = 0; run < 2; run++)
        {
            Engine.Reset();
            SaveDataManager.DestroyInstance();
            PlayerPrefs.Reload();
            if (run == 1)
            {
                // Another device: nothing in prefs; the cloud blob is taken after the first load,
                // as MainManager takes it.
                PlayerPrefs.DeleteAll();
                StartRun();
                // The blob is applied only after the first LoadGame, and a second LoadGame then
                // reads it into the holders.
                SaveDataManager.Instance.SetSaveData(blob);
                SaveDataManager.Instance.LoadGame();
            }
            else
            {
                StartRun();
            }
            Assert.Equal(250, (int)PlayerData.instance.playerGold);
            Assert.Equal(3, PlayerData.instance.GetFragmentCount(FRAGMENT_ID.BEAR_FRAGMENT));
            Assert.True(CharacterDataHandler.instance.IsCharUnlocked(CharacterID.DRAGON));
            Assert.Equal(2, CharacterDataHandler.instance.GetPowerLevel(CharacterID.DRAGON));
            Assert.Equal(1, CharacterDataHandler.instance.mCharactersUnlocked);
            Assert.Equal(1, AchievementController.instance.GetProgressForAchievement(AchievementType.USE_ELIXIR));
            Assert.True(AchievementController.instance.CheckForCompletedAchievement());
            Assert.True(TutorialDataHolder.instance.key_tutorial);
            // 1 is the state that SetFollowedOn stored before the save.
            Assert.Equal(1, PlayerPrefsHandler.GetFollowedState(SocialSites.TWITTER));
            Assert.Equal(CharacterID.DRAGON, PlayerPrefsHandler.GetLastChosenChar());
        }
    }

    [Fact]
    public void AGameOverMovesTheRunsElixirAndGoldIntoPlayerData_AndFeedsTheAchievements()
    {
        StartRun();
        PlayerData.instance.playerElixir = 5;
        PlayerData.instance.playerGold = 100;
        // Assigned inside the BuildScene callback so the test can reach the LevelManager
        // afterwards.
        LevelManager level = null;
        Engine.BuildScene(() =>
        {
            InGameUIManager hud = new GameObject("HUD").AddComponent<InGameUIManager>();
            hud.levelText = new GameObject("level").AddComponent<TextMeshProUGUI>();
            hud.goldText = new GameObject("gold").AddComponent<TextMeshProUGUI>();
            hud.hintText = new GameObject("hint").AddComponent<TextMeshProUGUI>();
            hud.goldUIImage = new GameObject("goldImage").AddComponent<Image>();
            hud.hintButton = new GameObject("hintButton").AddComponent<SCButton>();
            level = new GameObject("LevelManager").AddComponent<LevelManager>();
            level.gameData = ScriptableObject.CreateInstance<GameData>();
            level.uiManager = hud;
        });
        // A run as LevelManager keeps it: two hints used, 30 gold (no tier reached: reporting one
        // needs the sign-in stand-in).
        level.curHint = PlayerData.instance.playerElixir;
        level.curHint -= 2;
        level.curLevel = 6;
        level.goldCoinsEarned = 30;
        level.tilesPassed = 40;

        // With the second flag false, only the elixir is taken over (5 becomes 3) and gold stays
        // at 100. With it true, the run's 30 gold is added as well: 100 + 30 = 130.
        PlayerData.instance.OverrideData(true, false);
        Assert.Equal(3, (int)PlayerData.instance.playerElixir);
        Assert.Equal(100, (int)PlayerData.instance.playerGold);
        // Raised between the two calls so that PLAY_COUNT has 1 to report later.
        ++PlayerData.instance.playCount;
        PlayerData.instance.OverrideData(true, true);
        Assert.Equal(3, (int)PlayerData.instance.playerElixir);
        Assert.Equal(130, (int)PlayerData.instance.playerGold);

        // UpdateProgress comes before UpdateAchievements. The expected values are traced from the
        // run: LEVELS_PASSED 5 from curLevel 6, TILES_PASSED 40 from tilesPassed, and one death
        // and one play from this game over.
        AchievementController.instance.UpdateProgress();
        AchievementController.instance.UpdateAchievements();
        Assert.Equal(5, AchievementController.instance.GetProgressForAchievement(AchievementType.LEVELS_PASSED));
        Assert.Equal(40, AchievementController.instance.GetProgressForAchievement(AchievementType.TILES_PASSED));
        Assert.Equal(1, AchievementController.instance.GetProgressForAchievement(AchievementType.DEATH_COUNT));
        Assert.Equal(1, AchievementController.instance.GetProgressForAchievement(AchievementType.PLAY_COUNT));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CharacterRules_UnlockCountedByTheCaller_LevelCap_FragmentsAndTheEndOfTheGacha()
    {
        StartRun();
        CharacterDataHandler handler = CharacterDataHandler.instance;
        // UnlockCharacter does not change mCharactersUnlocked; the caller must raise it.
        handler.UnlockCharacter(CharacterID.CAVE_BOY);
        Assert.Equal(0, handler.mCharactersUnlocked);

        // Power level 3 is not the cap, and 4 is.
        handler.SetPowerLevel(CharacterID.CAVE_BOY, 3);
        Assert.False(handler.IsCharMaxedLevel(CharacterID.CAVE_BOY));
        handler.SetPowerLevel(CharacterID.CAVE_BOY, 4);
        Assert.True(handler.IsCharMaxedLevel(CharacterID.CAVE_BOY));

        // Every fragment character but the bear is maxed, so each chest fragment is the bear's.
        foreach (CharacterData c in CharacterManager.instance.charData.charDataList)
            if (c.mIsFragmentChar && c.mCharID != CharacterID.BEAR) handler.SetPowerLevel(c.mCharID, 4);
        // Made with an Image component as well as the FragmentScript.
        FragmentScript fragment = new GameObject("fragment", typeof(Image), typeof(FragmentScript)).GetComponent<FragmentScript>();
        CharacterData bear = CharacterManager.instance.GetCharDataFromID(CharacterID.BEAR);
        // Runs once for each fragment the bear needs. The unlock stays closed before each
        // fragment. Each pass sets up a fragment and adds it to the player's count, and the bear
        // can be unlocked only after the last one.
        for (int i = 0; i < handler.GetFragmentUnlockRequirement(bear); i++)
        {
            Assert.False(CharacterManager.instance.CanUnlockFragmentChar());
            fragment.SetUpFragment();
            PlayerData.instance.IncreaseFragmentCount(fragment);
        }
        Assert.Equal(FRAGMENT_ID.BEAR_FRAGMENT, fragment._mID);
        Assert.Same(bear.mFragmentIconSprite, handler.GetFragmentIcon(FRAGMENT_ID.BEAR_FRAGMENT));
        Assert.True(CharacterManager.instance.CanUnlockFragmentChar());

        // The gacha closes once every normal character is maxed (fragment ones never count).
        handler.mCharactersMaxed = 20;
        Assert.False(CharacterManager.instance.NoMoreCharacters());
        handler.mCharactersMaxed = 21;
        Assert.True(CharacterManager.instance.NoMoreCharacters());
    }
}
