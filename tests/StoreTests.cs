/*
 * Exercises the title's character store, in-app purchase screen, vendor credits and daily bonus
 * through Host commands, with PlayerData set before the scene starts by Play.Start's callback.
 * Store checks find UI objects by name and read their labels and sprites. Switches on GoogleIAB
 * and Muneris are turned on only inside try/finally, so later tests find them off again. Daily
 * bonus tests move the next collect stamp 60 s into the past so the bonus dialog opens on start.
 */
using System;
using UnityEngine;
using Xunit;
using C = PlayerController.playerCharacters;
using S = GameController.gameState;

/// <summary>Character store, IAP and daily bonus: each job from the title, then the rules they rest on.</summary>
public class StoreTests
{
	static GameController G { get { return Play.Game; } }

	static string Status(Host host, C character)
	{
		// Reads the status label of the store entry named char_ plus the character.
		return Host.Find("char_" + character).GetComponent<StoreCharacter>().uiLabel_Status.text;
	}

	[Fact]
	public void CharacterStoreSelectsBuysOrAsksForCoins()
	{
		// 6000 coins are enough for the 5,000 lizard but, once it is bought, not for the panda.
		Host host = Play.Start(() => { PlayerData.availableCoins = 6000; PlayerData.utilsHelmet = 1; });
		host.Run("click CharacterStore", "wait 1");
		Assert.Equal(S.characterStore, G.currentGameState);
		foreach (C c in Enum.GetValues(typeof(C))) Assert.NotNull(Host.Find("char_" + c));
		Assert.Equal("Selected", Status(host, C.penguin));
		Assert.Equal("5,000", Status(host, C.lizard));
		UpgradeBtnController helmet = Host.Find("Gear_Helmet").GetComponent<UpgradeBtnController>();
		// The helmet icon follows the current character and the helmet level.
		Assert.Equal("Penguin_Helmet_1", helmet.uis_itemIcon.spriteName);

		host.Run("click char_lizard", "wait 0.1");
		// 6000 - 5000 = 1000 after buying the lizard.
		Assert.Equal(1000, PlayerData.availableCoins);
		Assert.True(PlayerData.isCharacterUnlocked(C.lizard));
		Assert.Equal(C.lizard, PlayerData.currentCharacter);
		Assert.Equal("Selected", Status(host, C.lizard));
		Assert.Equal("Owned", Status(host, C.penguin));
		Assert.Equal("Lizard_Helmet_1", helmet.uis_itemIcon.spriteName);

		host.Run("click char_panda", "wait 1");
		// An unaffordable character opens the not enough coins screen and leaves coins and locks
		// unchanged.
		Assert.Equal(S.notEnoughCoins, G.currentGameState);
		Assert.False(PlayerData.isCharacterUnlocked(C.panda));
		Assert.Equal(1000, PlayerData.availableCoins);

		// Selecting characters already owned charges nothing.
		host.Run("click ToPreviousState", "wait 1", "click char_penguin", "wait 0.1", "click char_lizard", "wait 0.1");
		Assert.Equal(S.characterStore, G.currentGameState);
		Assert.Equal(C.lizard, PlayerData.currentCharacter);
		Assert.Equal(1000, PlayerData.availableCoins);
	}

	[Theory]
	[InlineData("BackMenuFromCharacterStore", S.startMenu)]
	[InlineData("CharStoreToStart", S.playing)]
	public void LeavingTheCharacterStoreRunsTheChosenCharacter(string button, S state)
	{
		Host host = Play.Start(() => PlayerData.setCharacterUnlocked(C.rabbit, true));
		host.Run("click CharacterStore", "wait 1", "click char_rabbit", "wait 0.1", "click " + button, "wait 1.5");
		Assert.Equal(state, G.currentGameState);
		Assert.Equal(C.rabbit, G.playerController.playerCharacter);
		// Leaving either way destroys the store UI.
		Assert.False(Host.Find("ui_CHARACTERSTORE"));
	}

