using UnityEngine;

public static partial class Scenes
{
    /// <summary>The MainMenu scene, with the objects kept across scenes.</summary>
    static void BuildMainMenu()
    {
        Wiring.Obj("Main Camera", null, typeof(Camera));
    }
}
