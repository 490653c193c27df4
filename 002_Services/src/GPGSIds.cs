/// <summary>
/// Achievement identifier strings kept as const fields, each named after an achievement title. C#
/// copies a const string into every assembly that references it at compile time, so a changed value
/// only takes effect once the referencing code is rebuilt. Callers should use these names rather
/// than repeat the literals.
/// </summary>
public static class GPGSIds
{
	public const string achievement_i_wonder_whats_inside = "YOUR_ACHIEVEMENT_ID_1";
	public const string achievement_this_chest_looks_interesting = "YOUR_ACHIEVEMENT_ID_2";
	public const string achievement_you_better_hide = "YOUR_ACHIEVEMENT_ID_3";
	public const string achievement_serious_rewards_in_there = "YOUR_ACHIEVEMENT_ID_4";
	public const string achievement_what_a_classic_ride = "YOUR_ACHIEVEMENT_ID_5";
	public const string achievement_sand_dunes_here_i_come = "YOUR_ACHIEVEMENT_ID_6";
	public const string achievement_some_goodies_inside = "YOUR_ACHIEVEMENT_ID_7";
	public const string achievement_maxed_out_my_ride = "YOUR_ACHIEVEMENT_ID_8";
	public const string achievement_what_a_grind_that_was = "YOUR_ACHIEVEMENT_ID_9";
	public const string achievement_craving_to_explore = "YOUR_ACHIEVEMENT_ID_10";
	public const string achievement_are_there_pirates_in_jungle = "YOUR_ACHIEVEMENT_ID_11";
}
