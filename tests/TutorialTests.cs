using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>The tutorials, played with the taps and drags they ask for.</summary>
public class TutorialTests
{
    static TutorialData Text
    {
        get { return TutorialManager.instance.tutorialData; }
    }

    /// <summary>Starts a game from the menu's Play button and returns the screen once play is on.</summary>
    static string Begin(Play play)
    {
        play.Do("tap MainUIPanel.playButton");
        Scenes.RunUntilLoaded();
        return play.Do("wait 3");
    }

    /// <summary>Quits to the menu from the pause panel (the scene change saves) and restarts the app.</summary>
    static void QuitAndRestart(Play play)
    {
        play.Do("key Escape");
        play.Do("tap PausePanel.exitButton");
        play.Do("tap QuitPromptPanel.yesButton");
        Scenes.RunUntilLoaded();
        play.Restart();
    }

    [Fact]
    public void TheFirstGameTeachesThePathOnGuidedBoardsThenTheTimerAndTheNextGameHasNone()
    {
        using (Play play = new Play())
        {
            string screen = Begin(play);
            Assert.Contains(Text.basic_tut_8, screen);
            Assert.Contains(Text.basic_tut_2, play.Do("tap TutorialUIPanel.tutorialPanelButton"));
            // A tile off the guided path is refused as one that does not join: the walk stops short of it.
            play.Do("drag 0,3 1,3 1,4");
            Assert.Equal(1, BoardTests.Here().mRow_Index);
            Assert.Equal(3, BoardTests.Here().mCol_Index);
            // BASIC_1: three guided paths of three marked tiles each, a message after each.
            Assert.Contains(Text.basic_tut_1, play.Do("drag 1,3 2,3 3,3"));
            Assert.Contains(Text.basic_tut_3, play.Do("drag 3,3 3,2 4,2 4,3"));
            Assert.Contains(Text.basic_tut_5, play.Do("drag 4,3 5,3 5,4 5,5 6,5"));
            // BASIC_2 on the second board: the panel stays down while the player follows its guided paths.
            Assert.Equal(TutorialType.BASIC_2, TutorialManager.instance.GetCurrentTutorial());
            Assert.False(TutorialManager.instance.isTutorialBlocking);
            play.Do("wait 1");
            play.Do("drag 0,5 1,5 2,5 2,4 2,3 3,3 3,4 4,4 4,3 5,3 6,3");
            Assert.Contains(Text.basic_tut_6, play.Do("wait 1"));
            Assert.Equal(3, (int)LevelManager.instance.curLevel);
            // BASIC_3, then BASIC_4 explains the timer; its tap ends the tutorial.
            Assert.Contains(Text.basic_tut_7, play.Do("tap TutorialUIPanel.tutorialPanelButton"));
            Assert.True(TutorialManager.instance.tutorialTimer.activeSelf);
            play.Do("tap TutorialUIPanel.tutorialPanelButton");
            Assert.True(TutorialDataHolder.instance.basic_tutorial);
            Assert.False(TutorialManager.instance.runningTutorial);

            // The timer waits for the player's first move, then runs again (B4).
            float time = LevelManager.instance.curTimer;
            play.Do("wait 2");
            Assert.Equal(time, (float)LevelManager.instance.curTimer);
            play.Do("drag 0,3 1,3");
            play.Do("wait 2");
            Assert.True(LevelManager.instance.curTimer < time - 2f);
            Assert.Empty(Engine.Errors);

            QuitAndRestart(play);
            Assert.True(TutorialDataHolder.instance.basic_tutorial);
            Begin(play);
            Assert.Empty(TutorialManager.instance.firstTutorialNodes);
            Assert.Empty(TutorialManager.instance.secondTutorialNodes);
            Assert.False(TutorialManager.instance.runningTutorial);
        }
    }

