using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Watches the missions. The run missions (distance, coins, score, powerups, stumbles, stars,
/// utilities) are checked every frame of a run from the figures GameController exposes; the others
/// (upgrades, gear, coins owned, games played, characters) once at run start from the saved
/// progress. A mission is achieved once and for good.
/// </summary>
public class MissionsController : MonoBehaviour
{
	/// <summary>
	/// The run missions come first; from UpgradePowerup on they read saved progress only.
	/// GoogleGameController and MissionDisplay cast 0 to 33 to this enum, so keep the values
	/// gapless.
	/// </summary>
	public enum MissionList
	{
		Distance500 = 0,
		Distance1000,
		Distance2500,
		Distance5000,
		Distance10000,
		CoinsInRun100,
		CoinsInRun300,
		CoinsInRun750,
		CoinsInRun1500,
		Score10000,
		Score50000,
		Score150000,
		Score500000,
		Powerups3,
		Powerups8,
		Powerups15,
		Stumble3Times,
		Distance2000NoStumble,
		StarLevel1,
		StarLevel2,
		StarLevel3,
		UseResurrect,
		UseHeadStart,
		Distance3000NoHeadStart,
		UpgradePowerup,
		PowerupMaxLevel,
		BuyGear,
		GearMaxLevel,
		OwnCoins10000,
		OwnCoins50000,
		PlayGames10,
		PlayGames50,
		PlayGames100,
		UnlockCharacter,
		NONE
	}

	/// <summary>
	/// Per mission, indexed by its value: what it asks, with {0} for its target, and the target.
	/// The filled-in text is also the mission's localization key.
	/// </summary>
	private static readonly string[] missionTexts = {
		"Run {0}m in one run", "Run {0}m in one run", "Run {0}m in one run", "Run {0}m in one run", "Run {0}m in one run",
		"Collect {0} coins in one run", "Collect {0} coins in one run", "Collect {0} coins in one run", "Collect {0} coins in one run",
		"Score {0} in one run", "Score {0} in one run", "Score {0} in one run", "Score {0} in one run",
		"Collect {0} powerups in one run", "Collect {0} powerups in one run", "Collect {0} powerups in one run",
		"Stumble {0} times in one run", "Run {0}m without stumbling",
		"Reach star level {0}", "Reach star level {0}", "Reach star level {0}",
		"Use a resurrect", "Use a head start", "Run {0}m without a head start",
		"Upgrade a powerup", "Upgrade a powerup to level {0}",
		"Buy a gear item", "Upgrade a gear item to level {0}",
		"Own {0} coins", "Own {0} coins",
		"Play {0} games", "Play {0} games", "Play {0} games",
		"Unlock a new character"
	};

	private static readonly int[] missionTargets = {
		500, 1000, 2500, 5000, 10000,
		100, 300, 750, 1500,
		10000, 50000, 150000, 500000,
		3, 8, 15,
		3, 2000,
		1, 2, 3,
		1, 1, 3000,
		1, 5,
		1, 5,
		10000, 50000,
		10, 50, 100,
		2
	};

	public List<MissionList> accomplishedThisRun = new List<MissionList>();

	public static string getMissionKey(MissionList mission)
	{
		if (mission == MissionList.NONE)
		{
			return "All missions completed!";
		}
		return string.Format(missionTexts[(int)mission], missionTargets[(int)mission]);
	}

	/// <summary>
	/// Called by GameController at run start, once the run's figures are reset.
	/// </summary>
	public void checkNonGameplayMissions()
	{
		for (int i = (int)MissionList.UpgradePowerup; i < (int)MissionList.NONE; i++)
		{
			checkMission((MissionList)i, null);
		}
	}

	void Update()
	{
		GameController gameController = GameController.GetInstance();
		if (gameController.currentGameState != GameController.gameState.playing)
		{
			return;
		}

		for (int i = 0; i < (int)MissionList.UpgradePowerup; i++)
		{
			checkMission((MissionList)i, gameController);
		}
	}

	private void checkMission(MissionList mission, GameController gameController)
	{
		if (PlayerData.getMission(mission) || !isMissionDone(mission, gameController, missionTargets[(int)mission]))
		{
			return;
		}

		PlayerData.setMission(mission, true);
		accomplishedThisRun.Add(mission);
		GameController.GetInstance().unlockMission(mission);

		if (GoogleGameController.GetInstance().isAuthenticated())
		{
			PlayGameServices.unlockAchievement(GameCharSceneSetting.GetGameCharSceneSetting().getAchievementGoogleKey(mission), false);
		}
	}

	/// <summary>
	/// The run missions read gameController; the others only PlayerData.
	/// </summary>
	private static bool isMissionDone(MissionList mission, GameController gameController, int target)
	{
		switch (mission)
		{
			case MissionList.Distance500:
			case MissionList.Distance1000:
			case MissionList.Distance2500:
			case MissionList.Distance5000:
			case MissionList.Distance10000:
				return gameController.playerController.distanceTravelled >= target;

			case MissionList.CoinsInRun100:
			case MissionList.CoinsInRun300:
			case MissionList.CoinsInRun750:
			case MissionList.CoinsInRun1500:
				return gameController.currentCoins >= target;

			case MissionList.Score10000:
			case MissionList.Score50000:
			case MissionList.Score150000:
			case MissionList.Score500000:
				return gameController.currentScore >= target;

			case MissionList.Powerups3:
			case MissionList.Powerups8:
			case MissionList.Powerups15:
				return gameController.numPowerupsCollected >= target;

			case MissionList.Stumble3Times:
				return gameController.numStumbles >= target;

			case MissionList.Distance2000NoStumble:
				return gameController.numStumbles == 0 && gameController.playerController.distanceTravelled >= target;

			case MissionList.StarLevel1:
			case MissionList.StarLevel2:
			case MissionList.StarLevel3:
				return gameController.starSegmentLevel >= target;

			case MissionList.UseResurrect:
				return gameController.numResurrectUsed >= target;

			case MissionList.UseHeadStart:
				return gameController.isAheadUsed;

			case MissionList.Distance3000NoHeadStart:
				return !gameController.isAheadUsed && gameController.playerController.distanceTravelled >= target;

			case MissionList.UpgradePowerup:
			case MissionList.PowerupMaxLevel:
				return PlayerData.powerupMagnet >= target || PlayerData.powerupMegaCoin >= target
					|| PlayerData.powerupInvisibility >= target || PlayerData.powerupBoost >= target
					|| PlayerData.powerupCoinValues >= target;

			case MissionList.BuyGear:
			case MissionList.GearMaxLevel:
				return PlayerData.utilsHelmet >= target || PlayerData.utilsShield >= target || PlayerData.utilsBoots >= target;

			case MissionList.OwnCoins10000:
			case MissionList.OwnCoins50000:
				return PlayerData.availableCoins >= target;

			case MissionList.PlayGames10:
			case MissionList.PlayGames50:
			case MissionList.PlayGames100:
				return PlayerData.totalGames >= target;

			case MissionList.UnlockCharacter:
				int unlocked = 0;
				foreach (PlayerController.playerCharacters character in System.Enum.GetValues(typeof(PlayerController.playerCharacters)))
				{
					if (PlayerData.isCharacterUnlocked(character))
					{
						unlocked++;
					}
				}
				return unlocked >= target;
		}
		return false;
	}
}
