using UnityEngine;

/// <summary>
/// Asset holding the tutorial messages shown by TutorialManager, FreeGoldTutorial and
/// FragmentUITutorial.
/// </summary>
public class TutorialData : ScriptableObject
{
    public string basic_tut_1, basic_tut_2, basic_tut_3, basic_tut_4, basic_tut_5, basic_tut_6, basic_tut_7, basic_tut_8;
    public string key_tut_1, ghost_tut_1, elixir_tut_1, elixir_tut_2;
    public string gold_tut_1, gold_tut_2, gold_tut_3, gold_tut_4;
    public string fragment_tut_1, fragment_tut_2, fragment_tut_3;
}