	[Fact]
	public void IAPListsPacksAndAddsCoinsOnlyWhenPaid()
	{
		Host host = Play.Start(() => PlayerData.availableCoins = 100);
		host.Run("click IAP", "wait 1");
		Assert.Equal(S.IAP, G.currentGameState);
		string show = host.Show();
		Assert.Contains("pack_coins_5000: 5,000 - US$0.99", show);
		Assert.Contains("pack_coins_80000: 80,000 - US$9.99", show);
		Assert.False(Host.Find("OfferWall"));

		host.Run("click pack_coins_5000", "wait 0.1");
		// An unpaid purchase adds no coins.
		Assert.Equal(100, PlayerData.availableCoins);
		try
		{
			GoogleIAB.setPurchasesPaid(true);
			host.Run("click pack_coins_12000", "wait 0.1");
			// 100 + 12000 = 12100 once purchases are paid.
			Assert.Equal(12100, PlayerData.availableCoins);
		}
		finally { GoogleIAB.setPurchasesPaid(false); }

		host.Run("click ToPreviousState", "wait 1");
		Assert.Equal(S.startMenu, G.currentGameState);
		try
		{
			Muneris.offersAvailable = true;
			host.Run("click IAP", "wait 1");
			// The offer wall appears only when offers are available.
			Assert.True(Host.Find("OfferWall"));
		}
		finally { Muneris.offersAvailable = false; }
	}

	[Fact]
	public void VendorCreditsAddCoinsWithAnAlert()
	{
		Muneris.QueueVendorCredits(250);
		Host host = Play.Start(() => PlayerData.availableCoins = 100);
		// Credits queued before start are granted during start: 100 + 250 = 350.
		Assert.Equal(350, PlayerData.availableCoins);
		Assert.Equal("You received 250 coins!", Muneris.alertMessage);
		Muneris.AnswerAlert(0);

		host.Run("app pause", "app resume");
		// A pause and resume with nothing queued adds no coins and raises no alert.
		Assert.Equal(350, PlayerData.availableCoins);
		Assert.Null(Muneris.alertMessage);
		Muneris.QueueVendorCredits(40);
		host.Run("app pause", "app resume");
		// Credits queued later are granted on resume: 350 + 40 = 390.
		Assert.Equal(390, PlayerData.availableCoins);
		Assert.Equal("You received 40 coins!", Muneris.alertMessage);
		Muneris.AnswerAlert(0);
	}

	[Fact]
	public void DailyBonusOpensOnceDueAndCollectingGrantsTheGiftOnce()
	{
		Host host = Play.Start(() => PlayerData.nextCollectStampTime = TimeManager.GetTargetDateTime(-60).ToString());
		Assert.Equal(S.dailyBonus, G.currentGameState);
		string show = host.Show();
		Assert.Contains("day_1: 500 Coins", show);
		Assert.Contains("day_5: 3000 Coins", show);
		Assert.Contains("uiLabel_TodayGift: 500 Coins", show);

		// The second Collect, MainMenu and escape during collecting do nothing; the gift is paid
		// once.
		host.Run("click Collect", "click Collect", "click MainMenu", "key escape");
		Assert.Equal(S.dailyBonus, G.currentGameState);
		Assert.True(G.dailyBonusController.gettingBonus);
		Assert.Equal(500, PlayerData.availableCoins);
		Assert.Equal(1, PlayerData.dailyStampCount);
		double left = TimeManager.GetRemainingTime(DateTime.Parse(PlayerData.nextCollectStampTime));
		// The next stamp is set about a day ahead, within 60 s of 86400 s.
		Assert.InRange(left, 86400 - 60, 86400);

		host.Run("wait 2");
		Assert.Equal(S.startMenu, G.currentGameState);
		Assert.False(G.dailyBonusController.gettingBonus);
		// After 2 s the dialog closes to the title and the coins stay at 500.
		Assert.Equal(500, PlayerData.availableCoins);
	}

	[Theory]
	[InlineData(1, 0, 1, 0)]
	[InlineData(3, 0, 0, 1)]
	[InlineData(5, 500, 0, 0)]
	public void DailyGiftFollowsTheDayOfTheCycle(int stamps, int coins, int resurrects, int headStarts)
	{
		Host host = Play.Start(() => { PlayerData.nextCollectStampTime = TimeManager.GetTargetDateTime(-60).ToString(); PlayerData.dailyStampCount = stamps; });
		host.Run("click Collect", "wait 2");
		Assert.Equal(S.startMenu, G.currentGameState);
		// With 1 earlier stamp the gift is one resurrect, with 3 one head start, with 5 it is 500
		// coins.
		Assert.Equal(coins, PlayerData.availableCoins);
		Assert.Equal(resurrects, PlayerData.utilsResurrect);
		Assert.Equal(headStarts, PlayerData.utilsAhead1000);
	}
}
