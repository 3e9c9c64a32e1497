using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The main menu's jobs, played from the start as the host plays them.</summary>
public class MenuTests
{
    [Fact]
    public void BootLoadsTheSaveBuildsRosterAndAchievementsAndShowsTheMenu()
    {
        using (Play play = new Play())
        {
            Assert.Equal(UIPanelType.MAIN, UIManager.instance.curActivePanel.panelType);
            Assert.Equal(28, Play.All<CharAvatarScript>().Count);
            Assert.Equal(16, Play.All<AchievementPanelScript>().Count);
            // The first run unlocks the first character and makes it the main one.
            Assert.True(CharacterDataHandler.instance.IsCharUnlocked(CharacterID.CAVE_BOY));
            Assert.Equal(CharacterID.CAVE_BOY, CharacterManager.instance.GetMainCharID());
            Assert.Contains("PLAY", play.Do("show"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AChangeIsSavedOnTheSceneChangeAndLoadedOnTheNextStart()
    {
        using (Play play = new Play())
        {
            play.Do("key Alpha1");
            Assert.Equal(300, (int)PlayerData.instance.playerGold);
            play.Do("tap MainUIPanel.playButton");
            Scenes.RunUntilLoaded();
            Assert.Equal("Game", SceneManager.GetActiveScene().name);

            play.Restart();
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

            play.Do("key Escape");
            Assert.Contains("Are you sure?", Services.NativeDialog.Pending);
            play.Do("answer cancel");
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
                Assert.NotEqual(UIPanelType.MAIN, UIManager.instance.curActivePanel.panelType);
                play.Do("key Escape");
                Assert.Equal(UIPanelType.MAIN, UIManager.instance.curActivePanel.panelType);
            }
            Assert.Empty(Engine.Errors);
        }
    }
}
