// TEMPORARY signature skeleton (issue 4); replaced by the real classes, then deleted.
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class PlayerData : MonoBehaviour {
  public static PlayerData instance;
  public ObscuredInt playerGold, playerElixir, bestScore, bestLevel;
  public int playCount;
  public bool isFirstTimer;
  public DateTime nextBirdTime;
  public void RefreshBirdTime() {}
  public int GetFragmentCount(FRAGMENT_ID id) { return 0; }
  public void SetFragmentCount(FRAGMENT_ID id, int count) {}
  public void IncreaseFragmentCount(FragmentScript fragment) {}
  public void OverrideData(bool a, bool b) {}
}
public class CharacterDataHandler : MonoBehaviour {
  public static CharacterDataHandler instance;
  public int mCharactersUnlocked, mCharactersMaxed;
  public int GetPowerLevel(CharacterID id) { return 0; }
  public void SetPowerLevel(CharacterID id, int level) {}
  public bool IsCharUnlocked(CharacterID id) { return false; }
  public void UnlockCharacter(CharacterID id) {}
  public bool IsCharMaxedLevel(CharacterID id) { return false; }
  public bool IsStillEmpty() { return false; }
  public int GetFragmentUnlockRequirement(CharacterData data) { return 5; }
  public CharacterData GetRandomFragmentChar() { return null; }
  public Sprite GetFragmentIcon(FRAGMENT_ID id) { return null; }
}
public class AchievementController : MonoBehaviour {
  public static AchievementController instance;
  public Dictionary<AchievementType, AchievementStateData> mAchievementList;
  public List<AchievementData> mDataList;
  public int GetAchievementLevel(AchievementType t) { return 0; }
  public void SetAchievementLevel(AchievementType t, int level) {}
  public int GetAchievementCollectionState(AchievementType t) { return 0; }
  public void SetAchievementCollectionState(AchievementData data, int state) {}
  public int GetProgressForAchievement(AchievementType t) { return 0; }
  public void UpdateAchievements() {}
  public void UpdateProgress() {}
  public bool IsStillEmpty() { return false; }
  public bool CheckForCompletedAchievement() { return false; }
}
public class TutorialDataHolder : MonoBehaviour {
  public static TutorialDataHolder instance;
  public bool basic_tutorial, free_elixir_tutorial, free_money_tutorial, key_tutorial, ghost_tutorial, use_elixir_tutorial, fragment_tutorial;
}
public class TutorialData : ScriptableObject {
  public string basic_tut_1, basic_tut_2, basic_tut_3, basic_tut_4, basic_tut_5, basic_tut_6, basic_tut_7, basic_tut_8,
                key_tut_1, ghost_tut_1, elixir_tut_1, elixir_tut_2, gold_tut_1, gold_tut_2, gold_tut_3, gold_tut_4,
                fragment_tut_1, fragment_tut_2, fragment_tut_3;
}
