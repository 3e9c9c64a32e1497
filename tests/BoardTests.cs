using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The board's jobs, played from the menu's Play button with the host's drag.</summary>
public class BoardTests
{
    /// <summary>
    /// Starts a game; tutorials seen before are set as done, so boards come at random. The setup
    /// runs on the menu, before Play is tapped.
    /// </summary>
    internal static Play StartGame(bool tutorialsDone = true, int playCount = 0, int elixir = 0, Action setup = null)
    {
        Play play = Play.Returning();
        TutorialDataHolder.instance.basic_tutorial = tutorialsDone;
        TutorialDataHolder.instance.free_elixir_tutorial = true;
        TutorialDataHolder.instance.use_elixir_tutorial = true;
        PlayerData.instance.playCount = playCount;
        PlayerData.instance.playerElixir = elixir;
        if (setup != null)
        {
            setup();
        }
        play.Do("tap MainUIPanel.playButton");
        Scenes.RunUntilLoaded();
        play.Do("wait 3");
        return play;
    }

    internal static NodeScript Here()
    {
        return (NodeScript)Wiring.Get(PlayerController.instance, "_curNode");
    }

    /// <summary>The drag from the player's tile along the shortest way over tiles to a goal.</summary>
    static string DragTo(Func<NodeScript, bool> goal)
    {
        Dictionary<NodeScript, NodeScript> from = new Dictionary<NodeScript, NodeScript> { { Here(), null } };
        Queue<NodeScript> open = new Queue<NodeScript>(from.Keys);
        while (open.Count > 0)
        {
            NodeScript node = open.Dequeue();
            if (goal(node) && node != Here())
            {
                string drag = "";
                for (NodeScript n = node; n != null; n = from[n])
                {
                    drag = " " + n.mRow_Index + "," + n.mCol_Index + drag;
                }
                return "drag" + drag;
            }
            foreach (NodeScript next in new[] { node.upNode, node.downNode, node.leftNode, node.rightNode })
            {
                if (next != null && !from.ContainsKey(next) && next.mType != NodeTypes.DISABLED && (!next.IsEndNode() || goal(next)))
                {
                    from[next] = node;
                    open.Enqueue(next);
                }
            }
        }
        throw new InvalidOperationException("no way to the goal:\n" + BoardText.Render());
    }

    /// <summary>Lowers a tutorial that holds play (the ghosts wait for it too).</summary>
    static void LowerTutorial(Play play)
    {
        if (TutorialManager.instance.isTutorialBlocking)
        {
            play.Do("tap TutorialUIPanel.tutorialPanelButton");
        }
    }

    /// <summary>Drags to the nearest goal tile and lets the walk end.</summary>
    internal static void Walk(Play play, Func<NodeScript, bool> goal)
    {
        LowerTutorial(play);
        play.Do(DragTo(goal));
        play.Do("wait 1");
    }

    /// <summary>Walks up to the ghosts until every one of the board's ghosts is struck.</summary>
    internal static void StrikeGhosts(Play play)
    {
        LowerTutorial(play);
        for (int tries = 0; tries < 20 && Here().myNodeController.IsEndNodeLocked(); tries++)
        {
            EnemyScript ghost = Play.All<EnemyScript>().FirstOrDefault(g => g.gameObject.activeInHierarchy && g.canBeAttacked);
            if (ghost == null)
            {
                play.Do("wait 0.5");
                continue;
            }
            Walk(play, n => !n.IsEndNode() && (n == ghost.curNode || n.IsConnected(ghost.curNode)));
        }
    }

    /// <summary>Walks to the exit, first fetching the key or striking the ghosts that lock it.</summary>
    internal static void ClearBoard(Play play)
    {
        int level = LevelManager.instance.curLevel;
        NodeController board = Here().myNodeController;
        if (board.IsEndNodeLocked() && board.mBoardType == BoardObstacleType.KEY)
        {
            Walk(play, n => n == Holding<KeyScript>());
        }
        else if (board.IsEndNodeLocked())
        {
            StrikeGhosts(play);
        }
        Walk(play, n => n.IsEndNode());
        play.Do("wait 1");
        Assert.Equal(level + 1, (int)LevelManager.instance.curLevel);
    }

    /// <summary>A tile of the board in play holding a pickup of this kind, or null.</summary>
    internal static NodeScript Holding<T>()
    {
        for (int tile = 0; tile < 49; tile++)
        {
            NodeScript node = NodeManager.instance.GetNodeUnderPointer(tile / 7, tile % 7);
            if (Wiring.Get(node, "collectableObj") is T)
            {
                return node;
            }
        }
        return null;
    }

    /// <summary>Clears boards until the board in play is one the test needs.</summary>
    internal static void PlayUntil(Play play, Func<bool> wanted)
    {
        for (int level = 1; level < 12 && !wanted(); level++)
        {
            ClearBoard(play);
        }
        Assert.True(wanted(), BoardText.Render());
    }

