/// <summary>
/// Holds seventy-two public string constants, grouped by name into per-level leaderboard entries,
/// per-level in-control achievements, three record-breaker tiers, four season achievements and one
/// sharing achievement. The class has no state and no methods, so callers read a field by name and
/// pass its value on wherever an identifier string is expected. Because the fields are const, the
/// compiler copies each value into every assembly that references it, so an edited value takes
/// effect only after the code that reads it is rebuilt. The declaration order follows no numeric
/// pattern, so find entries by name rather than by position.
/// </summary>
public static class GPGSIds
{
   /// <summary>
   /// Leaderboard constants cover every level number from 1 through 32 exactly once, with no gaps
   /// or duplicates, but they are scattered through the class; level 9 sits here while levels 1 to
   /// 7 sit near the end.
   /// </summary>
   public const string leaderboard_level_9 = "YOUR_LEADERBOARD_LEVEL_9_ID";
   public const string leaderboard_level_30 = "YOUR_LEADERBOARD_LEVEL_30_ID";
   public const string leaderboard_level_31 = "YOUR_LEADERBOARD_LEVEL_31_ID";
   public const string leaderboard_level_32 = "YOUR_LEADERBOARD_LEVEL_32_ID";
   /// <summary>
   /// There are four season constants (winter, autumn, summer and spring), spread among the level
   /// entries rather than kept together.
   /// </summary>
   public const string achievement_winter_is_over = "YOUR_ACHIEVEMENT_WINTER_IS_OVER_ID";
   /// <summary>
   /// In-control achievement constants also cover levels 1 through 32 exactly once each; this run
   /// holds 20 to 22, while 23 sits further down after the level 19 leaderboard entry.
   /// </summary>
   public const string achievement_in_control_level_20 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_20_ID";
   public const string achievement_in_control_level_21 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_21_ID";
   public const string achievement_in_control_level_22 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_22_ID";
   public const string achievement_autumn_is_over = "YOUR_ACHIEVEMENT_AUTUMN_IS_OVER_ID";
   public const string achievement_in_control_level_24 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_24_ID";
   public const string achievement_in_control_level_25 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_25_ID";
   public const string achievement_in_control_level_26 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_26_ID";
   public const string achievement_in_control_level_27 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_27_ID";
   public const string achievement_in_control_level_28 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_28_ID";
   public const string achievement_in_control_level_29 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_29_ID";
   /// <summary>
   /// This is one of three record-breaker tiers; the apprentice and master tiers are declared
   /// elsewhere in the class, so adding a tier anywhere does not affect the others.
   /// </summary>
   public const string achievement_record_breaker_journeyman = "YOUR_ACHIEVEMENT_RECORD_BREAKER_JOURNEYMAN_ID";
   public const string leaderboard_level_16 = "YOUR_LEADERBOARD_LEVEL_16_ID";
   public const string achievement_summer_is_over = "YOUR_ACHIEVEMENT_SUMMER_IS_OVER_ID";
   public const string achievement_spring_is_over = "YOUR_ACHIEVEMENT_SPRING_IS_OVER_ID";
   public const string leaderboard_level_27 = "YOUR_LEADERBOARD_LEVEL_27_ID";
   public const string achievement_in_control_level_30 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_30_ID";
   public const string achievement_in_control_level_31 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_31_ID";
   public const string achievement_in_control_level_32 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_32_ID";
   public const string leaderboard_level_8 = "YOUR_LEADERBOARD_LEVEL_8_ID";
   public const string leaderboard_level_10 = "YOUR_LEADERBOARD_LEVEL_10_ID";
   public const string leaderboard_level_11 = "YOUR_LEADERBOARD_LEVEL_11_ID";
   public const string leaderboard_level_12 = "YOUR_LEADERBOARD_LEVEL_12_ID";
   public const string leaderboard_level_13 = "YOUR_LEADERBOARD_LEVEL_13_ID";
   public const string leaderboard_level_14 = "YOUR_LEADERBOARD_LEVEL_14_ID";
   public const string leaderboard_level_15 = "YOUR_LEADERBOARD_LEVEL_15_ID";
   public const string achievement_record_breaker_master = "YOUR_ACHIEVEMENT_RECORD_BREAKER_MASTER_ID";
   public const string leaderboard_level_17 = "YOUR_LEADERBOARD_LEVEL_17_ID";
   public const string leaderboard_level_18 = "YOUR_LEADERBOARD_LEVEL_18_ID";
   public const string leaderboard_level_19 = "YOUR_LEADERBOARD_LEVEL_19_ID";
   public const string achievement_in_control_level_23 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_23_ID";
   /// <summary>
   /// Levels 1 to 9 have no leading zero in their names, so an alphabetical sort of the field names
   /// puts level 10 before level 2.
   /// </summary>
   public const string achievement_in_control_level_1 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_1_ID";
   public const string achievement_in_control_level_2 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_2_ID";
   public const string achievement_in_control_level_3 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_3_ID";
   public const string achievement_in_control_level_4 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_4_ID";
   public const string achievement_in_control_level_5 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_5_ID";
   public const string achievement_in_control_level_6 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_6_ID";
   public const string achievement_in_control_level_7 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_7_ID";
   public const string achievement_in_control_level_8 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_8_ID";
   public const string achievement_in_control_level_9 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_9_ID";
   public const string leaderboard_level_29 = "YOUR_LEADERBOARD_LEVEL_29_ID";
   public const string leaderboard_level_20 = "YOUR_LEADERBOARD_LEVEL_20_ID";
   public const string leaderboard_level_21 = "YOUR_LEADERBOARD_LEVEL_21_ID";
   public const string leaderboard_level_22 = "YOUR_LEADERBOARD_LEVEL_22_ID";
   public const string leaderboard_level_23 = "YOUR_LEADERBOARD_LEVEL_23_ID";
   public const string leaderboard_level_24 = "YOUR_LEADERBOARD_LEVEL_24_ID";
   public const string leaderboard_level_25 = "YOUR_LEADERBOARD_LEVEL_25_ID";
   public const string leaderboard_level_26 = "YOUR_LEADERBOARD_LEVEL_26_ID";
   public const string achievement_in_control_level_10 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_10_ID";
   public const string achievement_in_control_level_11 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_11_ID";
   public const string achievement_in_control_level_12 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_12_ID";
   public const string achievement_in_control_level_13 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_13_ID";
   public const string achievement_in_control_level_14 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_14_ID";
   public const string achievement_in_control_level_15 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_15_ID";
   public const string achievement_in_control_level_16 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_16_ID";
   public const string achievement_in_control_level_17 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_17_ID";
   public const string achievement_in_control_level_18 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_18_ID";
   public const string achievement_in_control_level_19 = "YOUR_ACHIEVEMENT_IN_CONTROL_LEVEL_19_ID";
   public const string achievement_record_breaker_apprentice = "YOUR_ACHIEVEMENT_RECORD_BREAKER_APPRENTICE_ID";
   public const string leaderboard_level_28 = "YOUR_LEADERBOARD_LEVEL_28_ID";
   /// <summary>
   /// The class offers no array or method that turns a level number into its constant, so code
   /// needing the entry for level n must name the field directly or build its own mapping.
   /// </summary>
   public const string leaderboard_level_1 = "YOUR_LEADERBOARD_LEVEL_1_ID";
   public const string leaderboard_level_2 = "YOUR_LEADERBOARD_LEVEL_2_ID";
   public const string leaderboard_level_3 = "YOUR_LEADERBOARD_LEVEL_3_ID";
   public const string leaderboard_level_4 = "YOUR_LEADERBOARD_LEVEL_4_ID";
   public const string leaderboard_level_5 = "YOUR_LEADERBOARD_LEVEL_5_ID";
   public const string leaderboard_level_6 = "YOUR_LEADERBOARD_LEVEL_6_ID";
   public const string leaderboard_level_7 = "YOUR_LEADERBOARD_LEVEL_7_ID";
   /// <summary>
   /// This is the sole sharing constant and the last field; new fields may go after it in any
   /// order, since nothing here depends on position.
   /// </summary>
   public const string achievement_sharing_funny_moments = "YOUR_ACHIEVEMENT_SHARING_FUNNY_MOMENTS_ID";
}
