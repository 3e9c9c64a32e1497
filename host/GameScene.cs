using UnityEngine;

public static partial class Scenes
{
    /// <summary>The Game scene (written by the board work: issue 6).</summary>
    static void BuildGame()
    {
        Wiring.Obj("Main Camera", null, typeof(Camera));
    }
}
