/*
 * Drives the game through a scripted Host with text commands such as click, wait, slide, key, menu
 * and app, then checks the game state, saved PlayerData figures, the text dump from Show and the
 * captured log. Most tests begin with Play.Start, which can take a callback that seeds saved
 * progress before the title appears; Play.Game then gives the running GameController and its
 * screens. The helpers read the current state, find a screen under the UI root, fetch a component
 * by object name and collect Debug log lines while an action runs. Static objects such as the
 * Facebook instance outlive a test, so the test that can log in logs out again in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using S = GameController.gameState;

/// <summary>Menus, settings, stats, the stores, the editor menu, the pool screen, CameraSlider and ArrayHelper.</summary>
public class MenuTests
{
	/// <summary>
	/// Read from Play.Game on every access, so it follows a game started again later in the same
	/// test.
	/// </summary>
	static S State { get { return Play.Game.currentGameState; } }

	/// <summary>A screen object by name, shown or hidden.</summary>
	static GameObject ScreenObj(string name)
	{
		// Only objects whose direct parent is named UI count. When several live objects share the
		// name, the last one is taken. LINQ's Last throws if nothing matches, which fails the test
		// at once.
		return Engine.LiveObjects().Last(go => go.name == name && go.transform.parent != null && go.transform.parent.name == "UI");
	}

	/// <summary>
	/// Host.Find is static, so it searches whatever game is running, not one particular host.
	/// </summary>
	static T Part<T>(string name) where T : Component { return Host.Find(name).GetComponent<T>(); }

	/// <summary>
	/// The handler is on Debug.onLog only while act runs; the finally removes it even when act
	/// throws, so the list stops growing once Log returns.
	/// </summary>
	static List<string> Log(Action act)
	{
		List<string> lines = new List<string>();
		Action<string> add = lines.Add;
		Debug.onLog += add;
		try { act(); } finally { Debug.onLog -= add; }
		return lines;
	}

	/// <summary>
	/// Each row gives the title button, the name of the screen object, the state that button leads
	/// to and the command that returns to the title.
	/// </summary>
	[Theory]
	[InlineData("Options", "ui_OPTIONS", S.options, "click MainMenu")]
	[InlineData("Mission", "ui_MISSIONS", S.missions, "click MainMenu")]
	[InlineData("Store", "ui_STORE", S.store, "click MainMenu")]
	[InlineData("IAP", "ui_IAP", S.IAP, "click ToPreviousState")]
	[InlineData("Facebook", "ui_FACEBOOK", S.facebookList, "click MainMenu")]
	[InlineData("CharacterStore", "ui_CHARACTERSTORE", S.characterStore, "click BackMenuFromCharacterStore")]
	[InlineData("LeaderBoard", "ui_LEADERBOARD", S.leaderboard, "key escape")]
	public void TitleButtonOpensScreenAndBackReturns(string button, string screen, S state, string back)
	{
		Host host = Play.Start();
		try
		{
			host.Run("click " + button, "wait 1");
			Assert.Equal(state, State);
			Assert.False(Play.Game.ui_TITLE.active);
			// The leaderboard row expects its screen object to stay inactive; every other row
			// expects it shown.
			Assert.Equal(state != S.leaderboard, ScreenObj(screen).active);
			// While another screen is up, the title's start button can't be clicked: Command
			// returns text that starts with "nothing to click" instead of failing the run.
			Assert.StartsWith("nothing to click", host.Command("click TapToStart"));

			host.Run(back, "wait 1");
			Assert.Equal(S.startMenu, State);
			Assert.True(Play.Game.ui_TITLE.active);
			// activeInHierarchy also counts a screen that is hidden only through a parent.
			Assert.False(ScreenObj(screen).activeInHierarchy);
			// After going back, the dump of what is shown must not name the character store or its
			// penguin, so those objects were hidden as well as the state changed.
			Assert.DoesNotContain("ui_CHARACTERSTORE", host.Show());
			Assert.DoesNotContain("char_penguin", host.Show());
			Assert.Equal(0, Engine.errorCount);
		}
		finally { Facebook.instance.logout(); }
	}

	[Fact]
	public void StatsRevealEachSavedFigureInTurnAndBackGoesToOptions()
	{
		Host host = Play.Start(() =>
		{
			PlayerData.highestScore = 1234;
			PlayerData.totalGames = 7;
			PlayerData.totalCoins = 950;
			PlayerData.totalDistance = 4200;
		});
		// After 1.2 s on the stats screen only the first figure is revealed; three more seconds
		// reveal them all.
		host.Run("click Options", "wait 1", "click Stats", "wait 1.2");
		StatsDisplay stats = Play.Game.ui_STATS.GetComponentInChildren<StatsDisplay>();
		Assert.True(stats.highestScore.enabled);
		Assert.False(stats.totalGames.enabled);

		host.Run("wait 3");
		string shown = host.Show();
		// The best score is zero-padded to eight digits (1234 gives 00001234), and the distance
		// gets an "m" suffix (4200 gives 4200m).
		Assert.Contains("StatsDisplay/highestScore: 00001234", shown);
		Assert.Contains("StatsDisplay/totalGames: 7", shown);
		Assert.Contains("StatsDisplay/totalCoins: 950", shown);
		Assert.Contains("StatsDisplay/totalDistance: 4200m", shown);

		// Escape on stats goes back to options, not to the title.
		host.Run("key escape", "wait 1");
		Assert.Equal(S.options, State);
		Assert.False(Play.Game.ui_STATS.active);
	}

	[Fact]
	public void EscapeOnTitleAsksToQuitByDaysSinceFirstLoginAndQuitsOnlyOnConfirm()
	{
		// GetTargetDateTime takes an offset in seconds, as the 86400 per day further down shows,
		// so the first login here was one second ago and the quit alert names the daily bonus.
		Host host = Play.Start(() => PlayerData.firstTimeLoginDate = TimeManager.GetTargetDateTime(-1).ToString());
		host.Run("key escape");
		Assert.Equal("Come back tomorrow for your daily bonus!", Muneris.alertMessage);
		Assert.Equal(new[] { "Quit", "Cancel" }, Muneris.alertButtons);
		// Cancel leaves the game running on the title.
		host.Run("click Cancel", "wait 0.1");
		Assert.False(Engine.quitRequested);
		Assert.Equal(S.startMenu, State);

		// A first login a second more than three days ago gives the plain quit question, and Quit
		// then asks the engine to quit.
		PlayerData.firstTimeLoginDate = TimeManager.GetTargetDateTime(-3 * 86400 - 1).ToString();
		host.Run("key escape");
		Assert.Equal("Do you really want to quit?", Muneris.alertMessage);
		host.Run("click Quit");
		Assert.True(Engine.quitRequested);
	}

	[Theory]
	[InlineData("click Options", S.startMenu)]
	[InlineData("click CharacterStore", S.startMenu)]
	[InlineData("click Store|click ui_STORE/IAP", S.store)]
	public void EscapeGoesBackAsCheckBackBtnClickedSays(string path, S back)
	{
		Host host = Play.Start();
		// The path holds commands separated by '|', each followed by a one second wait, and escape
		// must land in the state named by back. Escape from the IAP screen opened from the store
		// goes back to the store, not to the title.
		foreach (string c in path.Split('|')) host.Run(c, "wait 1");
		host.Run("key escape", "wait 1");
		Assert.Equal(back, State);
		// No row may leave the character store or the IAP screen shown after going back.
		Assert.False(Play.Game.characterShopController.go_CharacterStore.active);
		Assert.False(Play.Game.ui_IAP.active);
	}

	[Fact]
	public void EscapeResumesPauseDeclinesTheContinueAndIsIgnoredOnMissionReport()
	{
		Host host = Play.Start();
		// Escape while paused resumes the run instead of leaving it.
		host.Run("click TapToStart", "wait 2", "click Pause", "wait 1", "key escape", "wait 0.1");
		Assert.Equal(S.playing, State);
		// At most 60 half-second waits (30 s of game time) for the runner to die. The loop doesn't
		// fail by itself; the assertion after it fails if the offer never came.
		for (int i = 0; i < 60 && State != S.askForContinue; i++) host.Run("wait 0.5");
		// declining the continue ends the run on the report, which banks it
		host.Run("key escape", "wait 2");
		Assert.Equal(S.missionReport, State);
		// totalGames of 1 shows that declining the continue counted the run.
		Assert.Equal(1, PlayerData.totalGames);
		// A further escape on the report changes nothing.
		host.Run("key escape", "wait 1");
		Assert.Equal(S.missionReport, State);
		Assert.True(Play.Game.ui_MISSIONREPORT.active);
	}

	[Fact]
	public void PopupDropsGuiEventsUntilClosed()
	{
		// the review prompt comes up on the report of the fourth game; rating it shows the popup
		Host host = Play.Start(() => PlayerData.totalGames = 3);
		host.Run("click TapToStart", "wait 2");
		for (int i = 0; i < 60 && State != S.askForContinue; i++) host.Run("wait 0.5");
		host.Run("click MissionReport", "wait 1", "click Rate", "wait 0.1");
		Assert.True(PlayerData.isReviewed);
		Assert.Contains("PopUpText: Thank you for your support!", host.Show());
		// With the popup open, the GameOver click has no effect and the state stays on the report.
		host.Run("click GameOver", "wait 1");
		Assert.Equal(S.missionReport, State);

		// Once ClosePopUp closes the popup, the GameOver click in the same run of commands goes
		// through.
		host.Run("click ClosePopUp", "click GameOver", "wait 1");
		Assert.False(Play.Game.ui_POPUP.active);
		Assert.Equal(S.gameOver, State);
	}

	[Fact]
	public void SettingsSlidersSaveApplyAndShowAfterRestart()
	{
		// Both starts use the same save folder, so the second start reads what the first one
		// saved.
		string save = Play.NewSave();
		Host host = Play.Start(save: save);
		host.Run("click Options", "wait 1", "slide MusicVolume 0.3", "slide SoundVolume 0.4", "slide Sensitivity 0.7");
		Assert.Equal(0.3f, PlayerData.settingsMusicVolume);
		// The music volume reaches the game's audio source as soon as the slider moves.
		Assert.Equal(0.3f, Play.Game.audio.volume);
		Assert.Equal(0.4f, PlayerData.settingsSoundVolume);
		Assert.Equal(0.7f, PlayerData.settingsSensitivity);

		host = Play.Start(save: save);
		Assert.Equal(0.3f, Play.Game.audio.volume);
		host.Run("click Store", "wait 1");
		// After the restart the saved sound volume is on a store button's AudioSource, and the
		// sliders open at the saved values.
		Assert.Equal(0.4f, Part<AudioSource>("Store_Magnet").volume);
		host.Run("click MainMenu", "wait 1", "click Options", "wait 1");
		Assert.Equal(0.3f, Part<UISlider>("MusicVolume").sliderValue);
		Assert.Equal(0.4f, Part<UISlider>("SoundVolume").sliderValue);
		Assert.Equal(0.7f, Part<UISlider>("Sensitivity").sliderValue);
	}

	[Fact]
	public void OptionsButtonsOpenPagesAndFacebookLogsInAndOut()
	{
		Host host = Play.Start();
		host.Run("click Options", "wait 1");
		// Support and MoreGames open no screen, so they are checked through the log lines they
		// write.
		List<string> log = Log(() => host.Run("click ui_OPTIONS/Support", "click ui_OPTIONS/MoreGames"));
		Assert.Contains("Muneris: customer support", log);
		Assert.Contains("Muneris: more apps", log);

		// The same button logs in and logs out, and its label names what the next click will do.
		host.Run("click LoginFacebook", "wait 1");
		Assert.True(SocialNetworkingController.IsLoggedIn());
		Assert.Contains("LoginFacebook/uiLabel_BtnWording: Logout Facebook", host.Show());
		host.Run("click LoginFacebook", "wait 1.5");
		Assert.False(SocialNetworkingController.IsLoggedIn());
		Assert.Contains("LoginFacebook/uiLabel_BtnWording: Login Facebook", host.Show());
	}

	[Fact]
	public void PowerupClicksClimbTheLadderToFive()
	{
		Host host = Play.Start(() =>
		{
			PlayerData.availableCoins = 41000;
		});
		// 41000 coins buy level 1 of the magnet for 1000, leaving 40000. The cost label then shows
		// the next price, 3000.
		host.Run("click Store", "wait 1", "click Store_Magnet", "wait 0.1");
		Assert.Equal(1, PlayerData.powerupMagnet);
		Assert.Equal(40000, PlayerData.availableCoins);
		// Level marks exist only up to the current level: power1_B is found, power2_B is not.
		Assert.True(Host.Find("Store_Magnet/power1_B") != null);
		Assert.Null(Host.Find("Store_Magnet/power2_B"));
		Assert.Contains("Store_Magnet/costLabel: 3000", host.Show());
		Assert.Contains("Store_Magnet/currentDescLabel: magnet_100", host.Show());

		// From level 1, four upgrades reach the maximum of 5 and cost 40000 − 1000 = 39000 in all.
		// The fifth click is at the maximum and charges nothing.
		for (int i = 0; i < 5; i++) host.Run("click Store_Magnet");
		host.Run("wait 0.1");
		Assert.Equal(5, PlayerData.powerupMagnet);
		Assert.Equal(1000, PlayerData.availableCoins);
		Assert.True(Host.Find("Store_Magnet/power5_B") != null);
		// At the maximum the cost label shows 0000 and the description reads Maximum; the mega
		// coin powerup is untouched.
		Assert.Contains("Store_Magnet/costLabel: 0000", host.Show());
		Assert.Contains("Store_Magnet/upgradeDescLabel: Maximum", host.Show());
		Assert.Equal(0, PlayerData.powerupMegaCoin);
	}

	[Theory]
	[InlineData("click Store|click Store_Magnet", S.store)]
	[InlineData("click Store|click Store_Ahead2500", S.store)]
	[InlineData("click CharacterStore|click Helmet_Upgrade", S.characterStore)]
	public void ShortOfCoinsOpensNotEnoughThenIAPThenBack(string path, S from)
	{
		// 900 coins are too few for every item that the rows try to buy.
		Host host = Play.Start(() =>
		{
			PlayerData.availableCoins = 900;
		});
		foreach (string c in path.Split('|')) host.Run(c, "wait 1");
		Assert.Equal(S.notEnoughCoins, State);
		Assert.True(Play.Game.ui_NOTENOUGHCOINS.active);
		Assert.Equal(900, PlayerData.availableCoins);
		// The sum of the three counts is zero, so none of the items was granted, whichever row
		// runs.
		Assert.Equal(0, PlayerData.powerupMagnet + PlayerData.utilsAhead2500 + PlayerData.utilsHelmet);

		host.Run("click ui_NOTENOUGHCOINS/IAP", "wait 1");
		Assert.Equal(S.IAP, State);
		Assert.False(Play.Game.ui_NOTENOUGHCOINS.active);
		// ToPreviousState returns to the screen where the purchase was tried, not to the
		// not-enough-coins screen.
		host.Run("click ToPreviousState", "wait 1");
		Assert.Equal(from, State);
		Assert.False(Play.Game.ui_IAP.active);
	}

	[Fact]
	public void UtilityClickBuysOneMoreAtItsPrice()
	{
		Host host = Play.Start(() =>
		{
			PlayerData.availableCoins = 40000;
		});
		// Each click buys one more at 15000, so two clicks leave 40000 − 2 × 15000 = 10000, and
		// the quantity shows two digits, 02.
		host.Run("click Store", "wait 1", "click Store_Ahead2500", "click Store_Ahead2500", "wait 0.1");
		Assert.Equal(40000 - 2 * 15000, PlayerData.availableCoins);
		Assert.Equal(2, PlayerData.utilsAhead2500);
		Assert.Contains("Store_Ahead2500/quantity: 02", host.Show());
	}

	[Fact]
	public void GearRowUpgradesEquipsAndShowsInfoWithCharacterSprites()
	{
		Host host = Play.Start(() =>
		{
			PlayerData.availableCoins = 5000;
			PlayerData.utilsShield = 5;
			PlayerData.setCharacterUnlocked(PlayerController.playerCharacters.panda, true);
			PlayerData.currentCharacter = PlayerController.playerCharacters.panda;
		});
		// With 5000 coins, shield already at 5 and boots never bought: Boots_Enable leaves the
		// boots off, Shield_Upgrade at its maximum charges nothing, and Helmet_Upgrade costs 1000,
		// leaving 4000.
		host.Run("click CharacterStore", "wait 1", "click Boots_Enable", "click Shield_Upgrade", "click Helmet_Upgrade");
		UpgradeBtnController helmet = Part<UpgradeBtnController>("Gear_Helmet");
		Assert.Equal(1, PlayerData.utilsHelmet);
		Assert.Equal(4000, PlayerData.availableCoins);
		// The helmet icon uses the current character's sprite for level 1, and the next price is
		// shown with a thousands separator, as 3,000.
		Assert.Equal("Panda_Helmet_1", helmet.uis_itemIcon.spriteName);
		Assert.Equal("UI_Boots_locked", Part<UpgradeBtnController>("Gear_Boots").uis_itemIcon.spriteName);
		Assert.Contains("Gear_Helmet/uiLabel_ItemPrice: 3,000", host.Show());
		Assert.Contains("Gear_Boots/uiLabel_ItemOnOff: Off", host.Show());
		Assert.Contains("Gear_Shield/uiLabel_ItemPrice: Max Lv", host.Show());
		Assert.Equal(5, PlayerData.utilsShield);

		Assert.Contains("Gear_Helmet/uiLabel_ItemOnOff: Off", host.Show());

		// Helmet_Enable toggles: the first click equips it and switches the sprite and label to
		// on, the second takes it off again.
		host.Run("click Helmet_Enable");
		Assert.True(PlayerData.isUtilsHelmetEquipied);
		Assert.Equal("UI_button_h_on", helmet.uis_ItemOnOff.spriteName);
		Assert.Contains("Gear_Helmet/uiLabel_ItemOnOff: On", host.Show());
		host.Run("click Helmet_Enable");
		Assert.False(PlayerData.isUtilsHelmetEquipied);

		// Helmet_Info also toggles, showing the description and then hiding it.
		host.Run("click Helmet_Info", "wait 1");
		Assert.True(helmet.uiLabel_InfoDesc.enabled);
		Assert.Contains("Gear_Helmet/uiLabel_InfoDesc: hat_desc", host.Show());
		host.Run("click Helmet_Info");
		Assert.False(helmet.uiLabel_InfoDesc.enabled);

		// a row of fewer icon names is at its max sooner, and is not charged there
		Part<UpgradeBtnController>("Gear_Shield").itemIconName = new[] { "UI_Shield_locked", "Shield_1" };
		// With two icon names, level 1 is already the row's maximum, so the click neither charges
		// the 4000 coins nor raises the level.
		PlayerData.utilsShield = 1;
		host.Run("click Shield_Upgrade");
		Assert.Equal(4000, PlayerData.availableCoins);
		Assert.Equal(1, PlayerData.utilsShield);
	}

	[Fact]
	public void EditorMenuAddsCoinsAndDeletesSaves()
	{
		Host host = Play.Start();
		// Add Coins on a fresh save gives 50000; Delete All Saves empties the coins and the daily
		// stamp time.
		host.Run("menu Add Coins");
		Assert.Equal(50000, PlayerData.availableCoins);
		host.Run("menu Delete All Saves");
		Assert.Equal(0, PlayerData.availableCoins);
		Assert.Equal(string.Empty, PlayerData.nextCollectStampTime);
	}

	[Fact]
	public void PoolSceneGetAndRelChangeCounters()
	{
		Host host = Play.Start("Test_Pool");
		// In the pool scene with a limit of 10, two GETs and one REL leave 1 in use and 9 free.
		host.Run("click GET", "click GET", "click REL");
		Assert.Equal(new[] { "MAX:10", "USE:1", "FRE:9" }, GUI.labels);

		// Eleven GETs stop at 10 in use and 0 free, and eleven RELs stop at 0 in use, so the
		// counters never pass the limit or go below zero.
		for (int i = 0; i < 11; i++) host.Run("click GET");
		Assert.Equal(new[] { "MAX:10", "USE:10", "FRE:0" }, GUI.labels);
		for (int i = 0; i < 11; i++) host.Run("click REL");
		Assert.Equal(new[] { "MAX:10", "USE:0", "FRE:10" }, GUI.labels);
	}

	[Fact]
	public void ScrollBarDragsCameraByChangeTimesFactor()
	{
		Host host = Play.Start();
		// The camera moves by the change in the scrollbar value times a factor: 0 to 0.5 puts it
		// at −50, then 0.5 to 0.2 moves it by +30 to −20, so the factor works out to −100.
		host.Run("click Mission", "wait 1", "slide MissionsScrollBar 0.5");
		Transform cam = Play.Game.uiDraggableCam_Missions.transform;
		Assert.Equal(-50f, cam.localPosition.y, 3);
		host.Run("slide MissionsScrollBar 0.2");
		Assert.Equal(-20f, cam.localPosition.y, 3);
	}

	[Fact]
	public void ArrayHelperComparesByTextAndResizes()
	{
		// Elements are compared as text, so 1 and "1" are equal, and arrays of different lengths
		// are not.
		Assert.True(ArrayHelper.AreEqual(new object[] { 1, "a" }, new object[] { "1", "a" }));
		Assert.False(ArrayHelper.AreEqual(new object[] { 1, "a" }, new object[] { 1, "b" }));
		Assert.False(ArrayHelper.AreEqual(new object[] { 1 }, new object[] { 1, 2 }));

		// ReDimPreserve keeps the leading elements, fills new slots with the default (0 for int)
		// and drops the tail when shrinking.
		int[] grown = (int[])ArrayHelper.ReDimPreserve(new[] { 4, 5 }, 3);
		Assert.Equal(new[] { 4, 5, 0 }, grown);
		Assert.Equal(new[] { 4 }, (int[])ArrayHelper.ReDimPreserve(new[] { 4, 5 }, 1));

		string[] input = { "a", "b", "c" };
		// RemoveElement returns a copy one shorter, and it also shifts later elements left in the
		// input array, whose last slot ends up repeated: a, c, c.
		Assert.Equal(new[] { "a", "c" }, (string[])ArrayHelper.RemoveElement(input, 1));
		Assert.Equal(new[] { "a", "c", "c" }, input);
		Assert.Equal(new[] { "a", "b" }, (string[])ArrayHelper.RemoveElement(new[] { "a", "b", "c" }, 2));
	}
}
