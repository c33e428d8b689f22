/*
 * Holds string constants for Google Play Games achievement and leaderboard IDs, so callers refer
 * to each ID by its constant name. GPConstants in the global namespace has the same names and
 * values.
 */
using UnityEngine;
using System;
using Object = System.Object;

namespace CBD {
	/// <summary>
	/// Because these are const fields, their values are copied into each call site at compile time.
	/// Changing one requires recompiling the code that uses it.
	/// </summary>
	public static class GPGSIds {
	/// <summary>
	/// Achievement and leaderboard constants are mixed together. Each kind is marked only by its
	/// achievement_ or leaderboard_ prefix.
	/// </summary>
	public const string achievement_heart_master = "YOUR_ACHIEVEMENT_HEART_MASTER_ID";
	public const string achievement_4_in_one = "YOUR_ACHIEVEMENT_4_IN_ONE_ID";
	public const string achievement_5_in_one = "YOUR_ACHIEVEMENT_5_IN_ONE_ID";
	public const string achievement_sprinkled_button_complete = "YOUR_ACHIEVEMENT_SPRINKLED_BUTTON_COMPLETE_ID";
	public const string achievement_all_hearts = "YOUR_ACHIEVEMENT_ALL_HEARTS_ID";
	/// <summary>
	/// There are seven leaderboard constants. Six carry the names of the Zones members, and the
	/// seventh is leaderboard_highest_level.
	/// </summary>
	public const string leaderboard_sprinkled_button = "YOUR_LEADERBOARD_SPRINKLED_BUTTON_ID";
	public const string achievement_candy_corn_complete = "YOUR_ACHIEVEMENT_CANDY_CORN_COMPLETE_ID";
	public const string leaderboard_candied_orange = "YOUR_LEADERBOARD_CANDIED_ORANGE_ID";
	public const string leaderboard_highest_level = "YOUR_LEADERBOARD_HIGHEST_LEVEL_ID";
	public const string achievement_minty_swirl_complete = "YOUR_ACHIEVEMENT_MINTY_SWIRL_COMPLETE_ID";
	public const string leaderboard_jelly_bean = "YOUR_LEADERBOARD_JELLY_BEAN_ID";
	public const string achievement_6_in_one = "YOUR_ACHIEVEMENT_6_IN_ONE_ID";
	public const string achievement_banana_treat_complete = "YOUR_ACHIEVEMENT_BANANA_TREAT_COMPLETE_ID";
	public const string leaderboard_banana_treat = "YOUR_LEADERBOARD_BANANA_TREAT_ID";
	public const string leaderboard_minty_swirl = "YOUR_LEADERBOARD_MINTY_SWIRL_ID";
	public const string achievement_first_heart = "YOUR_ACHIEVEMENT_FIRST_HEART_ID";
	public const string achievement_jelly_bean_complete = "YOUR_ACHIEVEMENT_JELLY_BEAN_COMPLETE_ID";
	public const string leaderboard_candy_corn = "YOUR_LEADERBOARD_CANDY_CORN_ID";
	public const string achievement_candied_orange_complete = "YOUR_ACHIEVEMENT_CANDIED_ORANGE_COMPLETE_ID";
}
}
