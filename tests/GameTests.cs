/*
 * Plays the Game scene end to end through a Play object that takes text commands ("wait", "tap",
 * "key", "focus", "show") and returns the screen as text. After the commands, the tests check the
 * LevelManager, UIManager and PlayerData singletons and lines in play.Log. StartGame, ClearBoard,
 * Walk, PlayUntil, Here, Holding and StrikeGhosts come from BoardTests through the static import.
 * Playing seeds Unity's random generator and marks the tutorials done before the game starts.
 * TimeOut lets a run end. The GAME_ADS and GAME_ONLINE environment variables are switched around
 * single steps to take ads or the connection away.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static BoardTests;

/// <summary>
/// The Game scene's jobs around the board: the hint, pause, revive, the game-over panel and what
/// it offers, the ads on the way in, special boards and the characters' powers.
/// </summary>
public class GameTests
{
    /// <summary>Lets the timer run out and what follows settle: the revive offer, or the game-over panel's count-up.</summary>
    static string TimeOut(Play play)
    {
        // Waits in 1 s steps, up to 100 times, until the state is ENDED. It then waits 4 s more
        // and returns that screen, so callers can read the panel that follows. If the run never
        // ends within the 100 steps, it returns anyway.
        for (int i = 0; i < 100 && LevelManager.instance.gameState != GameState.ENDED; i++)
        {
            play.Do("wait 1");
        }
        return play.Do("wait 4");
    }

    /// <summary>A game past every tutorial (the key and ghost ones hold the hint and the back key).</summary>
    static Play Playing(int playCount = 0, int elixir = 0, Action setup = null)
    {
        // Seeded with 1 before the game starts so that random draws during the start repeat from
        // run to run.
        UnityEngine.Random.InitState(1);
        return StartGame(playCount: playCount, elixir: elixir, setup: () =>
        {
            // Set in the setup callback, so both tutorials count as done before the game starts.
            TutorialDataHolder.instance.key_tutorial = true;
            TutorialDataHolder.instance.ghost_tutorial = true;
            if (setup != null)
            {
                setup();
            }
        });
    }

    /// <summary>A tap read back at once, before any time passes.</summary>
    static void Tap(string target)
    {
        // Calls Commands.Tap directly rather than play.Do, so no time passes between a timer read
        // and the check after it.
        Commands.Tap(Commands.Target(target));
    }

    static UIPanelType Panel()
    {
        return UIManager.instance.curActivePanel.panelType;
    }

    [Fact]
    public void TheHintShowsTheRouteOrOpensALockedExitForAnElixirAndTime()
    {
        using (Play play = Playing(elixir: 2))
        {
            // After 20 s the timer is below its maximum, so the 10 s the hint adds can be seen
            // exactly. Tap keeps the clock still, so the comparison holds to three decimals.
            play.Do("wait 20");
            float time = LevelManager.instance.curTimer;
            Tap("InGamePanel.hintButton");
            Assert.Equal(time + 10f, LevelManager.instance.curTimer, 3);
            Assert.Equal(1, (int)LevelManager.instance.curHint);
            play.Do("wait 1");
            // The 49 tiles form a 7 by 7 grid, with t / 7 as the row and t % 7 as the column. At
            // least one tile must show its hint path.
            Assert.Contains(Enumerable.Range(0, 49), t => NodeManager.instance.GetNodeUnderPointer(t / 7, t % 7).hintPath.gameObject.activeSelf);

            // On a board whose exit is locked, the second elixir unlocks the exit instead of
            // showing a route, leaving no hints.
            PlayUntil(play, () => Here().myNodeController.IsEndNodeLocked());
            NodeController board = Here().myNodeController;
            play.Do("tap InGamePanel.hintButton");
            play.Do("wait 1");
            Assert.False(board.IsEndNodeLocked());
            Assert.Equal(0, (int)LevelManager.instance.curHint);
            // With no elixir left the hint takes no tap.
            play.Do("tap InGamePanel.hintButton");
            Assert.Equal(0, (int)LevelManager.instance.curHint);

            // The elixirs spent are taken from the player's stock, for good.
            TimeOut(play);
            Assert.Equal(0, (int)PlayerData.instance.playerElixir);
            play.Do("tap GameOverUIPanel.homeButton");
            Scenes.RunUntilLoaded();
            play.Restart();
            Assert.Equal(0, (int)PlayerData.instance.playerElixir);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void PauseHoldsTheTimerAndQuittingMidRunKeepsNeitherTheRunsGoldNorThePlay()
    {
        using (Play play = Playing())
        {
            // 5 gold is credited to the run; quitting must not add it to this stored total.
            int gold = PlayerData.instance.playerGold;
            LevelManager.instance.goldCoinsEarned = 5;
            play.Do("tap InGamePanel.pauseButton");
            Assert.Equal(GameState.PAUSED, LevelManager.instance.gameState);
            Assert.Equal(UIPanelType.PAUSE, Panel());
            float time = LevelManager.instance.curTimer;
            // The timer must read the same after 5 s paused. Resuming needs another second before
            // the state is back to PLAYING.
            play.Do("wait 5");
            Assert.Equal(time, (float)LevelManager.instance.curTimer);
            play.Do("tap PausePanel.resumeButton");
            play.Do("wait 1");
            Assert.Equal(GameState.PLAYING, LevelManager.instance.gameState);

            // Losing focus pauses the game.
            play.Do("focus off");
            play.Do("focus on");
            Assert.Equal(GameState.PAUSED, LevelManager.instance.gameState);
            play.Do("tap PausePanel.exitButton");
            Assert.Equal(UIPanelType.QUIT_PROMPT, Panel());
            play.Do("tap QuitPromptPanel.yesButton");
            Scenes.RunUntilLoaded();
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Equal(gold, (int)PlayerData.instance.playerGold);
            // A quit run does not count as a play.
            Assert.Equal(0, PlayerData.instance.playCount);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void RewardedAdsReviveUntilTheRetriesRunOut()
    {
        // playCount 1 brings the revive offer on time-out. The tests that start with playCount 0
        // reach GAME_OVER directly.
        using (Play play = Playing(playCount: 1))
        {
            TimeOut(play);
            Assert.Equal(UIPanelType.REVIVE, Panel());
            // Without the elixir a revive costs, the store opens; the back key returns to the offer.
            play.Do("tap ReviveUIPanel.elixirRevButton");
            Assert.Equal(UIPanelType.STORE, Panel());
            play.Do("key Escape");
            Assert.Equal(UIPanelType.REVIVE, Panel());

            // Three ad revives in a row. Each one restarts play with more than 15 s on the timer,
            // and the price shown rises 1, 2, 3. After the third time-out the game-over panel
            // opens.
            for (int revive = 1; revive <= 3; revive++)
            {
                // Each time-out raises the elixir price by one.
                Assert.Contains("revText: " + revive + " |", play.Do("show"));
                play.Do("tap ReviveUIPanel.adRevButton");
                play.Do("wait 2");
                Assert.Equal(GameState.PLAYING, LevelManager.instance.gameState);
                Assert.True(LevelManager.instance.curTimer > 15f);
                TimeOut(play);
            }
            Assert.Equal(3, play.Log.Split("[Ads] Revive ad watched").Length - 1);
            Assert.Equal(UIPanelType.GAME_OVER, Panel());
            // playCount goes from 1 to 2 because this run ended.
            Assert.Equal(2, PlayerData.instance.playCount);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void WithNoAdOrOfflineTheAdButtonsOnlyPromptAndCancellingTheReviveEndsTheGame()
    {
        using (Play play = Playing(playCount: 1))
        {
            TimeOut(play);
            // Ads are switched off only around this one tap and back on right after, so only that
            // tap sees no ad.
            Environment.SetEnvironmentVariable("GAME_ADS", "0");
            string screen = play.Do("tap ReviveUIPanel.adRevButton");
            Environment.SetEnvironmentVariable("GAME_ADS", null);
            Assert.Contains("NO ADS ARE CURRENTLY AVAILABLE", screen);
            play.Do("wait 1");
            // The back key closes the no-ad prompt.
            play.Do("key Escape");
            Assert.False(UIManager.instance.havePrompt);

            // From here to the end of the test the game is offline.
            Environment.SetEnvironmentVariable("GAME_ONLINE", "0");
            Assert.Contains("STABLE INTERNET CONNECTION", play.Do("tap ReviveUIPanel.adRevButton"));
            // Closing the offline prompt leaves the run ended, still on the revive offer.
            play.Do("tap PromptUIPanel.backButton");
            Assert.Equal(GameState.ENDED, LevelManager.instance.gameState);
            play.Do("tap ReviveUIPanel.cancelButton");
            play.Do("wait 2");
            Assert.Equal(UIPanelType.GAME_OVER, Panel());
            Assert.Equal(2, PlayerData.instance.playCount);

            // Offline, the game-over ad button also only prompts and pays nothing, and no ad is
            // logged at all during the test.
            int gold = PlayerData.instance.playerGold;
            Assert.Contains("STABLE INTERNET CONNECTION", play.Do("tap GameOverUIPanel.adButton"));
            Assert.Equal(gold, (int)PlayerData.instance.playerGold);
            Assert.DoesNotContain("ad watched", play.Log);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void GameOverShowsTheRunKeepsAndSubmitsTheRecordsAndGoesHome()
    {
        using (Play play = Playing())
        {
            int gold = PlayerData.instance.playerGold;
            // Two cleared boards put the run at level 2, which is the level the panel and the
            // records show.
            ClearBoard(play);
            ClearBoard(play);
            int score = LevelManager.instance.curScore;
            LevelManager.instance.goldCoinsEarned = 7;
            string screen = TimeOut(play);
            Assert.Equal(UIPanelType.GAME_OVER, Panel());
            Assert.Contains("curScoreText: " + score + " | curLevelText: 2 |", screen);
            Assert.Contains("goldEarnText: 7 |", screen);
            Assert.Equal(score, (int)PlayerData.instance.bestScore);
            Assert.Equal(2, (int)PlayerData.instance.bestLevel);
            Assert.Equal(gold + 7, (int)PlayerData.instance.playerGold);
            // The local leaderboard file in the save folder holds both submitted records.
            string board = File.ReadAllText(Path.Combine(play.SaveDir, "social_local-player.json"));
            Assert.Contains("\"score:BEST_SCORE_LEADERBOARD_ID\":" + score, board);
            Assert.Contains("\"score:BEST_LEVEL_LEADERBOARD_ID\":2", board);
            // The cloud save holds the new records.
            string cloud = File.ReadAllText(Path.Combine(play.SaveDir, "cloud", "local-player", "Cloud_Key"));
            // The cloud file holds the save as a JSON string inside JSON, hence the escaped quotes
            // around the field name.
            Assert.Contains("\\\"mBestScore\\\":" + score + ",", cloud);

            play.Do("tap GameOverUIPanel.homeButton");
            Scenes.RunUntilLoaded();
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            // After going home and restarting, the records and the one play are still there.
            play.Restart();
            Assert.Equal(score, (int)PlayerData.instance.bestScore);
            Assert.Equal(2, (int)PlayerData.instance.bestLevel);
            Assert.Equal(1, PlayerData.instance.playCount);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void GameOverOpensTheRosterAndRetriesANewGame()
    {
        using (Play play = Playing())
        {
            ClearBoard(play);
            TimeOut(play);
            play.Do("tap GameOverUIPanel.charButton");
            Assert.Equal(UIPanelType.CHARACTER, Panel());
            // The back key leaves the roster; after a second the game-over panel is active again.
            play.Do("key Escape");
            play.Do("wait 1");
            Assert.Equal(UIPanelType.GAME_OVER, Panel());

            // Retrying reloads the Game scene. The 3 s wait lets the new run reach PLAYING at
            // level 1.
            play.Do("tap GameOverUIPanel.playButton");
            Scenes.RunUntilLoaded();
            play.Do("wait 3");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Equal(GameState.PLAYING, LevelManager.instance.gameState);
            Assert.Equal(1, (int)LevelManager.instance.curLevel);
            Assert.Equal(1, (int)PlayerData.instance.bestLevel);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AChestFromTheRunIsOpenedAtGameOverAndPaysWhatItHolds()
    {
        using (Play play = Playing())
        {
            // A big treasure collected on a bonus board (see the bonus board test).
            LevelManager.instance.chestCollected = 1;
            int gold = PlayerData.instance.playerGold;
            TimeOut(play);
            TreasureChestScript chest = Play.All<TreasureChestScript>().Single();
            // The chest's private content list is read by reflection so the payout can be
            // predicted from it.
            List<ChestContent> content = (List<ChestContent>)Wiring.Get(chest, "treasureContentList");
            Assert.Contains("[Analytics] treasure_collected chests=1", play.Log);
            play.Do("tap TreasureChestScript[0]");
            play.Do("wait 3");
            // Each coin pays 2 gold, each elixir 1 elixir (the stock starts at 0) and each
            // fragment one fragment of some kind. That is why the fragment counts are summed over
            // every FRAGMENT_ID.
            Assert.Equal(gold + 2 * content.Count(c => c == ChestContent.COIN), (int)PlayerData.instance.playerGold);
            Assert.Equal(content.Count(c => c == ChestContent.ELIXIR), (int)PlayerData.instance.playerElixir);
            Assert.Equal(content.Count(c => c == ChestContent.FRAGMENT),
                         Enum.GetValues(typeof(FRAGMENT_ID)).Cast<FRAGMENT_ID>().Sum(f => PlayerData.instance.GetFragmentCount(f)));
            // The emptied chests make way for the rest of the panel.
            Assert.False(((GameOverUIPanel)UIManager.instance.GetUIPanel(UIPanelType.GAME_OVER)).endGameTreassureBoxObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AnAdAtGameOverAddsAFifthOfTheRunsGold()
    {
        using (Play play = Playing())
        {
            // A fifth of 12 is 2.4, rounded up to 3: the player gets 12 + 3 = 15, and the panel's
            // earned text shows 15.
            LevelManager.instance.goldCoinsEarned = 12;
            int gold = PlayerData.instance.playerGold;
            TimeOut(play);
            play.Do("tap GameOverUIPanel.adButton");
            string screen = play.Do("wait 1");
            Assert.Contains("[Ads] Game_Over ad watched", play.Log);
            Assert.Equal(gold + 15, (int)PlayerData.instance.playerGold);
            Assert.Contains("goldEarnText: 15 |", screen);
            // The ad button hides after one use.
            Assert.False(Commands.Target("GameOverUIPanel.adButton").activeSelf);
            Assert.Equal(1, AchievementController.instance.GetProgressForAchievement(AchievementType.WATCH_ADS));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheScoreIsSharedAndOfflineTheNoInternetPromptOpens()
    {
        using (Play play = Playing())
        {
            ClearBoard(play);
            int score = LevelManager.instance.curScore;
            TimeOut(play);
            play.Do("tap GameOverUIPanel.shareScoreButton");
            // The share line holds the run's score and level.
            Assert.Contains("[Share] I scored " + score + " and reached level 1!", play.Log);

            Environment.SetEnvironmentVariable("GAME_ONLINE", "0");
            string screen = play.Do("tap GameOverUIPanel.shareScoreButton");
            Assert.True(UIManager.instance.havePrompt);
            Assert.Contains("STABLE INTERNET CONNECTION", screen);
            // Splitting the log on "[Share]" leaves one piece after the first, so the offline tap
            // shared nothing.
            Assert.Single(play.Log.Split("[Share]").Skip(1));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheBackKeyPausesResumesAndOnGameOverGoesHomeOnceItMay()
    {
        using (Play play = Playing())
        {
            // The back key pauses. After exit opens the quit prompt, it closes the prompt and
            // leaves the pause panel. A third press resumes, with a second needed to reach
            // PLAYING.
            play.Do("key Escape");
            Assert.Equal(GameState.PAUSED, LevelManager.instance.gameState);
            play.Do("tap PausePanel.exitButton");
            play.Do("key Escape");
            Assert.Equal(UIPanelType.PAUSE, Panel());
            Assert.False(UIManager.instance.GetUIPanel(UIPanelType.QUIT_PROMPT).gameObject.activeSelf);
            play.Do("key Escape");
            play.Do("wait 1");
            Assert.Equal(GameState.PLAYING, LevelManager.instance.gameState);

            // Waits up to 100 s, in 0.1 s steps, for the game-over panel.
            for (int i = 0; i < 1000 && UIManager.instance.curActivePanel.panelType != UIPanelType.GAME_OVER; i++)
            {
                play.Do("wait 0.1");
            }
            // Just after game over canQuit is false, so the back key is ignored and the scene
            // stays Game. After 2 s it takes the player home.
            Assert.False(LevelManager.instance.canQuit);
            play.Do("key Escape");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            play.Do("wait 2");
            play.Do("key Escape");
            Scenes.RunUntilLoaded();
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheAdBirdAtGameOverPaysGoldForAnAd()
    {
        // playCount 5 brings the revive offer, which is cancelled. The free-money tutorial is
        // marked done so the bird can be used.
        using (Play play = Playing(playCount: 5, setup: () => TutorialDataHolder.instance.free_money_tutorial = true))
        {
            // A bird time one minute in the past makes the bird available now.
            PlayerData.instance.nextBirdTime = DateTime.Now.AddMinutes(-1);
            TimeOut(play);
            play.Do("tap ReviveUIPanel.cancelButton");
            play.Do("wait 3");
            int gold = PlayerData.instance.playerGold;
            play.Do("tap GameOverUIPanel.adBird");
            Assert.Equal(UIPanelType.WATCH_AD, Panel());
            play.Do("tap WatchAdPanel.watchAdButton");
            play.Do("wait 2");
            Assert.Contains("[Ads] Bird ad watched", play.Log);
            // The reward varies within 10 to 19 gold. Watching moves the next bird time into the
            // future.
            Assert.InRange(PlayerData.instance.playerGold - gold, 10, 19);
            Assert.Equal(UIPanelType.GAME_OVER, Panel());
            Assert.True(PlayerData.instance.nextBirdTime > DateTime.Now);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void EveryThirdEntryIntoTheGameShowsAnAdFirstTheCrossPromotion()
    {
        using (Play play = Playing())
        {
            // Playing is the first entry. Each pass quits and enters again, making entries 2 to 6.
            // The count checked at the top is 0 before entry 3 and 1 from then on: the third entry
            // showed the cross promotion. The sixth entry shows the only interstitial.
            for (int entry = 2; entry <= 6; entry++)
            {
                Assert.Equal(entry > 3 ? 1 : 0, play.Log.Split("[Ads] CrossPromotion").Length - 1);
                play.Do("key Escape");
                play.Do("tap PausePanel.exitButton");
                play.Do("tap QuitPromptPanel.yesButton");
                Scenes.RunUntilLoaded();
                play.Do("tap MainUIPanel.playButton");
                Scenes.RunUntilLoaded();
                play.Do("wait 3");
            }
            Assert.Equal(1, play.Log.Split("[Ads] CrossPromotion").Length - 1);
            Assert.Equal(1, play.Log.Split("[Ads] Interstitials ad watched").Length - 1);
            Assert.Empty(Engine.Errors);
        }
    }

    /// <summary>How many tiles of the board in play hold a pickup of this kind.</summary>
    static int Count<T>()
    {
        // Reads each tile's private pickup field and counts those of type T over the 49 tiles.
        return Enumerable.Range(0, 49).Count(t => Wiring.Get(NodeManager.instance.GetNodeUnderPointer(t / 7, t % 7), "collectableObj") is T);
    }

    [Fact]
    public void BonusSlotsBringATimerBoardAndABigBonusBoardWithATreasure()
    {
        using (Play play = Playing())
        {
            // The next bonus slot comes two boards on instead of at level 10, and it is the timer's.
            Wiring.Set(NodeManager.instance, "_bonusLevelCounter", 1);
            Wiring.Set(NodeManager.instance, "_extraTimerLevelCounter", 1);
            ClearBoard(play);
            ClearBoard(play);
            Assert.Equal(1, Count<ExtraTimerScript>());
            play.Do("wait 15");
            float time = LevelManager.instance.curTimer;
            Walk(play, n => n == Holding<ExtraTimerScript>());
            // The timer pickup adds between 10 and 15 s to the time read just before the walk.
            Assert.InRange((float)LevelManager.instance.curTimer, time + 10f, time + 15f);

            Wiring.Set(NodeManager.instance, "_bonusLevelCounter", 1);
            Wiring.Set(NodeManager.instance, "_bigBonusLevelCounter", 1);
            ClearBoard(play);
            ClearBoard(play);
            // The big bonus board holds more than five coins plus the big treasure, and walking
            // onto the treasure counts one chest.
            Assert.True(Count<CoinScript>() > 5);
            Walk(play, n => n == Holding<BigTressureScript>());
            Assert.Equal(1, (int)LevelManager.instance.chestCollected);
            ClearBoard(play);
            Assert.Empty(Engine.Errors);
        }
    }

    static void Become(CharacterID id)
    {
        // Changes the playing character mid-run, so each power below is tested on the same run.
        CharacterManager.instance.ChangeMainChar(CharacterManager.instance.GetCharDataFromID(id));
    }

    [Fact]
    public void AFragmentCharacterSkipsLevelsAtTheStartAndPlaysOn()
    {
        using (Play play = Playing(setup: () =>
        {
            CharacterDataHandler.instance.UnlockCharacter(CharacterID.PINOCHIO);
            CharacterDataHandler.instance.SetPowerLevel(CharacterID.PINOCHIO, 1);
            Become(CharacterID.PINOCHIO);
        }))
        {
            play.Do("wait 3");
            // Power level 1 skips two levels, each worth 1000 points.
            Assert.Equal(3, (int)LevelManager.instance.curLevel);
            Assert.Equal(2000, (int)LevelManager.instance.curScore);
            Assert.Equal(GameState.PLAYING, LevelManager.instance.gameState);
            Assert.True(Here().IsStartNode());
            ClearBoard(play);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void APowerOfEachTriggerChangesThePlay()
    {
        using (Play play = Playing(elixir: 1))
        {
            // PRE_GAME: the first character's power adds 2 s to the longest time.
            Assert.Equal(62f, (float)LevelManager.instance.maxTimer);

            // BOARD_CLEAR: the penguin's clear with more than 80 % of the time left earns a coin.
            Become(CharacterID.PENGUIN);
            // Finds the exit on the bottom row (row 6) and walks next to it. The board is then
            // cleared at once, while more than 80 % of the time remains.
            NodeScript exit = Enumerable.Range(0, 7).Select(c => NodeManager.instance.GetNodeUnderPointer(6, c)).First(n => n.IsEndNode());
            Walk(play, n => n.IsConnected(exit));
            int gold = LevelManager.instance.goldCoinsEarned;
            Walk(play, n => n.IsEndNode());
            Assert.Equal(gold + 1, (int)LevelManager.instance.goldCoinsEarned);

            // ELIXIR_USE: the astronaut's elixir adds 1 s to the 10 s it gives.
            Become(CharacterID.SPACE_SUIT);
            // The timer is read after the wait and the hint is tapped with no time passing, so the
            // gain is exactly 10 + 1 = 11 s.
            play.Do("wait 15");
            float time = LevelManager.instance.curTimer;
            Tap("InGamePanel.hintButton");
            Assert.Equal(time + 11f, LevelManager.instance.curTimer, 3);

            // COIN_PICKUP: the cave baby scores 2 points a coin.
            Become(CharacterID.CAVE_BABY);
            PlayUntil(play, () => Holding<CoinScript>() != null);
            int score = LevelManager.instance.curScore;
            gold = LevelManager.instance.goldCoinsEarned;
            Walk(play, n => n == Holding<CoinScript>());
            Assert.True(LevelManager.instance.goldCoinsEarned > gold);
            // The score rises by 2 for each coin of gold gained on that step.
            Assert.Equal(score + 2 * (LevelManager.instance.goldCoinsEarned - gold), (int)LevelManager.instance.curScore);

            // GHOST_KILL: the dinosaur scores 10 points a ghost.
            Become(CharacterID.DINOSAUR);
            PlayUntil(play, () => Here().myNodeController.mBoardType == BoardObstacleType.GHOST);
            score = LevelManager.instance.curScore;
            int kills = LevelManager.instance.ghostKilled;
            StrikeGhosts(play);
            Assert.True(LevelManager.instance.ghostKilled > kills);
            // The score rises by 10 for each ghost killed by the strikes.
            Assert.Equal(score + 10 * (LevelManager.instance.ghostKilled - kills), (int)LevelManager.instance.curScore);

            // END_GAME: the dragon adds 10 % of the run's gold at the end, rounded up.
            Become(CharacterID.DRAGON);
            LevelManager.instance.goldCoinsEarned = 10;
            TimeOut(play);
            // 10 % of 10 gold is 1, so the run ends with 11.
            Assert.Equal(11, (int)LevelManager.instance.goldCoinsEarned);
            Assert.Empty(Engine.Errors);
        }
    }
}