    [Fact]
    public void TheSecondGameGivesFiveElixirsThenPointsAtTheHint()
    {
        using (Play play = Play.Returning())
        {
            TutorialDataHolder.instance.basic_tutorial = true;
            PlayerData.instance.playCount = 1;
            Begin(play);
            Assert.Equal(TutorialType.ELIXIR, TutorialManager.instance.GetCurrentTutorial());
            play.Do("tap FreeHintTutorial[0]");
            Assert.Equal(5, (int)PlayerData.instance.playerElixir);
            Assert.Equal(5, (int)LevelManager.instance.curHint);
            Assert.True(TutorialDataHolder.instance.free_elixir_tutorial);

            // ELIXIR_2 holds play with the hint button glowing until the panel is tapped.
            Assert.Contains(Text.elixir_tut_1, play.Do("wait 1"));
            Assert.Equal(GameState.PAUSED, LevelManager.instance.gameState);
            Assert.True(TutorialManager.instance.hintGlow.gameObject.activeSelf);
            play.Do("tap TutorialUIPanel.tutorialPanelButton");
            play.Do("wait 2");
            Assert.Equal(GameState.PLAYING, LevelManager.instance.gameState);
            Assert.False(TutorialManager.instance.hintGlow.gameObject.activeSelf);
            Assert.False(TutorialManager.instance.runningTutorial);
            Assert.Empty(Engine.Errors);

            QuitAndRestart(play);
            Assert.True(TutorialDataHolder.instance.free_elixir_tutorial);
        }
    }

    [Fact]
    public void LowTimeWithElixirsShowsTheElixirTutorialOnce()
    {
        using (Play play = Play.Returning())
        {
            TutorialDataHolder.instance.basic_tutorial = true;
            TutorialDataHolder.instance.free_elixir_tutorial = true;
            PlayerData.instance.playCount = 1;
            PlayerData.instance.playerElixir = 3;
            Begin(play);
            // With 2 s left the alert opens the tutorial and holds play.
            Wiring.Set(LevelManager.instance, "_curTimer", (ObscuredFloat)2f);
            Assert.Contains(Text.elixir_tut_2, play.Do("wait 1"));
            Assert.Equal(GameState.PAUSED, LevelManager.instance.gameState);
            // The panel takes no tap for its first 3 s.
            play.Do("tap TutorialUIPanel.tutorialPanelButton");
            Assert.True(TutorialManager.instance.runningTutorial);
            play.Do("wait 2");
            play.Do("tap TutorialUIPanel.tutorialPanelButton");
            Assert.True(TutorialDataHolder.instance.use_elixir_tutorial);
            play.Do("tap InGamePanel.hintButton");
            Assert.Equal(GameState.PLAYING, LevelManager.instance.gameState);
            Assert.False(TutorialManager.instance.runningTutorial);
            Assert.Empty(Engine.Errors);

            QuitAndRestart(play);
            Assert.True(TutorialDataHolder.instance.use_elixir_tutorial);
        }
    }

    [Fact]
    public void TheFirstKeyBoardAndTheFirstGhostBoardEachTeachTheirLock()
    {
        // A seed whose first key and ghost boards are not next to each other: on neighbouring
        // boards the ghost board's AppendTutorial replaces the key step still running.
        Random.InitState(7);
        using (Play play = BoardTests.StartGame())
        {
            BoardTests.PlayUntil(play, () => BoardTests.Here().myNodeController.mBoardType == BoardObstacleType.KEY);
            NodeController board = BoardTests.Here().myNodeController;
            Assert.Contains(Text.key_tut_1, play.Do("show"));
            Assert.True(board.keyNodeArrow.activeSelf);
            BoardTests.Walk(play, n => n == BoardTests.Holding<KeyScript>());
            Assert.True(TutorialDataHolder.instance.key_tutorial);
            Assert.False(board.keyNodeArrow.activeSelf);
            Assert.False(TutorialManager.instance.runningTutorial);

            BoardTests.PlayUntil(play, () => BoardTests.Here().myNodeController.mBoardType == BoardObstacleType.GHOST);
            Assert.Contains(Text.ghost_tut_1, play.Do("show"));
            Assert.True(TutorialManager.instance.isTutorialBlocking);
            BoardTests.StrikeGhosts(play);
            Assert.True(TutorialDataHolder.instance.ghost_tutorial);
            Assert.False(TutorialManager.instance.runningTutorial);
            Assert.Empty(Engine.Errors);

            QuitAndRestart(play);
            Assert.True(TutorialDataHolder.instance.key_tutorial);
            Assert.True(TutorialDataHolder.instance.ghost_tutorial);
        }
    }

