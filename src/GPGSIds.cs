/*
 * Holds string identifiers for achievements and leaderboards as compile-time constants, with no
 * other state or behaviour. Seventy achievements form fourteen families, each declared once in
 * each of five tiers named beginner, intermediate, advanced, expert and world_class. Five more
 * achievements are numbered ohana 1 to 5, and two constants name leaderboards. Because every
 * member is const, its value is copied into each calling assembly at compile time, so changing a
 * value means rebuilding those callers too. Nothing relies on declaration order; code refers to
 * each member by name.
 */
using UnityEngine;

/**
 * IDs for achievements, leaderboards, and events.
 */
public static class GPGSIds {
    /// <summary>
    /// The fourteen families are playboy, keymaster, lavaman, angel, jungler, gold_digger, watcher,
    /// escapist, kings_man, pather, collector, ghostbuster, iceman and brewer, and tiers and
    /// families are interleaved here rather than sorted. For example, the playboy family is spread
    /// over five separate lines as beginner, intermediate, advanced, expert and world_class, so
    /// finding a full family means searching by its name.
    /// </summary>
    public const string achievement_advanced_playboy = "<achievement_advanced_playboy_id>";
    public const string achievement_advanced_keymaster = "<achievement_advanced_keymaster_id>";
    public const string achievement_expert_keymaster = "<achievement_expert_keymaster_id>";
    public const string achievement_beginner_lavaman = "<achievement_beginner_lavaman_id>";
    /// <summary>
    /// The first four tier words match BoardDifficulty's BEGINNER, INTERMEDIATE, ADVANCED and
    /// EXPERT, but world_class has no member in that enum, so no BoardDifficulty value corresponds
    /// to the top tier.
    /// </summary>
    public const string achievement_world_class_angel = "<achievement_world_class_angel_id>";
    /// <summary>
    /// One of the two leaderboard constants; the other, leaderboard_high_score, sits much later
    /// among the achievements, so searching by the leaderboard_ prefix finds both.
    /// </summary>
    public const string leaderboard_most_levels_passed = "<leaderboard_most_levels_passed_id>";
    public const string achievement_advanced_iceman = "<achievement_advanced_iceman_id>";
    public const string achievement_world_class_jungler = "<achievement_world_class_jungler_id>";
    public const string achievement_intermediate_angel = "<achievement_intermediate_angel_id>";
    public const string achievement_advanced_gold_digger = "<achievement_advanced_gold_digger_id>";
    public const string achievement_expert_watcher = "<achievement_expert_watcher_id>";
    public const string achievement_expert_escapist = "<achievement_expert_escapist_id>";
    public const string achievement_expert_kings_man = "<achievement_expert_kings_man_id>";
    public const string achievement_world_class_lavaman = "<achievement_world_class_lavaman_id>";
    public const string achievement_advanced_kings_man = "<achievement_advanced_kings_man_id>";
    public const string achievement_intermediate_playboy = "<achievement_intermediate_playboy_id>";
    public const string achievement_expert_pather = "<achievement_expert_pather_id>";
    public const string achievement_expert_gold_digger = "<achievement_expert_gold_digger_id>";
    public const string achievement_expert_collector = "<achievement_expert_collector_id>";
    public const string achievement_expert_ghostbuster = "<achievement_expert_ghostbuster_id>";
    public const string achievement_intermediate_watcher = "<achievement_intermediate_watcher_id>";
    public const string achievement_intermediate_keymaster = "<achievement_intermediate_keymaster_id>";
    public const string achievement_intermediate_escapist = "<achievement_intermediate_escapist_id>";
    public const string achievement_advanced_jungler = "<achievement_advanced_jungler_id>";
    public const string achievement_beginner_escapist = "<achievement_beginner_escapist_id>";
    public const string achievement_world_class_gold_digger = "<achievement_world_class_gold_digger_id>";
    public const string achievement_beginner_playboy = "<achievement_beginner_playboy_id>";
    public const string achievement_intermediate_kings_man = "<achievement_intermediate_kings_man_id>";
    public const string achievement_advanced_brewer = "<achievement_advanced_brewer_id>";
    public const string achievement_advanced_lavaman = "<achievement_advanced_lavaman_id>";
    public const string achievement_beginner_watcher = "<achievement_beginner_watcher_id>";
    public const string achievement_beginner_pather = "<achievement_beginner_pather_id>";
    public const string achievement_intermediate_gold_digger = "<achievement_intermediate_gold_digger_id>";
    public const string achievement_advanced_escapist = "<achievement_advanced_escapist_id>";
    public const string achievement_intermediate_collector = "<achievement_intermediate_collector_id>";
    public const string achievement_expert_iceman = "<achievement_expert_iceman_id>";
    public const string achievement_intermediate_jungler = "<achievement_intermediate_jungler_id>";
    public const string achievement_advanced_angel = "<achievement_advanced_angel_id>";
    public const string achievement_world_class_playboy = "<achievement_world_class_playboy_id>";
    public const string achievement_world_class_collector = "<achievement_world_class_collector_id>";
    public const string achievement_expert_brewer = "<achievement_expert_brewer_id>";
    public const string achievement_world_class_escapist = "<achievement_world_class_escapist_id>";
    public const string achievement_expert_angel = "<achievement_expert_angel_id>";
    /// <summary>
    /// The ohana achievements do not follow the tier pattern: their names carry no tier word and
    /// end in a double underscore followed by a digit from 1 to 5.
    /// </summary>
    public const string achievement_ohana__1 = "<achievement_ohana__1_id>";
    public const string achievement_ohana__2 = "<achievement_ohana__2_id>";
    public const string achievement_ohana__3 = "<achievement_ohana__3_id>";
    public const string achievement_ohana__4 = "<achievement_ohana__4_id>";
    public const string achievement_ohana__5 = "<achievement_ohana__5_id>";
    public const string achievement_beginner_gold_digger = "<achievement_beginner_gold_digger_id>";
    public const string achievement_advanced_collector = "<achievement_advanced_collector_id>";
    public const string achievement_world_class_watcher = "<achievement_world_class_watcher_id>";
    public const string achievement_world_class_keymaster = "<achievement_world_class_keymaster_id>";
    public const string achievement_beginner_iceman = "<achievement_beginner_iceman_id>";
    public const string achievement_intermediate_pather = "<achievement_intermediate_pather_id>";
    public const string achievement_intermediate_lavaman = "<achievement_intermediate_lavaman_id>";
    public const string achievement_expert_lavaman = "<achievement_expert_lavaman_id>";
    public const string achievement_beginner_brewer = "<achievement_beginner_brewer_id>";
    public const string achievement_world_class_pather = "<achievement_world_class_pather_id>";
    public const string achievement_beginner_keymaster = "<achievement_beginner_keymaster_id>";
    public const string achievement_advanced_watcher = "<achievement_advanced_watcher_id>";
    public const string achievement_world_class_ghostbuster = "<achievement_world_class_ghostbuster_id>";
    public const string achievement_world_class_kings_man = "<achievement_world_class_kings_man_id>";
    public const string achievement_expert_jungler = "<achievement_expert_jungler_id>";
    public const string achievement_advanced_ghostbuster = "<achievement_advanced_ghostbuster_id>";
    public const string achievement_beginner_jungler = "<achievement_beginner_jungler_id>";
    public const string achievement_intermediate_ghostbuster = "<achievement_intermediate_ghostbuster_id>";
    public const string achievement_beginner_kings_man = "<achievement_beginner_kings_man_id>";
    public const string achievement_advanced_pather = "<achievement_advanced_pather_id>";
    public const string achievement_intermediate_iceman = "<achievement_intermediate_iceman_id>";
    public const string achievement_beginner_angel = "<achievement_beginner_angel_id>";
    public const string achievement_beginner_collector = "<achievement_beginner_collector_id>";
    public const string achievement_expert_playboy = "<achievement_expert_playboy_id>";
    public const string achievement_intermediate_brewer = "<achievement_intermediate_brewer_id>";
    public const string achievement_world_class_iceman = "<achievement_world_class_iceman_id>";
    /// <summary>
    /// The second leaderboard constant, placed between achievement entries rather than next to
    /// leaderboard_most_levels_passed.
    /// </summary>
    public const string leaderboard_high_score = "<leaderboard_high_score_id>";
    public const string achievement_beginner_ghostbuster = "<achievement_beginner_ghostbuster_id>";
    /// <summary>
    /// Last of the seventy tiered achievements; keeping the pattern complete means declaring one
    /// constant for each of the five tiers of a family.
    /// </summary>
    public const string achievement_world_class_brewer = "<achievement_world_class_brewer_id>";
}