    [Fact]
    public void ATracedPathToTheExitClearsTheLevelAndScoresLevelTimesSecondsLeft()
    {
        using (Play play = StartGame(tutorialsDone: false))
        {
            // The first game opens on the basic tutorial's first board; its timer waits meanwhile.
            play.Do("tap TutorialUIPanel.tutorialPanelButton");
            int seconds = (int)LevelManager.instance.curTimer;
            play.Do("drag 0,3 1,3 2,3 3,3 3,2 4,2 4,3 5,3 5,4 5,5 6,5");
            play.Do("wait 2");

            Assert.Equal(2, (int)LevelManager.instance.curLevel);
            Assert.Equal(1 * seconds, (int)LevelManager.instance.curScore);
            Assert.Equal(10, LevelManager.instance.tilesPassed);
            // The player stands on the next board's start, in the exit's column, and plays on.
            Assert.True(Here().IsStartNode());
            Assert.Equal(5, Here().mCol_Index);
            Assert.True(PlayerController.instance.playerInControl);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ATileThatDoesNotJoinThePathIsRefused()
    {
        using (Play play = StartGame())
        {
            NodeScript start = Here();
            NodeScript next = start.upNode;
            string skip = "drag " + start.mRow_Index + "," + start.mCol_Index + " " + (next.mRow_Index + 2) + "," + next.mCol_Index;
            play.Do(skip);
            Assert.Same(start, Here());

            // A joined tile is walked; the one after it, two rows on, is not.
            play.Do("drag " + start.mRow_Index + "," + start.mCol_Index + " " + next.mRow_Index + "," + next.mCol_Index
                    + " " + (next.mRow_Index + 2) + "," + next.mCol_Index);
            Assert.Same(next, Here());
            Assert.Equal(1, LevelManager.instance.tilesPassed);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void CoinsOnTheWayAreCountedAsGold()
    {
        using (Play play = StartGame())
        {
            // The debug keys give no chest, gold or low timer outside the editor.
            play.Do("key Alpha1");
            play.Do("key Alpha2");
            play.Do("key LeftShift");
            Assert.Equal(0, (int)LevelManager.instance.chestCollected);
            Assert.True(LevelManager.instance.curTimer > 10);
            PlayUntil(play, () => Holding<CoinScript>() != null);
            Walk(play, n => n == Holding<CoinScript>());
            Assert.Equal(1, (int)LevelManager.instance.goldCoinsEarned);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheKeyOpensAKeyLockedExit()
    {
        using (Play play = StartGame())
        {
            PlayUntil(play, () => Here().myNodeController.mBoardType == BoardObstacleType.KEY);
            NodeController board = Here().myNodeController;
            Assert.True(board.IsEndNodeLocked());
            Walk(play, n => n == Holding<KeyScript>());
            Assert.Equal(1, LevelManager.instance.keysPickedUp);
            Assert.False(board.IsEndNodeLocked());
            ClearBoard(play);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void StrikingEveryGhostOpensAGhostLockedExit()
    {
        using (Play play = StartGame())
        {
            PlayUntil(play, () => Here().myNodeController.mBoardType == BoardObstacleType.GHOST);
            NodeController board = Here().myNodeController;
            Assert.True(board.IsEndNodeLocked());
            StrikeGhosts(play);
            Assert.False(board.IsEndNodeLocked());
            Assert.True(LevelManager.instance.ghostKilled > 0);

            // A struck ghost is pooled with its sprite cleared; each respawn faces it some way.
            play.Do("wait 1");
            EnemyScript ghost = Play.All<EnemyScript>().First(g => !g.gameObject.activeInHierarchy);
            SpriteRenderer look = ghost.myCharObject.GetComponent<SpriteRenderer>();
            UnityEngine.Random.InitState(1);
            for (int i = 0; i < 10; i++)
            {
                Assert.Null(look.sprite);
                ghost.SpawnAtNode(Here());
                Assert.NotNull(look.sprite);
                look.sprite = null;
            }
            ClearBoard(play);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TimeOutOffersARevivePuttingThePlayerBackOnTheStart()
    {
        using (Play play = StartGame(playCount: 1, elixir: 3))
        {
            play.Do("drag " + Here().mRow_Index + "," + Here().mCol_Index + " " + Here().upNode.mRow_Index + "," + Here().mCol_Index);
            play.Do("wait 70");
            Assert.Equal(UIPanelType.REVIVE, UIManager.instance.curActivePanel.panelType);
            Assert.Equal(GameState.ENDED, LevelManager.instance.gameState);

            play.Do("tap ReviveUIPanel.elixirRevButton");
            play.Do("wait 3");
            Assert.Equal(GameState.PLAYING, LevelManager.instance.gameState);
            Assert.True(Here().IsStartNode());
            Assert.Equal(2, (int)PlayerData.instance.playerElixir);
            Assert.True(LevelManager.instance.curTimer > 10f);
            Assert.Empty(Engine.Errors);
        }
    }
}