    [Fact]
    public void TheThirdGameOverGivesTwoHundredGoldAndGuidesToTheFirstGacha()
    {
        using (Play play = BoardTests.StartGame(playCount: 2))
        {
            Wiring.Set(LevelManager.instance, "_curTimer", (ObscuredFloat)2f);
            play.Do("wait 4");
            play.Do("tap ReviveUIPanel.cancelButton");
            Assert.Contains(Text.gold_tut_1, play.Do("wait 2"));
            Assert.Contains(Text.gold_tut_2, play.Do("tap FreeGoldTutorial.freeGoldButton"));
            play.Do("tap FreeGoldTutorial.freeGoldButton");
            Assert.Equal(200, (int)PlayerData.instance.playerGold);
            Assert.True(TutorialDataHolder.instance.free_money_tutorial);

            // The coins fly to the character button, which leads to the gacha.
            play.Do("wait 4");
            play.Do("tap FreeGoldTutorial.charButton");
            Assert.Contains(Text.gold_tut_3, play.Do("wait 1"));
            Assert.Equal(UIPanelType.CHARACTER, UIManager.instance.curActivePanel.panelType);
            play.Do("tap FreeGoldTutorial.purchaseButton");
            Assert.Equal(UIPanelType.GACHA, UIManager.instance.curActivePanel.panelType);
            Assert.Equal(0, (int)PlayerData.instance.playerGold);
            play.Do("wait 3");
            for (int i = 0; i < 3; i++)
            {
                play.Do("tap GachaUIPanel.goldenGachaButton");
            }
            play.Do("wait 3");

            // The last message comes once the gacha has closed; its tap ends the tutorial.
            Assert.Contains(Text.gold_tut_4, play.Do("tap GachaUIPanel.backButton"));
            play.Do("tap FreeGoldTutorial.panelButton");
            Assert.False(TutorialManager.instance.runningTutorial);
            Assert.Empty(Play.All<FreeGoldTutorial>().FindAll(t => t.gameObject.activeInHierarchy));
            Assert.True(CharacterDataHandler.instance.IsCharUnlocked(CharacterID.DRAGON));
            Assert.Empty(Engine.Errors);

            play.Restart();
            Assert.True(TutorialDataHolder.instance.free_money_tutorial);
        }
    }

    [Fact]
    public void TheFirstFragmentFromAChestOpensTheFragmentTutorial()
    {
        using (Play play = BoardTests.StartGame())
        {
            LevelManager.instance.chestCollected = 1;
            // A seed whose chest holds a fragment.
            Random.InitState(1);
            Wiring.Set(LevelManager.instance, "_curTimer", (ObscuredFloat)2f);
            play.Do("wait 4");
            play.Do("tap TreasureChestScript[0]");
            Assert.Contains(Text.fragment_tut_1, play.Do("wait 3"));
            Assert.Contains(Text.fragment_tut_2, play.Do("tap FragmentUITutorial.panelButton"));
            Assert.Contains(Text.fragment_tut_3, play.Do("tap FragmentUITutorial.panelButton"));
            Assert.False(TutorialDataHolder.instance.fragment_tutorial);
            play.Do("tap FragmentUITutorial.panelButton");
            play.Do("wait 1");
            Assert.True(TutorialDataHolder.instance.fragment_tutorial);
            GameOverUIPanel over = (GameOverUIPanel)UIManager.instance.GetUIPanel(UIPanelType.GAME_OVER);
            Assert.True(over.playButton.gameObject.activeInHierarchy);
            Assert.Empty(Engine.Errors);

            play.Restart();
            Assert.True(TutorialDataHolder.instance.fragment_tutorial);
        }
    }
}
