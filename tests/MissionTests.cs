/*
 * Plays runs from the title to check missions: which ones a run achieves, that they are saved and
 * shown on the banner, the missions screen and the report, that every saved mission raises the
 * next run's multiplier by one, and how question continue mode resumes or ends a run by the answer
 * given. The local Start seeds saved progress and fixes the random seed; RunToDeath and WaitFor
 * move the game on in short waits until a condition holds or a time budget runs out. The question
 * mode flag is static on Scenes and is cleared as soon as the start returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using M = MissionsController.MissionList;
using S = GameController.gameState;

/// <summary>Missions and the question continue: each job from the title, then the rules they rest on.</summary>
public class MissionTests
{
	static GameController G { get { return Play.Game; } }

	/// <summary>A start on the title after the given saved progress (the day's bonus already collected).</summary>
	static Host Start(Action saved)
	{
		Host host = Play.Start(saved);
		// Setting the seed after the start and before any run makes the runs that follow draw the
		// same random values each time.
		UnityEngine.Random.seed = 1;
		return host;
	}

	/// <summary>From the title into a run that ends with the runner's death, when the continue is offered.</summary>
	static void RunToDeath(Host host)
	{
		host.Run("click TapToStart", "wait 1.2");
		// Allows up to 60 s of game time for the runner to die.
		WaitFor(host, () => G.currentGameState == S.askForContinue, 60);
	}

	/// <summary>A start in question continue mode, as --question-continue makes it.</summary>
	static Host StartQuestionMode()
	{
		// The flag only has to hold while Play.Start runs; the finally clears it even if the start
		// throws, so later tests don't start in question mode.
		Scenes.questionContinue = true;
		try { return Start(() => { }); }
		finally { Scenes.questionContinue = false; }
	}

	static MultipleChoiceController.MultipleChoiceQA Question()
	{
		// The question is matched by the text on the question label; null means no listed question
		// is shown.
		foreach (MultipleChoiceController.MultipleChoiceQA qa in MultipleChoiceController.GetInstance().multipleChoiceQAs)
			if (qa.question == G.questionContinueController.uiLabel_Question.text) return qa;
		return null;
	}

	/// <summary>Runs the game until the condition holds, at most the given seconds.</summary>
	static void WaitFor(Host host, Func<bool> done, float seconds)
	{
		// Each step advances the game 0.1 s until the budget runs out, and the assertion fails if
		// the condition never held.
		for (float t = 0; t < seconds && !done(); t += 0.1f) host.Run("wait 0.1");
		Assert.True(done());
	}

	static Mission Banner { get { return G.missionButton.GetComponent<Mission>(); } }

	[Fact]
	public void RunMissionIsSavedShownListedAndRaisesLaterRunsMultiplier()
	{
		Host host = Play.Start();
		host.Run("click TapToStart", "wait 1.2");
		// No saved missions gives a multiplier of 1.
		Assert.Equal(1, G.currentMultiplier);
		G.playerController.auto = true;
		WaitFor(host, () => G.playerController.distanceTravelled >= 500, 120);
		host.Run("wait 1");

		List<M> achieved = G.missions.accomplishedThisRun;
		Assert.Contains(M.Distance500, achieved);
		Assert.True(PlayerData.getMission(M.Distance500));
		// The saved count equals this run's list because the run began with nothing achieved.
		Assert.Equal(achieved.Count, PlayerData.getAchievedMissionCount());
		// The banner shows the last mission achieved in the run and has moved to a positive x.
		Assert.Equal(achieved[achieved.Count - 1], Banner.missionType);
		Assert.Contains("MissionBanner/uiLabel_MissionDesc: " + MissionsController.getMissionKey(Banner.missionType), host.Show());
		Assert.True(G.missionButton.transform.localPosition.x > 0);
		int count = achieved.Count;

		host.Run("click Pause", "wait 0.5", "click MainMenu", "wait 1", "click TapToStart", "wait 1.2");
		// The next run's multiplier is 1 plus the number of saved missions, and this run's list
		// starts empty.
		Assert.Equal(1 + count, G.currentMultiplier);
		Assert.Contains("multiLabel: x" + (1 + count), host.Show());
		Assert.Empty(G.missions.accomplishedThisRun);
	}

	[Fact]
	public void SavedProgressMissionsAreCheckedAtRunStart()
	{
		Host host = Start(() =>
		{
			PlayerData.powerupMagnet = 4;
			PlayerData.utilsShield = 5;
			PlayerData.availableCoins = 49999;
			PlayerData.totalGames = 50;
			PlayerData.setCharacterUnlocked(PlayerController.playerCharacters.panda, true);
		});
		Assert.Equal(0, PlayerData.getAchievedMissionCount());
		// Saved progress is checked at run start: magnet level 4, shield 5, 50 games and a panda
		// unlocked achieve seven missions, in this order, giving 1 + 7 = 8.
		host.Run("click TapToStart", "wait 1.2");

		Assert.Equal(new List<M> { M.UpgradePowerup, M.BuyGear, M.GearMaxLevel, M.OwnCoins10000, M.PlayGames10, M.PlayGames50, M.UnlockCharacter },
			G.missions.accomplishedThisRun);
		Assert.Equal(8, G.currentMultiplier);
		// 49999 coins pass 10000 but are one short of 50000.
		Assert.True(PlayerData.getMission(M.OwnCoins10000));
		Assert.False(PlayerData.getMission(M.OwnCoins50000));
	}

	[Fact]
	public void AnAchievedMissionIsNotAchievedAgain()
	{
		Host host = Start(() => { PlayerData.availableCoins = 10000; PlayerData.setMission(M.OwnCoins10000, true); });
		host.Run("click TapToStart", "wait 1.2");
		Assert.Empty(G.missions.accomplishedThisRun);
		// Already achieved, the mission is not counted again in the run, yet it still adds to the
		// multiplier: 1 + 1 = 2, with no new banner.
		Assert.Equal(2, G.currentMultiplier);
		Assert.Equal(M.NONE, Banner.missionType);
	}

	[Theory]
	[InlineData("Resurrect", M.UseResurrect)]
	[InlineData("Ahead1000", M.UseHeadStart)]
	public void UsingAUtilityInARunAchievesItsMission(string button, M mission)
	{
		// Both utilities are seeded so that either row has one to use, and the run's list holds
		// that mission alone.
		Host host = Start(() => { PlayerData.utilsResurrect = 1; PlayerData.utilsAhead1000 = 1; });
		host.Run("click TapToStart", "wait 1.2", "click " + button, "wait 0.1");
		Assert.Equal(new List<M> { mission }, G.missions.accomplishedThisRun);
	}

	/// <summary>The missions screen's buttons whose tick is on.</summary>
	static List<M> Ticked(Host host)
	{
		// Opens the missions screen and expects one button per mission plus the final one, in enum
		// order, each labelled with its mission key; it collects the ticked ones and returns to
		// the title.
		host.Run("click Mission", "wait 1");
		Assert.Equal(S.missions, G.currentGameState);
		Mission[] shown = G.ui_MISSIONS.GetComponentsInChildren<Mission>();
		// NONE comes after the last mission, so NONE + 1 counts every mission plus the last
		// button.
		Assert.Equal((int)M.NONE + 1, shown.Length);
		List<M> ticked = new List<M>();
		for (int i = 0; i < shown.Length; i++)
		{
			Assert.Equal((M)i, shown[i].missionType);
			Assert.Equal(MissionsController.getMissionKey((M)i), shown[i].uiLabel_MissionDesc.text);
			if (shown[i].uis_Achieved.enabled) ticked.Add((M)i);
		}
		host.Run("click MainMenu", "wait 1");
		return ticked;
	}

	[Fact]
	public void MissionsScreenListsEveryMissionWithItsState()
	{
		Host host = Start(() => { PlayerData.setMission(M.Score10000, true); PlayerData.availableCoins = 10000; });
		Assert.Equal(new List<M> { M.Score10000 }, Ticked(host));

		host.Run("click TapToStart", "wait 1.2", "click Pause", "wait 0.5", "click MainMenu", "wait 1");
		// Starting a run with 10000 coins achieves OwnCoins10000, which then shows ticked beside
		// the saved one.
		Assert.Equal(new List<M> { M.Score10000, M.OwnCoins10000 }, Ticked(host));

		// "All missions completed!" is ticked once every mission is
		for (M m = 0; m < M.NONE; m++) PlayerData.setMission(m, true);
		Assert.Equal((int)M.NONE + 1, Ticked(host).Count);
	}

	[Fact]
	public void MissionReportShowsMultiplierNextMissionAndTheRunsMissions()
	{
		Host host = Start(() => { PlayerData.setMission(M.Distance500, true); PlayerData.availableCoins = 10000; });
		RunToDeath(host);
		host.Run("click MissionReport", "wait 1");

		Assert.Equal(S.missionReport, G.currentGameState);
		string show = host.Show();
		// One saved mission plus OwnCoins10000 achieved at run start give 1 + 2 = 3, shown as 03x.
		Assert.Contains("PostMortem/multiplier: Multiplier: 03x", show);
		Assert.Contains("NextMission/uiLabel_MissionDesc: Run 1000m in one run", show);
		List<M> buttons = new List<M>();
		foreach (GameObject b in G.postMortem.missionButtons) buttons.Add(b.GetComponent<Mission>().missionType);
		// The report shows one button per mission this run achieved, in the same order.
		Assert.Equal(G.missions.accomplishedThisRun, buttons);
		Assert.Contains(M.OwnCoins10000, buttons);
	}

	[Fact]
	public void RightAnswerContinuesTheRunForFree()
	{
		Host host = StartQuestionMode();
		RunToDeath(host);
		MultipleChoiceController.MultipleChoiceQA qa = Question();
		Assert.NotNull(qa);
		string show = host.Show();
		// Each choice is shown as choice_ plus its ID and text, and after one second the countdown
		// reads the timeout minus one.
		foreach (MultipleChoiceController.Choice c in qa.choices) Assert.Contains("choice_" + c.ID + ": " + c.text, show);
		host.Run("wait 1");
		Assert.Equal((qa.timeOut - 1).ToString(), G.questionContinueController.uiLabel_CountDown.text);

		int coins = PlayerData.availableCoins;
		host.Run("click choice_" + qa.answerID, "wait 1");
		Assert.Equal(S.playing, G.currentGameState);
		// A right answer resumes the run without spending coins, counts one continue and hides the
		// question page.
		Assert.Equal(coins, PlayerData.availableCoins);
		Assert.Equal(1, G.getContinueTimes());
		Assert.False(G.questionContinueController.go_QuestionPage.activeInHierarchy);
	}

	[Fact]
	public void WrongAnswerOrCountdownEndGoesToMissionReport()
	{
		Host host = StartQuestionMode();
		RunToDeath(host);
		// Any choice but the answer: A, unless A is the answer, then B.
		string wrong = Question().answerID == "A" ? "B" : "A";
		host.Run("click choice_" + wrong);
		// After one wrong answer the choices take no more clicks.
		Assert.Equal("nothing to click: choice_" + wrong, host.Command("click choice_" + wrong));
		host.Run("wait 1");
		Assert.Equal(S.missionReport, G.currentGameState);
		Assert.Equal(1, PlayerData.totalGames);

		host.Run("click GameOver", "wait 1", "click BackMenuFromGameOver", "wait 1");
		RunToDeath(host);
		// Half a second before the timeout the question is still open; one more second passes it
		// and ends the run on the report, which counts the second game.
		host.Run("wait " + (Question().timeOut - 0.5f));
		Assert.Equal(S.askForContinue, G.currentGameState);
		host.Run("wait 1");
		Assert.Equal(S.missionReport, G.currentGameState);
		Assert.Equal(2, PlayerData.totalGames);
	}

	[Fact]
	public void MissionAchievedWhileSignedInUnlocksItsAchievement()
	{
		PlayGameServices.unlockedAchievements.Clear();
		Host host = Start(() => PlayerData.availableCoins = 10000);
		host.Run("click TapToStart", "wait 1.2");
		// OwnCoins10000 was achieved while signed out, and no achievement was unlocked for it.
		Assert.Empty(PlayGameServices.unlockedAchievements);
		try
		{
			host.Run("click Pause", "wait 0.5", "click MainMenu", "wait 1", "click GoogleLogin", "wait 0.1");
			Assert.True(GoogleGameController.GetInstance().isAuthenticated());
			// Signed in, buying a helmet for 1000 of the 10000 coins achieves BuyGear at the next
			// run start, which unlocks its achievement.
			host.Run("click CharacterStore", "wait 1", "click Helmet_Upgrade", "click BackMenuFromCharacterStore", "wait 1", "click TapToStart", "wait 1.2");
			Assert.Equal(new List<M> { M.BuyGear }, G.missions.accomplishedThisRun);
			Assert.Contains("achievement_BuyGear", PlayGameServices.unlockedAchievements);
		}
		finally
		{
			// Signed out again for later tests.
			PlayGameServices.authenticationFailure = "signed out";
			PlayGameServices.authenticate();
			// Cleared so that later sign-ins are not made to fail.
			PlayGameServices.authenticationFailure = null;
			PlayGameServices.unlockedAchievements.Clear();
		}
	}
}
