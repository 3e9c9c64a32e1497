/*
 * Renders the game in play as plain text: a status line from LevelManager, then the active board's
 * 7x7 tiles with row 6 printed first, one character per tile, then a legend. Render reads private
 * fields of NodeManager and PlayerController through Wiring.Get. It first gathers ghost positions
 * and tutorial-lit tiles into lookups, then asks Cell for each tile's character. Before a board is
 * active it returns only the status line and a note.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The board in play as text: row 6 (the exit edge) on top, the row and column numbers that
/// `drag` takes, and what each tile shows.
/// </summary>
public static class BoardText
{
    const string Legend = "@ player  S start  E exit (K key-locked, X ghost-locked)  # hole  + traced  h hint  * glowing\n"
        + "$ coin  k key  t timer  T treasure  g ghost  G big ghost  1-4 tile colour\n";

    public static string Render()
    {
        LevelManager level = LevelManager.instance;
        StringBuilder text = new StringBuilder();
        // The casts truncate, but the timer rounds up, so 0.2 seconds left prints as 1.
        text.AppendFormat("Level {0}  Score {1}  Time {2}  Elixir {3}  Gold {4}\n", (int)level.curLevel, (int)level.curScore,
                          Mathf.CeilToInt(level.curTimer), (int)level.curHint, (int)level.goldCoinsEarned);
        NodeController board = (NodeController)Wiring.Get(NodeManager.instance, "_activeController");
        // No board is active yet, so only the status line is returned.
        if (board == null)
        {
            return text.AppendLine("(the boards are being laid)").ToString();
        }
        PlayerController player = PlayerController.instance;
        NodeScript here = (NodeScript)Wiring.Get(player, "_curNode");
        List<NodeScript> traced = (List<NodeScript>)Wiring.Get(player, "_chosenNodes");
        Dictionary<NodeScript, char> ghosts = new Dictionary<NodeScript, char>();
        HashSet<NodeScript> glowing = new HashSet<NodeScript>();
        Glowing(glowing, TutorialManager.instance.firstTutorialPaths, TutorialManager.instance.firstTutorialNodes);
        Glowing(glowing, TutorialManager.instance.secondTutorialPaths, TutorialManager.instance.secondTutorialNodes);
        // Ghosts are the board's active children with a current tile; if two share a tile, the
        // later child's letter overwrites the earlier one.
        for (int i = 0; i < board.transform.childCount; i++)
        {
            EnemyScript ghost = board.transform.GetChild(i).GetComponent<EnemyScript>();
            if (ghost != null && ghost.gameObject.activeSelf && ghost.curNode != null)
            {
                ghosts[ghost.curNode] = ghost is BigGhostScript ? 'G' : 'g';
            }
        }
        // Four leading spaces line the column numbers up with the cells, since each row label " 6
        // " is four characters and each cell is a character plus a space.
        text.AppendLine("    0 1 2 3 4 5 6");
        for (int row = 6; row >= 0; row--)
        {
            text.Append(' ').Append(row).Append("  ");
            for (int col = 0; col <= 6; col++)
            {
                // Row is passed first and column second, matching the "row,col" order that drag
                // takes.
                text.Append(Cell(board.GetNodeUnderPointer(row, col), here, traced, ghosts, glowing)).Append(' ');
            }
            text.AppendLine();
        }
        return text.Append(Legend).ToString();
    }

    /// <summary>
    /// The marked tiles still to be walked of each guided path the tutorial shows: path i covers
    /// its list's marked tiles 3i to 3i+2, as TutorialManager.UpdateTutorialAbout counts them.
    /// </summary>
    static void Glowing(HashSet<NodeScript> glowing, List<GameObject> paths, List<NodeScript> marked)
    {
        // Null or hidden paths add nothing; the j bound also stops at the end of a short marked
        // list.
        for (int i = 0; i < paths.Count; i++)
        {
            if (paths[i] == null || !paths[i].activeSelf) continue;
            for (int j = 3 * i; j < 3 * i + 3 && j < marked.Count; j++)
            {
                // Only tiles still flagged as tutorial markers glow, so walked ones drop out.
                if (marked[j].isTutorialMarker) glowing.Add(marked[j]);
            }
        }
    }

    static char Cell(NodeScript node, NodeScript here, List<NodeScript> traced, Dictionary<NodeScript, char> ghosts,
                     HashSet<NodeScript> glowing)
    {
        char ghost;
        // The pickup is read before any check so that every branch below can test it.
        object pickup = Wiring.Get(node, "collectableObj");
        // The checks run in priority order, so the first match wins: a traced tile holding a coin
        // shows '$', and a ghost on the player's tile shows '@'.
        if (node == here) return '@';
        if (ghosts.TryGetValue(node, out ghost)) return ghost;
        if (pickup is CoinScript) return '$';
        if (pickup is KeyScript) return 'k';
        if (pickup is ExtraTimerScript) return 't';
        if (pickup is BigTressureScript) return 'T';
        if (traced.Contains(node)) return '+';
        // A locked exit shows 'K' on a KEY board and 'X' on any other board type.
        if (node.IsEndNode()) return !node.IsLocked() ? 'E' : node.myNodeController.mBoardType == BoardObstacleType.KEY ? 'K' : 'X';
        if (node.IsStartNode()) return 'S';
        if (node.mType == NodeTypes.DISABLED) return '#';
        if (node.hintPath.gameObject.activeSelf) return 'h';
        if (glowing.Contains(node)) return '*';
        // Falls back to the colour digit, so mType 0 shows '1' and mType 3 shows '4'.
        return (char)('1' + (int)node.mType);
    }
}
