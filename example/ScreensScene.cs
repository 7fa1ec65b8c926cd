/*
 * Builds every screen of the Game scene under a UI object. Each screen is one object, stored in a
 * GameController ui_ field, with its buttons and widgets as children. Its display and hide tweens
 * sit under a shared HUD object and call GameController methods by name when they end. Buttons are
 * named after their event type or role, which is the name Host's click command looks them up by.
 * Screen widgets are created by Fill with the screen as parent, so they live and hide with it; the
 * listed screens are all hidden at the end.
 */
using System.Collections.Generic;
using UnityEngine;
using E = GuiEvents.GuiEventType;

/// <summary>The Game scene's screens: one object a screen, its buttons as children.</summary>
public static partial class Scenes
{
	private static void BuildScreens(GameController gc, GameObject root)
	{
		// The GameController's object receives every dialog callback and every MessageButton
		// message below.
		GameObject g = gc.gameObject;
		GameObject ui = Make("UI", root);
		// Dialogs go under HUD rather than under their screens, so hiding the screens at the end
		// leaves their tweens active.
		GameObject hud = Make("HUD", ui);

		// title
		GameObject title = gc.ui_TITLE = Make("ui_TITLE", ui);
		// Of the four title dialogs, only this one calls back, with disableTitleScreen once
		// hidden; a null name gives its tween no callback.
		gc.dialogInfo_TitleScreenTitle = Dialog("TitleScreenTitle", hud, g, null, "disableTitleScreen");
		gc.dialogInfo_TitleScreenBtn = Dialog("TitleScreenBtn", hud, g, null, null);
		gc.dialogInfo_TitleScreenMoreGame = Dialog("TitleScreenMoreGame", hud, g, null, null);
		gc.DialogInfo_TitleScreenTopScore = Dialog("TitleScreenTopScore", hud, g, null, null);
		gc.topScoreLabelInTitle = Label("TopScore", title);
		// Each button object is named after its event, e.g. TapToStart; Store, IAP and Privacy
		// recur on later screens, and Host.Find picks the last made of the active ones.
		foreach (E e in new[] { E.TapToStart, E.Options, E.Mission, E.Store, E.CharacterStore, E.IAP, E.Facebook, E.LeaderBoard, E.Privacy })
			Button(e, title);
		// Named Google plus the type, e.g. GoogleLeaderBoard, so they differ from the LeaderBoard
		// event button.
		foreach (GoogleGameBtnType t in new[] { GoogleGameBtnType.Login, GoogleGameBtnType.LeaderBoard, GoogleGameBtnType.Achievement })
			Add<GoogleGameBtn>("Google" + t, title).googleGameBtnType = t;
		SettingsButton(GameSettingsBtn.GameSettingBtnType.MoreGame, "MoreGames", title);

		// in game
		GameObject game = gc.ui_GAME = Make("ui_GAME", ui);
		// Only the named fields, so these blanks land under ui_GAME and show with it, e.g. at
		// Game/UI/ui_GAME/coinsLabel; labels also get UILocalizeWithFont from Blank.
		Fill(gc, game, "coinsLabel", "scoreLabel", "topScoreLabelInGame", "multiLabel", "distanceLabel", "coinsBar",
			"starBottom", "starCentre", "starTop", "utilHelmetIcon", "uiLabel_UtilHelmet", "utilShieldIcon", "uiLabel_UtilShield",
			"utilBootsIcon", "uiLabel_UtilBoots", "puMagnet", "puInvis", "puBoost", "tc_Magnet", "tc_Invis", "tc_Boost",
			"ps_SliderBarStar", "ps_SliderBarStarLayout", "tran_StarUpgrade", "uibt_ComboScoreAdd", "tc_ComboScoreAdd",
			"tt_ComboScoreAdd", "ts_ComboScoreAdd", "uiLabel_ComboSoreAdd");
		// Each call returns the UtilButton's object, named Resurrect, Ahead1000 or Ahead2500, for
		// GameController's button fields.
		gc.buttonResurrect = UtilButton(gc, StoreUtil.UtilityType.Resurrect, "Resurrect", game);
		gc.buttonBoost1000 = UtilButton(gc, StoreUtil.UtilityType.Ahead1000, "Ahead1000", game);
		gc.buttonBoost2500 = UtilButton(gc, StoreUtil.UtilityType.Ahead2500, "Ahead2500", game);
		gc.flyOffCoins = new List<UISprite>();
		gc.flyOffCoinsTweenColor = new List<TweenColor>();
		gc.flyOffCoinsButtonTween = new List<UIButtonTween>();
		// The three lists grow in step, so index i in each refers to the same coin's sprite,
		// colour tween and button tween.
		for (int i = 0; i < 3; i++)
		{
			UISprite coin = Make("FlyOffCoin" + i, game).AddComponent<UISprite>();
			gc.flyOffCoins.Add(coin);
			gc.flyOffCoinsTweenColor.Add(coin.gameObject.AddComponent<TweenColor>());
			gc.flyOffCoinsButtonTween.Add(coin.gameObject.AddComponent<UIButtonTween>());
		}
		Button(E.Pause, game);
		gc.missionButton = Add<Mission>("MissionBanner", game).gameObject;
		// The GameController field holds only the banner's object, so its Mission component is
		// filled here.
		Fill(gc.missionButton.GetComponent<Mission>(), null);
		InGameTutorController tutor = Add<InGameTutorController>("Tutorial", hud);
		tutor.inGameTutorData = new InGameTutorController.InGameTutorData[4];
		string[] hints = { "tutorial_start", "tutorial_jump", "tutorial_slide", "tutorial_turn" };
		// Four entries in hint order; index 1, for example, gets icons tutorial_jump_left and
		// tutorial_jump_right and description key tutorial_jump.
		for (int i = 0; i < 4; i++)
			tutor.inGameTutorData[i] = new InGameTutorController.InGameTutorData { iconSpriteName = new[] { hints[i] + "_left", hints[i] + "_right" }, descriptionKey = hints[i] };
		tutor.inGameTutorData_Btn = new InGameTutorController.InGameTutorData[0];
		Fill(tutor, null);

		// pause
		GameObject pause = gc.ui_PAUSE = Make("ui_PAUSE", ui);
		gc.dialogInfo_Pause = Dialog("Pause", hud, g, null, "disablePause");
		// The pause summary labels go under ui_PAUSE.
		Fill(gc, pause, "pauseScore", "pauseDistance", "pauseCoins", "pauseMultiplier");
		Button(E.Resume, pause);
		Button(E.MainMenu, pause);

		// options
		GameObject options = gc.ui_OPTIONS = Make("ui_OPTIONS", ui);
		// Options calls enableOptionsDragging once shown and disableOptions once hidden; its
		// draggable camera lives under HUD.
		gc.dialogInfo_Options = Dialog("Options", hud, g, "enableOptionsDragging", "disableOptions");
		gc.dialogInfo_OptionsSelection = Dialog("OptionsSelection", hud, g, null, null);
		gc.uiDraggableCam_Options = Make("OptionsCamera", hud).AddComponent<UIDraggableCamera>();
		gc.ui_OptionsGC = Make("GameCenter", options);
		GameSettings_MusicVolume music = Add<GameSettings_MusicVolume>("MusicVolume", options);
		// Each slider sits on its script's own object, so Host's slide command reaches it by that
		// name, e.g. slide MusicVolume 0.5.
		music.slider = music.gameObject.AddComponent<UISlider>();
		// The music slider drives the GameController's own AudioSource, which Add put on its
		// object.
		music.musicPlayer = g.audio;
		GameSettings_SoundVolume sound = Add<GameSettings_SoundVolume>("SoundVolume", options);
		sound.slider = sound.gameObject.AddComponent<UISlider>();
		GameSettings_Sensitivity sensitivity = Add<GameSettings_Sensitivity>("Sensitivity", options);
		sensitivity.slider = sensitivity.gameObject.AddComponent<UISlider>();
		SettingsButton(GameSettingsBtn.GameSettingBtnType.Support, "Support", options);
		SettingsButton(GameSettingsBtn.GameSettingBtnType.LoginFb, "LoginFacebook", options);
		SettingsButton(GameSettingsBtn.GameSettingBtnType.MoreGame, "MoreGames", options);
		Button(E.Stats, options);
		Button(E.Privacy, options);
		Button(E.MainMenu, options);

		// stats
		GameObject stats = gc.ui_STATS = Make("ui_STATS", ui);
		gc.dialogInfo_Stats = Dialog("Stats", hud, g, null, "disableStats");
		// StatsDisplay gets all of its empty engine fields as blanks under its own object.
		Fill(Add<StatsDisplay>("StatsDisplay", stats), null);
		Button(E.Options, stats);

		// missions
		GameObject missions = gc.ui_MISSIONS = Make("ui_MISSIONS", ui);
		gc.dialogInfo_Mission = Dialog("Mission", hud, g, "enableMissionDragging", "disableMissionDialog");
		gc.dialogInfo_MissionSelection = Dialog("MissionSelection", hud, g, null, null);
		gc.uiDraggableCam_Missions = Make("MissionsCamera", hud).AddComponent<UIDraggableCamera>();
		MissionDisplay missionDisplay = Add<MissionDisplay>("MissionDisplay", missions);
		// The mission list gets its own button prefab here; PostMortem gets a second one, of the
		// same name, below.
		missionDisplay.missionButtonPrefab = MissionPrefab();
		Fill(missionDisplay, null);
		// The scroll bar moves the missions camera; Host's slide command sets its scrollValue by
		// the name MissionsScrollBar.
		CameraSlider slider = Make("MissionsScrollBar", missions).AddComponent<CameraSlider>();
		slider.scrollBar = slider.gameObject.AddComponent<UIScrollBar>();
		slider.draggableCamera = gc.uiDraggableCam_Missions;
		Button(E.MainMenu, missions);

		// This must run before the hide loop at the end, which reads the gc.ui_STORE it sets.
		BuildStore(gc, ui, hud);

		// in-app purchase
		GameObject iap = gc.ui_IAP = Make("ui_IAP", ui);
		gc.dialogInfo_IAP = Dialog("IAP", hud, g, "enableIAPDragging", "disableIAPDialog");
		gc.dialogInfo_IAPSelection = Dialog("IAPSelection", hud, g, null, null);
		gc.uiDraggableCam_IAP = Make("IAPCamera", hud).AddComponent<UIDraggableCamera>();
		Fill(Add<IAPDisplay>("IAPDisplay", iap), null);
		gc.iapViewController = Add<IAPViewController>("IAPView", iap);
		gc.iapViewController.go_PackRow = LabelPrefab("PackRow");
		Fill(gc.iapViewController, null);
		gc.ui_offerWallBtn = Make("OfferWall", iap);
		Button(E.ToPreviousState, iap);

		// The leaderboard screen is an empty object, with no dialog or buttons.
		gc.ui_LEADERBOARD = Make("ui_LEADERBOARD", ui);

		// facebook list
		GameObject facebook = gc.ui_FACEBOOK = Make("ui_FACEBOOK", ui);
		gc.dialogInfo_Facebook = Dialog("Facebook", hud, g, "enableFacebookDragging", "disableFacebookDialog");
		gc.dialogInfo_FacebookSelection = Dialog("FacebookSelection", hud, g, null, null);
		gc.uiDraggableCam_Facebook = Make("FacebookCamera", hud).AddComponent<UIDraggableCamera>();
		gc.facebookRankingController = Add<FacebookRankingController>("FacebookRanking", facebook);
		// Each ranking row holds name and score labels and a thumbnail whose renderer has its own
		// material named thumbnail.
		gc.facebookRankingController.go_RankRow = Prefab("RankRow", row =>
		{
			Label("name", row);
			Label("score", row);
			Make("thumbnail", row).AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "thumbnail" };
		});
		Fill(gc.facebookRankingController, null);
		Button(E.MainMenu, facebook);

