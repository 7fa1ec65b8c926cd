/*
 * Each member wraps one PlayerPrefs key, with no cache, so every read and write goes to
 * PlayerPrefs. Flags are stored as ints through getBool and setBool, and each flag has its own
 * default. Mission, character and tutorial flags use keys built from a prefix plus the mission
 * number, character name or index. Renaming characters or reordering missions therefore points at
 * other saved entries. getNextMission and getAchievedMissionCount both scan missions 0 up to NONE.
 */
using UnityEngine;

/// <summary>
/// The player's saved progress. Every member reads and writes PlayerPrefs straight away, so it is
/// kept across restarts. Strings are empty until set.
/// </summary>
public static class PlayerData
{
	///coins and run records
	public static int availableCoins { get { return PlayerPrefs.GetInt("availableCoins"); } set { PlayerPrefs.SetInt("availableCoins", value); } }
	/// <summary>
	/// Like every int here, an unset key reads as 0 (the GetInt default), so a fresh install starts
	/// with no coins and no records.
	/// </summary>
	public static int totalCoins { get { return PlayerPrefs.GetInt("totalCoins"); } set { PlayerPrefs.SetInt("totalCoins", value); } }
	public static int mostCoins { get { return PlayerPrefs.GetInt("mostCoins"); } set { PlayerPrefs.SetInt("mostCoins", value); } }
	public static int highestScore { get { return PlayerPrefs.GetInt("highestScore"); } set { PlayerPrefs.SetInt("highestScore", value); } }
	public static int longestRun { get { return PlayerPrefs.GetInt("longestRun"); } set { PlayerPrefs.SetInt("longestRun", value); } }
	public static int totalGames { get { return PlayerPrefs.GetInt("totalGames"); } set { PlayerPrefs.SetInt("totalGames", value); } }
	public static int totalDistance { get { return PlayerPrefs.GetInt("totalDistance"); } set { PlayerPrefs.SetInt("totalDistance", value); } }
	public static int highestMultiplier { get { return PlayerPrefs.GetInt("highestMultiplier"); } set { PlayerPrefs.SetInt("highestMultiplier", value); } }
	public static int pendToPostHighestScore { get { return PlayerPrefs.GetInt("pendToPostHighestScore"); } set { PlayerPrefs.SetInt("pendToPostHighestScore", value); } }

	///powerup levels, 0 to 5
	public static int powerupMagnet { get { return PlayerPrefs.GetInt("powerupMagnet"); } set { PlayerPrefs.SetInt("powerupMagnet", value); } }
	/// <summary>
	/// A level of 0 means not bought. MissionsController counts UpgradePowerup as done when any of
	/// these five reaches 1, and PowerupMaxLevel when any reaches 5.
	/// </summary>
	public static int powerupMegaCoin { get { return PlayerPrefs.GetInt("powerupMegaCoin"); } set { PlayerPrefs.SetInt("powerupMegaCoin", value); } }
	public static int powerupInvisibility { get { return PlayerPrefs.GetInt("powerupInvisibility"); } set { PlayerPrefs.SetInt("powerupInvisibility", value); } }
	public static int powerupBoost { get { return PlayerPrefs.GetInt("powerupBoost"); } set { PlayerPrefs.SetInt("powerupBoost", value); } }
	public static int powerupCoinValues { get { return PlayerPrefs.GetInt("powerupCoinValues"); } set { PlayerPrefs.SetInt("powerupCoinValues", value); } }

	///utility stock and gear levels
	public static int utilsResurrect { get { return PlayerPrefs.GetInt("utilsResurrect"); } set { PlayerPrefs.SetInt("utilsResurrect", value); } }
	public static int utilsAhead1000 { get { return PlayerPrefs.GetInt("utilsAhead1000"); } set { PlayerPrefs.SetInt("utilsAhead1000", value); } }
	public static int utilsAhead2500 { get { return PlayerPrefs.GetInt("utilsAhead2500"); } set { PlayerPrefs.SetInt("utilsAhead2500", value); } }
	/// <summary>
	/// BuyGear and GearMaxLevel check these three levels against 1 and 5.
	/// </summary>
	public static int utilsHelmet { get { return PlayerPrefs.GetInt("utilsHelmet"); } set { PlayerPrefs.SetInt("utilsHelmet", value); } }
	public static int utilsShield { get { return PlayerPrefs.GetInt("utilsShield"); } set { PlayerPrefs.SetInt("utilsShield", value); } }
	public static int utilsBoots { get { return PlayerPrefs.GetInt("utilsBoots"); } set { PlayerPrefs.SetInt("utilsBoots", value); } }

	///on until set; the character store sets a level-0 item's flag off when it shows its row, so
	///gear bought after that starts off until the player turns it on
	public static bool isUtilsHelmetEquipied { get { return getBool("isUtilsHelmetEquipied", true); } set { setBool("isUtilsHelmetEquipied", value); } }
	/// <summary>
	/// Unset reads as true through getBool's default, so only an explicit false turns an item off.
	/// </summary>
	public static bool isUtilsShieldEquipied { get { return getBool("isUtilsShieldEquipied", true); } set { setBool("isUtilsShieldEquipied", value); } }
	public static bool isUtilsBootsEquipied { get { return getBool("isUtilsBootsEquipied", true); } set { setBool("isUtilsBootsEquipied", value); } }

