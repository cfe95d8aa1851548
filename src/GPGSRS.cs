/// <summary>
/// Holds string constants naming achievements and leaderboards, with no behaviour or state. The
/// fields are declared in no sorted order, so find one by its name rather than its position. The
/// achievement names cover account levels 5, 10 through 90 in steps of ten, and 99; stages 01 to
/// 11; collecting every character, item or pet; and reaching max level with one or with all of
/// each. Four leaderboard constants sit among them. Because they are const, C# copies each value
/// into every assembly that uses it at compile time, so changing one means rebuilding those
/// assemblies.
/// </summary>
public static class GPGSRS
{
	public const string achievement_account_level_80 = "<ACHIEVEMENT_ACCOUNT_LEVEL_80_ID>";

	public const string achievement_account_level_10 = "<ACHIEVEMENT_ACCOUNT_LEVEL_10_ID>";

	public const string achievement_Stage10 = "<ACHIEVEMENT_STAGE10_ID>";

	public const string achievement_Stage11 = "<ACHIEVEMENT_STAGE11_ID>";

	public const string achievement_account_level_50 = "<ACHIEVEMENT_ACCOUNT_LEVEL_50_ID>";

	public const string achievement_account_level_5 = "<ACHIEVEMENT_ACCOUNT_LEVEL_5_ID>";

	public const string leaderboard_perfectionist = "<LEADERBOARD_PERFECTIONIST_ID>";

	public const string achievement_account_level_90 = "<ACHIEVEMENT_ACCOUNT_LEVEL_90_ID>";

	public const string achievement_account_level_20 = "<ACHIEVEMENT_ACCOUNT_LEVEL_20_ID>";

	public const string achievement_Stage02 = "<ACHIEVEMENT_STAGE02_ID>";

	public const string achievement_collect_every_pet = "<ACHIEVEMENT_COLLECT_EVERY_PET_ID>";

	public const string achievement_reach_all_item_max_level = "<ACHIEVEMENT_REACH_ALL_ITEM_MAX_LEVEL_ID>";

	public const string achievement_Stage05 = "<ACHIEVEMENT_STAGE05_ID>";

	public const string achievement_account_level_99 = "<ACHIEVEMENT_ACCOUNT_LEVEL_99_ID>";

	public const string achievement_account_level_60 = "<ACHIEVEMENT_ACCOUNT_LEVEL_60_ID>";

	public const string leaderboard_hall_of_fame = "<LEADERBOARD_HALL_OF_FAME_ID>";

	public const string achievement_collect_every_character = "<ACHIEVEMENT_COLLECT_EVERY_CHARACTER_ID>";

	public const string achievement_reach_all_character_max_level = "<ACHIEVEMENT_REACH_ALL_CHARACTER_MAX_LEVEL_ID>";

	public const string achievement_reach_one_character_max_level = "<ACHIEVEMENT_REACH_ONE_CHARACTER_MAX_LEVEL_ID>";

	public const string achievement_collect_every_item = "<ACHIEVEMENT_COLLECT_EVERY_ITEM_ID>";

	public const string achievement_account_level_30 = "<ACHIEVEMENT_ACCOUNT_LEVEL_30_ID>";

	public const string leaderboard_combo_master = "<LEADERBOARD_COMBO_MASTER_ID>";

	public const string leaderboard_billionaire = "<LEADERBOARD_BILLIONAIRE_ID>";

	public const string achievement_account_level_70 = "<ACHIEVEMENT_ACCOUNT_LEVEL_70_ID>";

	public const string achievement_reach_one_pet_max_level = "<ACHIEVEMENT_REACH_ONE_PET_MAX_LEVEL_ID>";

	public const string achievement_reach_all_pet_max_level = "<ACHIEVEMENT_REACH_ALL_PET_MAX_LEVEL_ID>";

	public const string achievement_Stage01 = "<ACHIEVEMENT_STAGE01_ID>";

	public const string achievement_account_level_40 = "<ACHIEVEMENT_ACCOUNT_LEVEL_40_ID>";

	public const string achievement_Stage03 = "<ACHIEVEMENT_STAGE03_ID>";

	public const string achievement_Stage04 = "<ACHIEVEMENT_STAGE04_ID>";

	public const string achievement_reach_one_item_max_level = "<ACHIEVEMENT_REACH_ONE_ITEM_MAX_LEVEL_ID>";

	public const string achievement_Stage06 = "<ACHIEVEMENT_STAGE06_ID>";

	public const string achievement_Stage07 = "<ACHIEVEMENT_STAGE07_ID>";

	public const string achievement_Stage08 = "<ACHIEVEMENT_STAGE08_ID>";

	public const string achievement_Stage09 = "<ACHIEVEMENT_STAGE09_ID>";
}