		// daily bonus
		GameObject bonus = gc.ui_DAILYBONUS = Make("ui_DAILYBONUS", ui);
		gc.dialogInfo_DailyBonus = Dialog("DailyBonus", hud, g, null, "disableDailyBonusDialog");
		gc.dailyBonusController = Add<DailyBonusController>("DailyBonusView", bonus);
		gc.dailyBonusController.go_DayTile = LabelPrefab("DayTile");
		Fill(gc.dailyBonusController, null);
		// Collect sends checkingBonus to the GameController's object, in the way NGUI's
		// UIButtonMessage does.
		MessageButton("Collect", bonus, g, "checkingBonus");
		Button(E.MainMenu, bonus);

		// not enough coins
		GameObject notEnough = gc.ui_NOTENOUGHCOINS = Make("ui_NOTENOUGHCOINS", ui);
		gc.dialogInfo_NotEnoughCoins = Dialog("NotEnoughCoins", hud, g, null, "disableNotEnoughCoinsDialog");
		Button(E.IAP, notEnough);
		Button(E.ToPreviousState, notEnough);

		// popup
		GameObject popup = gc.ui_POPUP = Make("ui_POPUP", ui);
		gc.uiLable_PopUp = Label("PopUpText", popup);
		// The popup has no dialog; its close button sends ClosePopUp straight to GameController.
		MessageButton("ClosePopUp", popup, g, "ClosePopUp");

