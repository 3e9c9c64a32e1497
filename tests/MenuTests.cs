/*
 * Plays the main menu's features end to end: boot, saving across scene changes and restarts, the
 * back key, the menu panels, the gacha, choosing characters, fragments, the ad reward, purchases,
 * settings, achievements, the purchase demo scene and the choice between local and cloud saves.
 * Each test opens a Play, which is a fresh save folder with the game started on the menu, or
 * Play.Returning for a player past the first visit. It then drives the game with host commands
 * through play.Do or Commands, and checks singleton state, the printed screen, the log and
 * Engine.Errors. Restart keeps the folder and prefs, so any assert made after it checks what was
 * persisted. The cloud tests write a save string to cloud/<user>/Cloud_Key under the folder, or
 * invoke the private cloud-load callback through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The main menu's jobs, played from the start as the host plays them.</summary>
public class MenuTests
{
    /// <summary>Taps the roster tile of a character.</summary>
    static void TapCharacter(CharacterID id)
    {
        // The tile has no public character id, so each avatar's private _myCharData field is read
        // through Wiring. Find returns null when no tile matches, and the next assert turns that
        // into a message naming the id.
        CharAvatarScript tile = Play.All<CharAvatarScript>().Find(a => ((CharacterData)Wiring.Get(a, "_myCharData")).mCharID == id);
        Assert.True(tile != null, id + " has no tile");
        Commands.Tap(tile.gameObject);
        // Runs the engine for Commands.Settle seconds so the tap's effects have played before the
        // caller checks state.
        Engine.RunSeconds(Commands.Settle);
    }

    [Fact]
    public void BootLoadsTheSaveBuildsRosterAndAchievementsAndShowsTheMenu()
    {
        using (Play play = new Play())
        {
            Assert.Equal(UIPanelType.MAIN, UIManager.instance.curActivePanel.panelType);
            // Play.All skips objects whose root is named Prefabs, so these counts of 28 tiles and
            // 16 rows come only from scene objects.
            Assert.Equal(28, Play.All<CharAvatarScript>().Count);
            Assert.Equal(16, Play.All<AchievementPanelScript>().Count);
            // The first run unlocks the first character and makes it the main one.
            Assert.True(CharacterDataHandler.instance.IsCharUnlocked(CharacterID.CAVE_BOY));
            Assert.Equal(CharacterID.CAVE_BOY, CharacterManager.instance.GetMainCharID());
            // play.Do returns the printed screen, so this checks the label the player sees.
            Assert.Contains("PLAY", play.Do("show"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AChangeIsSavedOnTheSceneChangeAndLoadedOnTheNextStart()
    {
        using (Play play = new Play())
        {
            // The debug key pays nothing outside the editor.
            play.Do("key Alpha1");
            // A gold of 0 confirms the key press paid nothing. The gold is then set directly, so
            // the save path is tested apart from any in-game earning.
            Assert.Equal(0, (int)PlayerData.instance.playerGold);
            PlayerData.instance.playerGold = 300;
            play.Do("tap MainUIPanel.playButton");
            // RunUntilLoaded drives the scene load to completion. The scene change is where the
            // save is written, so the 300 gold is on disk before Restart.
            Scenes.RunUntilLoaded();
            Assert.Equal("Game", SceneManager.GetActiveScene().name);

            play.Restart();
            // Restart reads the same save folder, so 300 gold and isFirstTimer false can only come
            // from the save written on the scene change.
            Assert.Equal(300, (int)PlayerData.instance.playerGold);
            Assert.False(PlayerData.instance.isFirstTimer);
        }
    }

    [Fact]
    public void TheBackKeyClosesAPanelAndOnTheMenuAsksBeforeQuitting()
    {
        using (Play play = Play.Returning())
        {
            play.Do("tap MainUIPanel.achievementButton");
            Assert.Equal(UIPanelType.ACHIEVEMENT, UIManager.instance.curActivePanel.panelType);
            play.Do("key Escape");
            Assert.Equal(UIPanelType.MAIN, UIManager.instance.curActivePanel.panelType);

            // On the main panel Escape queues a native confirmation, read through
            // Services.NativeDialog.Pending, instead of leaving.
            play.Do("key Escape");
            Assert.Contains("Are you sure?", Services.NativeDialog.Pending);
            play.Do("answer cancel");
            // After cancel the scene is unchanged. The following ok goes through the Quit scene
            // within two seconds, sets the quit request and writes the player_quit line to the
            // log.
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            play.Do("key Escape");
            play.Do("answer ok");
            play.Do("wait 2");
            Assert.Equal("Quit", SceneManager.GetActiveScene().name);
            Assert.True(Engine.QuitRequested);
            Assert.Contains("[Analytics] player_quit", play.Log);
        }
    }

    [Fact]
    public void TheMenuButtonsOpenTheirPanels()
    {
        using (Play play = Play.Returning())
        {
            foreach (string button in new[] { "storeButton", "characterButton", "settingButton", "achievementButton" })
            {
                play.Do("tap MainUIPanel." + button);
                // Only leaving MAIN is checked, not which panel opened.
                Assert.NotEqual(UIPanelType.MAIN, UIManager.instance.curActivePanel.panelType);
                play.Do("key Escape");
                Assert.Equal(UIPanelType.MAIN, UIManager.instance.curActivePanel.panelType);
                // The menu takes taps once its opening has played.
                play.Do("wait 1");
            }
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void GachaSpendsGoldOnANewCharacterThatIsSavedAndShared()
    {
        using (Play play = Play.Returning())
        {
            // Marks the free-gold tutorial as done, so the purchase runs as it does for a player
            // past that tutorial.
            TutorialDataHolder.instance.free_money_tutorial = true;
            PlayerData.instance.playerGold = 300;
            play.Do("tap MainUIPanel.characterButton");
            play.Do("tap CharacterUIPanel.purchaseButton");
            Assert.Equal(UIPanelType.GACHA, UIManager.instance.curActivePanel.panelType);
            // Gold falls from 300 to 100 as soon as the gacha panel opens, before any gacha tap,
            // so the purchase costs 200.
            Assert.Equal(100, (int)PlayerData.instance.playerGold);
            play.Do("wait 2");
            // Three taps on the golden gacha button and a three-second wait let the gacha play
            // through before its result is checked.
            for (int i = 0; i < 3; i++)
            {
                play.Do("tap GachaUIPanel.goldenGachaButton");
            }
            play.Do("wait 3");
            // The first character bought is always the dragon, and it becomes the main one.
            Assert.True(CharacterDataHandler.instance.IsCharUnlocked(CharacterID.DRAGON));
            Assert.Equal(CharacterID.DRAGON, CharacterManager.instance.GetMainCharID());
            play.Do("tap GachaUIPanel.shareButton");
            Assert.Contains("[Share]", play.Log);
            // Only the upgrade that reaches the top level counts a character as maxed.
            CharacterData dragon = CharacterManager.instance.GetCharDataFromID(CharacterID.DRAGON);
            // Starting from power level 3, UpgradeCharacter is called twice, and mCharactersMaxed
            // must end at 1, not 2.
            CharacterDataHandler.instance.SetPowerLevel(CharacterID.DRAGON, 3);
            CharacterManager.instance.UpgradeCharacter(dragon);
            CharacterManager.instance.UpgradeCharacter(dragon);
            Assert.Equal(1, CharacterDataHandler.instance.mCharactersMaxed);
            play.Do("tap GachaUIPanel.backButton");
            play.Do("wait 1");
            Assert.Equal(UIPanelType.CHARACTER, UIManager.instance.curActivePanel.panelType);

            play.Restart();
            Assert.True(CharacterDataHandler.instance.IsCharUnlocked(CharacterID.DRAGON));
            // After Restart the gold is 100, not the 300 set before the purchase, so the spend was
            // saved together with the unlock.
            Assert.Equal(100, (int)PlayerData.instance.playerGold);
        }
    }

    [Fact]
    public void TappingAnOwnedCharacterMakesItTheMainOneAndTheMascotSwapsAtRandom()
    {
        using (Play play = Play.Returning())
        {
            CharacterDataHandler.instance.UnlockCharacter(CharacterID.DRAGON);
            // Updates the roster tiles after the direct unlock, before the character panel opens.
            CharacterManager.instance.RefreshCharAvatars(null);
            play.Do("tap MainUIPanel.characterButton");
            TapCharacter(CharacterID.DRAGON);
            Assert.Equal(CharacterID.DRAGON, CharacterManager.instance.GetMainCharID());
            // The choice is also written to PlayerPrefs as the last chosen character, which is
            // what carries it past the quit below.
            Assert.Equal(CharacterID.DRAGON, PlayerPrefsHandler.GetLastChosenChar());
            // A locked character only plays the miss sound.
            TapCharacter(CharacterID.ORC);
            Assert.Equal(CharacterID.DRAGON, CharacterManager.instance.GetMainCharID());

            play.Do("key Escape");
            play.Do("wait 1");
            play.Do("tap MainUIPanel.dancingCharButton");
            play.Do("wait 2");
            // With only the cave boy and the dragon owned, the mascot tap is expected to land on
            // the cave boy after two seconds.
            Assert.Equal(CharacterID.CAVE_BOY, CharacterManager.instance.GetMainCharID());

            // A choice made after the last save outlives a quit.
            SaveDataManager.Instance.SaveGame();
            play.Do("tap MainUIPanel.characterButton");
            TapCharacter(CharacterID.DRAGON);
            play.Do("key Escape");
            // The first Escape closes the character panel. The second opens the quit confirmation,
            // and ok confirms it.
            play.Do("key Escape");
            play.Do("answer ok");
            play.Restart();
            Assert.Equal(CharacterID.DRAGON, CharacterManager.instance.GetMainCharID());
        }
    }

    [Fact]
    public void FragmentsUnlockTheirCharacterAndSharingOfflineAsksForAConnection()
    {
        using (Play play = Play.Returning())
        {
            // Six bear fragments are given, and one is left after the unlock, so the unlock used 6
            // - 1 = 5.
            PlayerData.instance.SetFragmentCount(FRAGMENT_ID.BEAR_FRAGMENT, 6);
            CharacterManager.instance.RefreshCharAvatars(null);
            play.Do("tap MainUIPanel.characterButton");
            TapCharacter(CharacterID.BEAR);
            // The errors are joined into the assert message so that a failure shows them.
            Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
            Assert.Equal(UIPanelType.FRAGMENT_UNLOCK, UIManager.instance.curActivePanel.panelType);
            play.Do("wait 6");
            Assert.True(CharacterDataHandler.instance.IsCharUnlocked(CharacterID.BEAR));
            Assert.Equal(1, PlayerData.instance.GetFragmentCount(FRAGMENT_ID.BEAR_FRAGMENT));

            // With GAME_ONLINE set to "0" the share button prints a screen mentioning INTERNET and
            // opens a prompt that Escape dismisses. Play.Dispose clears the variable for later
            // tests.
            Environment.SetEnvironmentVariable("GAME_ONLINE", "0");
            Assert.Contains("INTERNET", play.Do("tap FragmentUnlockUIPanel.shareButton"));
            Assert.True(UIManager.instance.havePrompt);
            play.Do("key Escape");
            Assert.False(UIManager.instance.havePrompt);
        }
    }

    [Fact]
    public void TheAdBirdPaysItsRewardForAWatchedAd()
    {
        using (Play play = Play.Returning())
        {
            // With playCount at 3, the Space key press is followed by the bird being shown, which
            // is logged as bird_shown.
            PlayerData.instance.playCount = 3;
            play.Do("key Space");
            Assert.Contains("[Analytics] bird_shown", play.Log);
            play.Do("tap MainManager.adBird");
            Assert.Equal(UIPanelType.WATCH_AD, UIManager.instance.curActivePanel.panelType);
            // The reward is read from the panel before watching and must lie within 10 to 19
            // inclusive. Since this player starts with 0 gold, watching must leave the gold at
            // exactly that amount and the WATCH_ADS progress at 1.
            int reward = (int)((WatchAdPanel)UIManager.instance.GetUIPanel(UIPanelType.WATCH_AD)).rewardAmount;
            Assert.InRange(reward, 10, 19);
            play.Do("tap WatchAdPanel.watchAdButton");
            Assert.Equal(reward, (int)PlayerData.instance.playerGold);
            Assert.Equal(1, AchievementController.instance.GetProgressForAchievement(AchievementType.WATCH_ADS));
            Assert.Equal(UIPanelType.MAIN, UIManager.instance.curActivePanel.panelType);
        }
    }

    [Fact]
    public void BuyingGoldIsRefusedAsUnpaidAndAPaidPackWaitingAtLaunchIsRedeemedFromTheStore()
    {
        using (Play play = Play.Returning())
        {
            play.Do("tap MainUIPanel.storeButton");
            play.Do("tap StoreUIPanel.packButtons[0]");
            // The store answers after the processing prompt is in place, on a later frame.
            Assert.Contains("Purchase cancelled.", play.Do("wait 1"));
            Assert.Equal(0, (int)PlayerData.instance.playerGold);
            play.Do("key Escape");

            // Only a test's own call lets a purchase through: the pack's gold is added and shown.
            Services.Store.ApproveNextPurchase();
            // Pack button 2 is paid as playerGoldGain[3], so button indices and gain indices
            // differ by one.
            play.Do("tap StoreUIPanel.packButtons[2]");
            play.Do("wait 1");
            // isShowingPurchase is true during the payout and false four seconds later, once the
            // gold has been added.
            Assert.True(UIManager.instance.isShowingPurchase);
            play.Do("wait 4");
            Assert.Equal(IAPManager.playerGoldGain[3], (int)PlayerData.instance.playerGold);
            Assert.False(UIManager.instance.isShowingPurchase);
            play.Do("key Escape");

            // A pack paid for but never consumed (the app closed mid-purchase) waits in the store.
            Services.Store.ApproveNextPurchase();
            // The product is bought on the store service directly, so the game never consumes it.
            // After Restart the game reports it at launch, and opening the store credits
            // playerGoldGain[1] on top of the earlier pack.
            Services.Store.Purchase("com.evmevan.caveboygo.gold1", "");
            play.Restart();
            Assert.Contains("Thank you for your purchase!", play.Do("show"));
            play.Do("key Escape");
            play.Do("tap MainUIPanel.storeButton");
            play.Do("wait 4");
            Assert.Equal(IAPManager.playerGoldGain[3] + IAPManager.playerGoldGain[1], (int)PlayerData.instance.playerGold);
        }
    }

    [Fact]
    public void SettingsMuteSoundFollowPaysOnceSwitchLanguageAndShowCredits()
    {
        using (Play play = Play.Returning())
        {
            play.Do("tap MainUIPanel.settingButton");
            Assert.Contains("SFX OFF", play.Do("tap SettingUIPanel.sfxButton"));
            // The mute is expected to survive Restart as well.
            Assert.True(SoundManager.instance.sfxSource.mute);

            play.Do("tap SettingUIPanel.followButton");
            play.Do("tap FollowUIPanel.fbButton");
            play.Do("tap FollowUIPanel.fbButton");
            // Two taps through play.Do on the same follow button pay 20 once.
            Assert.Equal(20, (int)PlayerData.instance.playerGold);
            // Two taps before the app comes back from the page pay once too.
            Commands.Tap(Commands.Target("FollowUIPanel.instaButton"));
            // Both taps go straight through Commands.Tap with no wait between them, and they still
            // add only 20, for 40 in total.
            Commands.Tap(Commands.Target("FollowUIPanel.instaButton"));
            Assert.Equal(40, (int)PlayerData.instance.playerGold);
            // Opening a page is written to the log as an OpenURL line, which is how the visit is
            // checked.
            Assert.Contains("OpenURL: https://www.facebook.com/", play.Log);
            play.Do("key Escape");

            play.Do("tap SettingUIPanel.languageButton");
            play.Do("tap LanguageUIPanel.italianButton");
            // Choosing Italian and going back prints the settings title in Italian. The Italian
            // Play label after Restart shows the language was kept.
            Assert.Contains("IMPOSTAZIONI", play.Do("key Escape"));

            // The credits screen prints the version string.
            Assert.Contains("v.1.0.0", play.Do("tap SettingUIPanel.creditButton"));
            play.Do("key Escape");
            play.Do("key Escape");
            Assert.Equal(UIPanelType.MAIN, UIManager.instance.curActivePanel.panelType);

            play.Restart();
            Assert.True(SoundManager.instance.sfxSource.mute);
            Assert.Contains("GIOCA", play.Do("show"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AReachedAchievementTierIsReportedAndItsGoldCollected()
    {
        using (Play play = Play.Returning())
        {
            // The progress is set directly, and UpdateAchievements recomputes the tier from it,
            // giving PLAY_COUNT level 1 at 10 plays.
            AchievementController.instance.mAchievementList[AchievementType.PLAY_COUNT].mProgress = 10;
            AchievementController.instance.UpdateAchievements();
            Assert.Equal(1, AchievementController.instance.GetAchievementLevel(AchievementType.PLAY_COUNT));
            // The tier is reported to the platform, which keeps it for the signed-in player.
            Assert.Contains("<achievement_beginner_playboy_id>", File.ReadAllText(Path.Combine(play.SaveDir, "social_local-player.json")));
            Assert.True(AchievementController.instance.CheckForCompletedAchievement());

            play.Do("tap MainUIPanel.achievementButton");
            // Takes the first row whose collect button is active in the hierarchy. Find gives null
            // if no row has one.
            AchievementPanelScript row = Play.All<AchievementPanelScript>().Find(r => r.collectButton.gameObject.activeInHierarchy);
            Commands.Tap(row.collectButton.gameObject);
            Assert.Equal(20, (int)PlayerData.instance.playerGold);
            // Collecting pays 20 gold and sets the collection state to 1. The Escape below saves
            // it, so 20 gold remains after Restart.
            Assert.Equal(1, AchievementController.instance.GetAchievementCollectionState(AchievementType.PLAY_COUNT));
            // The claim is saved when the panel closes.
            play.Do("key Escape");
            play.Restart();
            Assert.Equal(20, (int)PlayerData.instance.playerGold);
        }
    }

    [Fact]
    public void ThePurchaseDemoScreenInitialisesQueriesAndIsRefusedAPurchase()
    {
        // Starts the purchase demo scene instead of the menu. Its buttons are targeted by their
        // click handler names.
        using (Play play = new Play(Scenes.IAPDemo))
        {
            play.Do("tap OnInitClicked");
            play.Do("tap OnQueryInventoryClicked");
            string screen = play.Do("tap OnBuyItemClicked");
            Assert.Contains("[Store]", play.Log);
            // No purchase was approved, so the store logs a cancelled purchase.
            Assert.Contains("cancelled", play.Log);
            Assert.Empty(Engine.Errors);
        }
    }

    /// <summary>A save of this player with one more character (the dragon) and the given gold.</summary>
    static string SaveWithDragon(int gold)
    {
        CharacterDataHandler.instance.UnlockCharacter(CharacterID.DRAGON);
        // The unlocked count is raised here as well, because the cloud choice compares that count,
        // as the test with the reflected callback shows.
        CharacterDataHandler.instance.mCharactersUnlocked++;
        PlayerData.instance.playerGold = gold;
        // Returns the save string that SaveGame produces, which the cloud tests use as a cloud
        // copy.
        return SaveDataManager.Instance.SaveGame();
    }

    static void WriteCloud(Play play, string user, string save)
    {
        string folder = Path.Combine(play.SaveDir, "cloud", user);
        // A user's cloud copy is the file cloud/<user>/Cloud_Key under the save folder.
        // CreateDirectory accepts an existing folder, and WriteAllText replaces any earlier copy.
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "Cloud_Key"), save);
    }

    [Fact]
    public void SignInTakesTheCloudSaveWhenItHasMoreCharacters()
    {
        using (Play play = new Play())
        {
            string cloud = SaveWithDragon(50);
            // Clearing the save and restarting leaves a local game without the dragon. The next
            // Restart then signs in as local-player and finds the richer cloud copy.
            SaveDataManager.Instance.ClearSaveData();
            play.Restart();
            WriteCloud(play, "local-player", cloud);
            play.Restart();
            Assert.True(CharacterDataHandler.instance.IsCharUnlocked(CharacterID.DRAGON));
            Assert.Equal(50, (int)PlayerData.instance.playerGold);
        }
    }

    [Fact]
    public void TheCloudSaveWinsWithMoreCharacters_ThenWithMoreGold()
    {
        using (Play play = new Play())
        {
            // The local player has 3 characters and 500 gold, which is the baseline for every
            // cloud save compared below.
            CharacterDataHandler.instance.mCharactersUnlocked = 3;
            PlayerData.instance.playerGold = 500;
            // What the cloud load answers after a sign-in to the same account (MainManager.ConnectCallback).
            MethodInfo loadCloudCallback = typeof(MainManager).GetMethod("loadCloudCallback", BindingFlags.Instance | BindingFlags.NonPublic);
            Func<int, int, bool> cloudTaken = (characters, gold) =>
            {
                // Clearing first means the stored save can only equal the cloud string if the
                // callback took the cloud copy.
                SaveDataManager.Instance.ClearSaveData();
                // The cloud save is an outer JSON dictionary whose values are the serialized
                // character and player data, keyed as the game's save keys.
                string cloud = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "Character_SaveData", JsonConvert.SerializeObject(new CharacterSaveData { mCharUnlocked = characters }) },
                    { "Player_SaveData", JsonConvert.SerializeObject(new PlayerSaveData { mGold = gold }) }
                });
                loadCloudCallback.Invoke(MainManager.instance, new object[] { GSCode.SUCCESS, cloud });
                return SaveDataManager.Instance.GetSaveData() == cloud;
            };
            // Traced: 4 characters beat 3 even with 0 gold, and 2 lose even with 9999. At 3 each,
            // 501 gold beats 500, and an equal 500 does not.
            Assert.True(cloudTaken(4, 0));
            Assert.False(cloudTaken(2, 9999));
            Assert.True(cloudTaken(3, 501));
            Assert.False(cloudTaken(3, 500));
        }
    }

    [Fact]
    public void ASaveChangedOnAnotherDeviceIsSyncedThroughTheCloudSyncScene()
    {
        using (Play play = new Play())
        {
            string cloud = SaveWithDragon(70);
            play.Restart();
            Assert.Equal(70, (int)PlayerData.instance.playerGold);
            PlayerData.instance.playerGold = 90;
            // The player data sits inside the outer JSON as an escaped string, so mGold is matched
            // with escaped quotes. The cloud copy now says 500 while the local gold is 90.
            WriteCloud(play, "local-player", cloud.Replace("\\\"mGold\\\":70", "\\\"mGold\\\":500"));
            // The change is seen within a second, and the sync prompt then takes the game there.
            for (int i = 0; i < 20 && SceneManager.GetActiveScene().name != "CloudSync"; i++)
            {
                play.Do("wait 0.25");
            }
            Assert.Equal("CloudSync", SceneManager.GetActiveScene().name);
            Scenes.RunUntilLoaded();
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            // The sync replaced the local 90 with the cloud's 500.
            Assert.Equal(500, (int)PlayerData.instance.playerGold);
        }
    }

    [Fact]
    public void SigningInAsAnotherPlayerTakesThatPlayersCloudSave()
    {
        using (Play play = new Play())
        {
            // GAME_USER_ID sets the signed-in user's id. The finally block clears it so other
            // tests sign in as local-player.
            Environment.SetEnvironmentVariable("GAME_USER_ID", "second-player");
            try
            {
                WriteCloud(play, "second-player", SaveWithDragon(40));
                CharacterDataHandler.instance.mCharactersUnlocked = 1;
                PlayerData.instance.playerGold = 0;
                // The local save now holds 1 character and 0 gold, so the 40 gold after Restart
                // can only come from second-player's cloud file.
                SaveDataManager.Instance.SaveGame();
                play.Restart();
                Assert.Equal("second-player", Social.localUser.id);
                Assert.Equal(UIPanelType.MAIN, UIManager.instance.curActivePanel.panelType);
                Assert.Equal(40, (int)PlayerData.instance.playerGold);

                // An account with no cloud save starts a new game, and the last player's save
                // does not reach its slot.
                Environment.SetEnvironmentVariable("GAME_USER_ID", "third-player");
                play.Restart();
                Assert.Equal(UIPanelType.MAIN, UIManager.instance.curActivePanel.panelType);
                Assert.Equal(0, (int)PlayerData.instance.playerGold);
                Assert.False(CharacterDataHandler.instance.IsCharUnlocked(CharacterID.DRAGON));
                Assert.True(CharacterDataHandler.instance.IsCharUnlocked(CharacterID.CAVE_BOY));
                play.Do("tap MainUIPanel.playButton");
                Scenes.RunUntilLoaded();
                // After the scene change, third-player's cloud file holds the new game's 0 gold,
                // matched in its escaped form, rather than second-player's 40.
                Assert.Contains("\\\"mGold\\\":0,", File.ReadAllText(Path.Combine(play.SaveDir, "cloud", "third-player", "Cloud_Key")));
                Assert.Empty(Engine.Errors);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_USER_ID", null);
            }
        }
    }
}
