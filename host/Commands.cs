using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's hands: typed commands become taps, keys, drags and the passing of time, as the
/// device would give them to Unity. Each command answers with the screen as text.
/// </summary>
public static class Commands
{
    /// <summary>Game seconds that pass after a tap, key or drag, so its animation plays out.</summary>
    public const float Settle = 1f;

    public const string Help = "commands: tap <Type>[<n>].<field>[<i>] | tap <Type>[<n>] | tap <object> | key <Escape|Space|Alpha1|Alpha2|LeftShift> | "
        + "drag <row,col> <row,col> ... | focus <on|off> | answer <ok|cancel> | wait <seconds> | show | quit";

    /// <summary>Runs one command line and returns what to print.</summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return null;
        }
        try
        {
            switch (words[0])
            {
                case "tap":
                    Tap(Target(words[1]));
                    Engine.RunSeconds(Settle);
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    Engine.RunSeconds(Settle);
                    break;
                case "drag":
                    Drag(words);
                    Engine.RunSeconds(Settle);
                    break;
                case "focus":
                    Engine.SetFocus(words[1] == "on");
                    Engine.RunSeconds(Settle);
                    break;
                case "answer":
                    Services.NativeDialog.Answer(words[1] == "ok");
                    Engine.RunSeconds(Settle);
                    break;
                case "wait":
                    Engine.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    break;
                case "quit":
                    Application.Quit();
                    return null;
                default:
                    return Help;
            }
        }
        catch (Exception e) when (!(e is TargetInvocationException))
        {
            return "! " + e.Message;
        }
        return ScreenText.Render();
    }

    /// <summary>
    /// Finds what a command names: "Type.field" (the object a field of the first active Type
    /// holds), "Type[n].field" (of the n-th active one), "Type.field[i]" (the i-th of a list
    /// field), "Type[n]" (that component's object) or, failing those, an active object's name.
    /// </summary>
    public static GameObject Target(string name)
    {
        string typeName = name, field = null;
        int index = 0;
        int dot = name.IndexOf('.');
        if (dot >= 0)
        {
            typeName = name.Substring(0, dot);
            field = name.Substring(dot + 1);
        }
        int bracket = typeName.IndexOf('[');
        if (bracket >= 0)
        {
            index = int.Parse(typeName.Substring(bracket + 1, typeName.IndexOf(']') - bracket - 1));
            typeName = typeName.Substring(0, bracket);
        }
        Component owner = Find(typeName, index);
        if (owner == null && field == null && GameObject.Find(typeName) != null)
        {
            // A button bound in the inspector to a script's handler is named after the handler.
            return GameObject.Find(typeName);
        }
        if (owner == null)
        {
            throw new ArgumentException("no active " + typeName + "[" + index + "] on screen");
        }
        if (field == null)
        {
            return owner.gameObject;
        }
        int item = -1;
        if (field.EndsWith("]"))
        {
            item = int.Parse(field.Substring(field.IndexOf('[') + 1).TrimEnd(']'));
            field = field.Substring(0, field.IndexOf('['));
        }
        object value = Wiring.Get(owner, field);
        if (item >= 0)
        {
            value = ((System.Collections.IList)value)[item];
        }
        GameObject target = value is Component ? ((Component)value).gameObject : value as GameObject;
        if (target == null)
        {
            throw new ArgumentException(name + " holds no object");
        }
        return target;
    }

    /// <summary>The n-th active component whose class has this name.</summary>
    public static Component Find(string typeName, int index)
    {
        foreach (GameObject go in Engine.Objects)
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c.GetType().Name == typeName && index-- == 0)
                {
                    return c;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// A finger down and up on an object, as the EventSystem sends it: refused when the object is
    /// hidden or its panel's raycaster is off, as a tap there would reach nothing.
    /// </summary>
    public static void Tap(GameObject target)
    {
        if (!target.activeInHierarchy)
        {
            throw new InvalidOperationException(target.name + " is not on screen");
        }
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            GraphicRaycaster raycaster = t.GetComponent<GraphicRaycaster>();
            if (raycaster != null && !raycaster.enabled)
            {
                throw new InvalidOperationException(target.name + " takes no input now");
            }
        }
        PointerEventData data = new PointerEventData(null);
        foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>())
        {
            Send(() => h.OnPointerDown(data));
        }
        foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>())
        {
            Send(() => h.OnPointerUp(data));
        }
        foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>())
        {
            Send(() => h.OnPointerClick(data));
        }
    }

    /// <summary>A handler that throws is logged, as the EventSystem does, and the rest still run.</summary>
    static void Send(Action handler)
    {
        try
        {
            handler();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Puts a finger on the first board tile named, moves it across the others a few frames each,
    /// and lifts it. Tiles are "row,col" on the board in play.
    /// </summary>
    public static void Drag(string[] words)
    {
        List<Vector3> points = new List<Vector3>();
        for (int i = 1; i < words.Length; i++)
        {
            string[] rc = words[i].Split(',');
            NodeScript node = NodeManager.instance.GetNodeUnderPointer(int.Parse(rc[0]), int.Parse(rc[1]));
            if (node == null)
            {
                throw new ArgumentException(words[i] + " is off the board");
            }
            points.Add(Camera.main.WorldToScreenPoint(node.transform.position));
        }
        for (int i = 0; i < points.Count; i++)
        {
            Input.mousePosition = points[i];
            Input.SetPointer(true);
            for (int f = 0; f < 4; f++)
            {
                Engine.Frame();
            }
        }
        Input.SetPointer(false);
        Engine.Frame();
    }
}