		// continue
		GameObject ask = gc.ui_ASKFORCONTINUE = Make("ui_ASKFORCONTINUE", ui);
		gc.dialogInfo_AskForContinue = Dialog("AskForContinue", hud, g, null, "disableAskForContinueDialog");
		// The price, owned coins and continue button go under the continue screen.
		Fill(gc, ask, "uiLabel_continuePrice", "uiLabel_ownedCoins", "uiss_continueBtn");
		Button(E.Continue, ask);
		Button(E.MissionReport, ask);
		QuestionContinueController question = gc.questionContinueController = Add<QuestionContinueController>("Question", ask);
		question.go_ChoiceBtn = LabelPrefab("ChoiceButton");
		// the question, its countdown and its choices are on the page it hides
		question.go_QuestionPage = Make("go_QuestionPage", question.gameObject);
		// With the page as parent, every blank question field hides along with go_QuestionPage.
		Fill(question, question.go_QuestionPage);

		// mission report
		GameObject report = gc.ui_MISSIONREPORT = Make("ui_MISSIONREPORT", ui);
		gc.dialogInfo_MissionReport = Dialog("MissionReport", hud, g, "enableMissionReportDragging", "disableMissionReportDialog");
		gc.dialogInfo_MissionReportSelection = Dialog("MissionReportSelection", hud, g, null, null);
		gc.uiDraggableCam_MissionReport = Make("MissionReportCamera", hud).AddComponent<UIDraggableCamera>();
		PostMortem postMortem = gc.postMortem = Add<PostMortem>("PostMortem", report);
		// PostMortem's fields of game types, GameController and Mission, are wired by hand; Fill
		// only fills engine types.
		postMortem.gameController = gc;
		postMortem.nextMission = Add<Mission>("NextMission", report);
		Fill(postMortem.nextMission, null);
		postMortem.go_MissionBtn = MissionPrefab();
		// The report's mission rows drag the report's own draggable camera.
		postMortem.uiDragCam = gc.uiDraggableCam_MissionReport;
		Fill(postMortem, null);
		Button(E.GameOver, report);

