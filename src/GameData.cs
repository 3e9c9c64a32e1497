/*
 * Holds designer-tuned integer settings for levels, timers, link lengths, spawn intervals, bonus
 * gold and difficulty bands as a ScriptableObject asset; it has no logic, so other code reads each
 * value exactly as set in the asset.
 */
using UnityEngine;

/// <summary>
/// The attribute adds a Data/GameData entry to the asset Create menu, making an asset named Data by
/// default.
/// </summary>
[CreateAssetMenu(fileName = "Data", menuName = "Data/GameData", order = 1)]
public class GameData : ScriptableObject
{
    public int beginnerLevels;

    public int maxTimer;
    public int maxRetries;

    public int timerIncrementOnClear;
    public int timerIncreseOnRevive;
    public int timerIncreaseOnUseElixir;

    public int beginnerMaxLink;
    public int beginnerMinLink;

    public int advancedMinLink;
    public int advancedMaxLink;

    public int intermediateMinLink;
    public int intermediateMaxLink;

    public int expertMinLink;
    public int expertMaxLink;

    public int extraTimerSpawnAfterLevel;
    public int extraTimerIntervals;

    public int keySpawnAfterLevel;
    public int keyMaxInterval;
    public int keyMinInterval;

    public int ghostSpawnAfterLevel;

    /// <summary>
    /// Each min and max pair is two separate plain ints; this class does not check that a min is at
    /// most its max.
    /// </summary>
    public int ghostSpawnMinInterval;
    public int ghostSpawnMaxInterval;

    public int bigGhostWeightage;
    public int smallGhostWeightage;

    public int minGhostWeightage;
    public int maxGhostWeightage;

    public int coinSpawnAfterLevel;

    public int coinSpawnMinInterval;
    public int coinSpawnMaxInterval;

    public int coinBarrierLevel;

    public int bigBonusStartLevel;
    public int bigBonusInterval;

    public int bonusStartLevel;
    public int bonusLevelInterval;
    public int minBonusGold;
    public int maxBonusGold;

    public int minGoldSpawn;
    public int maxGoldSpawn;

    public int alertWarningTimer;

    public int lowerBeginnerDifficulty;
    public int lowerAdvancedDifficulty;
    public int lowerIntermediateDifficulty;

    public int upperBeginnerDifficulty;
    public int upperAdvancedDifficulty;
    public int upperIntermediateDifficulty;

    /// <summary>
    /// The board difficulty bands have five tiers, including expert and world, while the difficulty
    /// fields above have only three.
    /// </summary>
    public int lowerBoardBeginnerDifficulty;
    public int lowerBoardAdvancedDifficulty;
    public int lowerBoardIntermediateDifficulty;
    public int lowerBoardExpertDifficulty;
    public int lowerBoardWorldDifficulty;

    public int upperBoardBeginnerDifficulty;
    public int upperBoardAdvancedDifficulty;
    public int upperBoardIntermediateDifficulty;
    public int upperBoardExpertDifficulty;
    public int upperBoardWorldDifficulty;
}
