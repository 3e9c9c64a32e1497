using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen as text: the scene, the open panel, a dialog that waits for an answer, the board
/// in play, and the text of every label on screen (rich-text tags left out), grouped by the panel
/// that holds it.
/// </summary>
public static class ScreenText
{
    public static string Render()
    {
        StringBuilder text = new StringBuilder();
        text.Append("== ").Append(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        if (UIManager.instance != null && UIManager.instance.curActivePanel != null)
        {
            text.Append(" | panel ").Append(UIManager.instance.curActivePanel.panelType);
        }
        if (LevelManager.instance != null)
        {
            text.Append(" | ").Append(LevelManager.instance.gameState);
        }
        text.AppendLine();
        if (Services.NativeDialog.Pending != null)
        {
            text.AppendLine("dialog: " + Services.NativeDialog.Pending + "  (answer ok|cancel)");
        }
        if (NodeManager.instance != null)
        {
            text.Append(BoardText.Render());
        }
        string group = null;
        foreach (GameObject go in Engine.Objects)
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            string label = Label(go);
            if (string.IsNullOrEmpty(label))
            {
                continue;
            }
            string owner = Owner(go.transform);
            if (owner != group)
            {
                group = owner;
                text.AppendLine().Append("[").Append(owner).Append("]");
            }
            text.Append(" ").Append(go.name).Append(": ").Append(Regex.Replace(label, "<[^>]*>", "").Replace("\n", " / ")).Append(" |");
        }
        return text.AppendLine().ToString();
    }

    static string Label(GameObject go)
    {
        TMP_Text tmp = go.GetComponent<TMP_Text>();
        if (tmp != null && tmp.enabled)
        {
            return tmp.text;
        }
        Text legacy = go.GetComponent<Text>();
        return legacy != null && legacy.enabled ? legacy.text : null;
    }

    /// <summary>The panel, manager or top object a label belongs to.</summary>
    static string Owner(Transform t)
    {
        for (Transform p = t; p != null; p = p.parent)
        {
            if (p.GetComponent<UIPanel>() != null || p.GetComponent<UIManager>() != null)
            {
                return p.name;
            }
        }
        return t.root.name;
    }
}