		// game over
		GameObject over = gc.ui_GAMEOVER = Make("ui_GAMEOVER", ui);
		gc.dialogInfo_GameOver = Dialog("GameOver", hud, g, null, "disableGameOver");
		// The game over figures and the death picture go under ui_GAMEOVER.
		Fill(gc, over, "gameoverScore", "gameoverDistance", "gameoverCoins", "gameoverMultiplier", "gameoverDeathReason", "gameOverDeathPic");
		foreach (E e in new[] { E.Restart, E.BackMenuFromGameOver, E.PostScoreFB, E.Store, E.IAP })
			Button(e, over);

		// theme change map
		GameObject map = Make("ChangeTheme", hud);
		// The map dialog has no callbacks; its object also gets a TweenTransform from MapHidden to
		// MapShown, disabled until played.
		gc.dialogInfo_ChangeTheme = Dialog("ChangeThemeDialog", map, g, null, null);
		TweenTransform move = gc.dialogInfo_ChangeTheme.gameObject.AddComponent<TweenTransform>();
		move.from = Make("MapHidden", map).transform;
		move.to = Make("MapShown", map).transform;
		move.enabled = false;
		// The map labels go under ChangeTheme, which sits under HUD and is not in the hide list
		// below.
		Fill(gc, map, "uiLabel_ThemeName", "uiLabel_DistanceToNext", "uiLabel_StageGetCoins");
		gc.changeThemeViewController = Add<ChangeThemeViewController>("ChangeThemeView", map);
		Fill(gc.changeThemeViewController, null);