	public static bool isReviewed { get { return getBool("isReviewed", false); } set { setBool("isReviewed", value); } }
	public static bool lastTimeHaveSentAchievement { get { return getBool("lastTimeHaveSentAchievement", false); } set { setBool("lastTimeHaveSentAchievement", value); } }

	///settings, 0 to 1
	public static float settingsMusicVolume { get { return PlayerPrefs.GetFloat("settingsMusicVolume", 1f); } set { PlayerPrefs.SetFloat("settingsMusicVolume", value); } }
	public static float settingsSoundVolume { get { return PlayerPrefs.GetFloat("settingsSoundVolume", 1f); } set { PlayerPrefs.SetFloat("settingsSoundVolume", value); } }
	/// <summary>
	/// InputController lerps the swipe length from 0.2 to 0.04 of the shorter screen side by this
	/// value. The default 0.5 gives 0.12, for example 86.4 pixels on a 720-pixel side.
	/// </summary>
	public static float settingsSensitivity { get { return PlayerPrefs.GetFloat("settingsSensitivity", 0.5f); } set { PlayerPrefs.SetFloat("settingsSensitivity", value); } }

	///dates as DateTime.ToString()
	public static string firstTimeLoginDate { get { return PlayerPrefs.GetString("firstTimeLoginDate", string.Empty); } set { PlayerPrefs.SetString("firstTimeLoginDate", value); } }
	/// <summary>
	/// Empty means never set, and callers see that before any parse.
	/// </summary>
	public static string nextCollectStampTime { get { return PlayerPrefs.GetString("nextCollectStampTime", string.Empty); } set { PlayerPrefs.SetString("nextCollectStampTime", value); } }
	public static string nextReviewTime { get { return PlayerPrefs.GetString("nextReviewTime", string.Empty); } set { PlayerPrefs.SetString("nextReviewTime", value); } }

	///daily bonus stamps collected so far
	public static int dailyStampCount { get { return PlayerPrefs.GetInt("dailyStampCount"); } set { PlayerPrefs.SetInt("dailyStampCount", value); } }

	public static PlayerController.playerCharacters currentCharacter
	{
		get
		{
			// Unset means penguin. The value is stored as the enum's int, so reordering
			// playerCharacters changes the saved choice.
			return (PlayerController.playerCharacters)PlayerPrefs.GetInt("currentCharacter", (int)PlayerController.playerCharacters.penguin);
		}
		set
		{
			PlayerPrefs.SetInt("currentCharacter", (int)value);
		}
	}

	public static void setCharacterUnlocked(PlayerController.playerCharacters character, bool unlocked)
	{
		// The key uses the enum member's name, for example "characterUnlocked_penguin", so
		// renaming a member loses its unlock.
		setBool("characterUnlocked_" + character, unlocked);
	}

	public static bool isCharacterUnlocked(PlayerController.playerCharacters character)
	{
		// Every character, the default one included, reads locked until set. The UnlockCharacter
		// mission counts these flags against a target of 2.
		return getBool("characterUnlocked_" + character, false);
	}

	public static bool getMission(MissionsController.MissionList mission)
	{
		// The key uses the mission's number, for example "mission_5" for CoinsInRun100, so
		// inserting or reordering MissionList values moves saved ticks onto other missions.
		return getBool("mission_" + (int)mission, false);
	}

	public static void setMission(MissionsController.MissionList mission, bool achieved)
	{
		setBool("mission_" + (int)mission, achieved);
	}

	/// <summary>
	/// The first mission not achieved yet, in list order; NONE when all are.
	/// </summary>
	public static MissionsController.MissionList getNextMission()
	{
		// Returns the earliest unachieved mission even when later ones are done. With 0 and 1
		// achieved and 2 not, the result is Distance2500.
		for (int i = 0; i < (int)MissionsController.MissionList.NONE; i++)
		{
			if (!getMission((MissionsController.MissionList)i))
			{
				return (MissionsController.MissionList)i;
			}
		}
		return MissionsController.MissionList.NONE;
	}

	public static int getAchievedMissionCount()
	{
		int count = 0;
		// NONE is 34, so the count runs from 0 to 34.
		for (int i = 0; i < (int)MissionsController.MissionList.NONE; i++)
		{
			if (getMission((MissionsController.MissionList)i))
			{
				count++;
			}
		}
		return count;
	}

	///road tutorials already shown
	public static bool getTutorialDone(int index)
	{
		return getBool("tutorialDone_" + index, false);
	}

	public static void setTutorialDone(int index, bool done)
	{
		setBool("tutorialDone_" + index, done);
	}

	private static bool getBool(string key, bool defaultValue)
	{
		// Only a stored 1 reads true; any other stored int, such as 2, reads false. The default is
		// mapped to 1 or 0 so that an unset key returns it unchanged.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	private static void setBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