		// Its screen is not stored in a ui_ field and is not in the hide list below.
		BuildCharacterStore(gc, ui);

		// screens start hidden, as the scene holds them; GameController shows the title
		foreach (GameObject screen in new[] { title, game, pause, options, stats, missions, gc.ui_STORE, iap, gc.ui_LEADERBOARD, facebook, bonus, notEnough, popup, ask, report, over })
			screen.SetActiveRecursively(false);
	}

	private static void BuildStore(GameController gc, GameObject ui, GameObject hud)
	{
		GameObject g = gc.gameObject;
		GameObject store = gc.ui_STORE = Make("ui_STORE", ui);
		gc.dialogInfo_Store = Dialog("Store", hud, g, "enableStoreDragging", "disableStore");
		gc.dialogInfo_StoreSelection = Dialog("StoreSelection", hud, g, null, null);
		gc.uiDraggableCam_Store = Make("StoreCamera", hud).AddComponent<UIDraggableCamera>();
		StoreDisplay display = Add<StoreDisplay>("StoreDisplay", store);
		display.gameController = gc;
		// Button returns the GuiEvents, and the store display keeps the objects of its MainMenu
		// and CharacterStore buttons.
		display.backMainMenuBtn = Button(E.MainMenu, store).gameObject;
		display.toCharStoreBtn = Button(E.CharacterStore, store).gameObject;
		Fill(display, null);
		// One tile per powerup, named e.g. Store_Magnet, each given five children, power1_B to
		// power5_B, before Fill runs.
		foreach (PowerupsController.PowerupType type in new[] { PowerupsController.PowerupType.Magnet, PowerupsController.PowerupType.MegaCoin, PowerupsController.PowerupType.Invisible, PowerupsController.PowerupType.Boost, PowerupsController.PowerupType.CoinValue })
		{
			StorePowerup tile = Add<StorePowerup>("Store_" + type, store);
			tile.powerupType = type;
			for (int i = 1; i <= 5; i++) Make("power" + i + "_B", tile.gameObject);
			Fill(tile, null);
		}
		// The utility tiles are named e.g. Store_Resurrect, apart from the in-game button named
		// Resurrect.
		foreach (StoreUtil.UtilityType type in new[] { StoreUtil.UtilityType.Resurrect, StoreUtil.UtilityType.Ahead1000, StoreUtil.UtilityType.Ahead2500 })
		{
			StoreUtil tile = Add<StoreUtil>("Store_" + type, store);
			tile.utilityType = type;
			Fill(tile, null);
		}
		Button(E.IAP, store);
	}

	private static void BuildCharacterStore(GameController gc, GameObject ui)
	{
		GameObject shop = Make("ui_CHARACTERSTORE", ui);
		// The controller sits under UI beside the shop screen, not inside it, and reaches the
		// screen through go_CharacterStore.
		CharacterShopController controller = gc.characterShopController = Add<CharacterShopController>("CharacterShop", ui);
		controller.go_CharacterStore = shop;
		// The tile's StoreCharacter is filled inside the build, so its blanks become part of the
		// prefab.
		controller.go_StoreCharacter = Prefab("CharacterTile", tile =>
		{
			tile.AddComponent<AudioSource>();
			Fill(tile.AddComponent<StoreCharacter>(), null);
		});
		controller.upgradeBtnControllers = new List<UpgradeBtnController>();
		foreach (UpgradeBtnController.UtilityType type in new[] { UpgradeBtnController.UtilityType.Helmet, UpgradeBtnController.UtilityType.Boots, UpgradeBtnController.UtilityType.Shield })
		{
			UpgradeBtnController row = Add<UpgradeBtnController>("Gear_" + type, shop);
			row.utilityType = type;
			row.characterShopController = controller;
			// Six icon names, index 0 for locked and 1 to 5 by level; for Helmet these are
			// UI_Helmet_locked and Helmet_1 to Helmet_5.
			row.itemIconName = new[] { "UI_" + type + "_locked", type + "_1", type + "_2", type + "_3", type + "_4", type + "_5" };
			Fill(row, null);
			foreach (UpgradeBtn.UpgradeBtnType kind in new[] { UpgradeBtn.UpgradeBtnType.Upgrade, UpgradeBtn.UpgradeBtnType.Enable, UpgradeBtn.UpgradeBtnType.Info })
			{
				// Named after gear and kind, e.g. Boots_Enable; each button points back to its
				// row.
				UpgradeBtn button = Add<UpgradeBtn>(type + "_" + kind, row.gameObject);
				button.upgradeBtnController = row;
				button.upgradeBtnType = kind;
				Fill(button, null);
			}
			controller.upgradeBtnControllers.Add(row);
		}
		// This runs after the rows are listed, so upgradeBtnControllers is kept and the blanks go
		// under the shop screen.
		Fill(controller, shop);
		Button(E.BackMenuFromCharacterStore, shop);
		Button(E.CharStoreToStart, shop);
		Button(E.IAP, shop);
	}

	private static GameObject UtilButton(GameController gc, StoreUtil.UtilityType type, string name, GameObject parent)
	{
		UtilButton button = Add<UtilButton>(name, parent);
		button.gameController = gc;
		button.utilType = type;
		Fill(button, null);
		return button.gameObject;
	}

	private static void SettingsButton(GameSettingsBtn.GameSettingBtnType type, string name, GameObject parent)
	{
		GameSettingsBtn button = Add<GameSettingsBtn>(name, parent);
		button.gameSettingBtnType = type;
		Fill(button, null);
	}

	/// <summary>A row prefab: a label, localized, on its root.</summary>
	private static GameObject LabelPrefab(string name)
	{
		return Prefab(name, go =>
		{
			go.AddComponent<UILabel>();
			go.AddComponent<UILocalizeWithFont>();
		});
	}

	/// <summary>A mission button prefab: a Mission that drags its list's camera.</summary>
	private static GameObject MissionPrefab()
	{
		return Prefab("MissionButton", go =>
		{
			go.AddComponent<AudioSource>();
			// Filled inside the build, so its blanks belong to the prefab.
			Fill(go.AddComponent<Mission>(), null);
			go.AddComponent<UIDragCamera>();
		});
	}
}
