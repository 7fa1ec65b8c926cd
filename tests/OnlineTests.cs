using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EventsApi;
using UnityEngine;
using Xunit;
using S = GameController.gameState;

/// <summary>Online services: each job from the start, then the rules the jobs rest on.</summary>
public class OnlineTests : IDisposable
{
	// The log lines of the test.
	readonly List<string> log = new List<string>();
	/// <summary>
	/// Kept so that Dispose removes the same delegate the constructor added.
	/// </summary>
	readonly Action<string> logger;

	// The online stand-ins keep their state in the process: each test starts and ends afresh.
	public OnlineTests() { Reset(); logger = log.Add; Debug.onLog += logger; }
	public void Dispose() { Debug.onLog -= logger; Reset(); }

	/// <summary>
	/// Android and English are the defaults that some rows change; eventsApi is null so no test
	/// reaches an events server unless it starts one.
	/// </summary>
	static void Reset()
	{
		Facebook.instance = new Facebook();
		FBLeaderboardController.CurrentPlayerID = null;
		PlayGameServices.signOut();
		PlayGameServices.authenticationFailure = null;
		PlayGameServices.submittedScores.Clear();
		PlayGameServices.unlockedAchievements.Clear();
		Muneris.takeoverZones.Clear();
		Muneris.completedActions.Clear();
		EtceteraAndroid.alertMessage = EtceteraAndroid.reviewTitle = null;
		Application.platform = RuntimePlatform.Android;
		Application.systemLanguage = SystemLanguage.English;
		Scenes.eventsApi = null;
	}

	static S State { get { return Play.Game.currentGameState; } }

	// From the title through a run, left alone until it ends, to the mission report.
	static void PlayRun(Host host)
	{
		host.Run("click TapToStart", "wait 2");
		// Up to 120 half-second waits (60 s) while playing; if the continue is offered,
		// MissionReport declines it, and any other state fails the assertion.
		for (int i = 0; i < 120 && State == S.playing; i++) host.Run("wait 0.5");
		if (State == S.askForContinue) host.Run("click MissionReport", "wait 1");
		Assert.Equal(S.missionReport, State);
	}

	static UILabel Label(string path) { return Host.Find(path).GetComponent<UILabel>(); }
	/// <summary>
	/// A ranking row as "name score", such as "Ann 500".
	/// </summary>
	static string Row(int rank) { return Label("rank_" + rank + "/name").text + " " + Label("rank_" + rank + "/score").text; }

	// The scores Facebook answers: "id=score" each.
	static List<string> FacebookScores()
	{
		List<string> scores = new List<string>();
		// The list is returned as soon as getScores returns, so only a callback made during the
		// call fills it. The result is read as a Hashtable whose "data" list holds items with a
		// user id and a score.
		Facebook.instance.getScores("app", (error, result) =>
		{
			foreach (Hashtable item in (ArrayList)((Hashtable)result)["data"])
				scores.Add(((Hashtable)item["user"])["id"] + "=" + item["score"]);
		});
		return scores;
	}

	[Fact]
	public void FacebookLoginPostsPendingBestAndListShowsThisAppsScoresHighestFirst()
	{
		// The pending best of 300 is posted when the player logs in.
		Host host = Play.Start(() => { PlayerData.highestScore = 300; PlayerData.pendToPostHighestScore = 300; });
		Facebook.instance.addScore("2", "Ann", 500);
		Facebook.instance.addScore("3", "Bob", 100);
		// Cid's score belongs to another app, so it gets no row and no fourth row exists; the
		// others are ranked from the highest.
		Facebook.instance.addScore("4", "Cid", 900, "another-app");
		host.Run("click Options", "wait 1", "click LoginFacebook", "wait 1", "click MainMenu", "wait 1", "click Facebook", "wait 1");

		Assert.Contains(Facebook.instance.localUserId + "=300", FacebookScores());
		Assert.Equal(new[] { "Ann 500", "Local Player 300", "Bob 100" }, new[] { Row(1), Row(2), Row(3) });
		Assert.Null(Host.Find("rank_4"));
		// Only the current player's row uses the current-player colour.
		Assert.Equal(Play.Game.facebookRankingController.color_CurrentPlayer, Label("rank_2/name").color);
		Assert.Equal(Play.Game.facebookRankingController.color_Others, Label("rank_1/name").color);

		host.Run("click MainMenu", "wait 1");
		// Leaving the ranking screen removes its rows.
		Assert.Null(Host.Find("rank_1"));

		// a failed scores request shows no rows and throws nothing
		Facebook.instance.requestError = "network error";
		host.Run("click Facebook", "wait 1");
		Assert.Null(Host.Find("rank_1"));
		Assert.Equal(0, Engine.errorCount);
		Assert.Contains("FB Leaderboard: onGetScoresCompleted invalid result", log);
	}

	[Theory]
	[InlineData(true, false)]
	[InlineData(true, true)]
	[InlineData(false, false)]
	public void NewBestIsPostedWhenLoggedInElseKeptPending(bool loggedIn, bool profileFailed)
	{
		Host host = Play.Start();
		// a profile request that failed at login leaves the token without the player's id
		if (profileFailed) Facebook.instance.requestError = "network error";
		if (loggedIn) host.Run("click Options", "wait 1", "click LoginFacebook", "wait 1", "click MainMenu", "wait 1");
		// Cleared before the run, so only the login met the error.
		Facebook.instance.requestError = null;
		PlayRun(host);
		int best = PlayerData.highestScore;
		Assert.True(best > 0);
		// Logged in, the new best is posted and pending drops to 0; otherwise pending keeps the
		// best.
		Assert.Equal(loggedIn ? 0 : best, PlayerData.pendToPostHighestScore);
		Assert.Equal(loggedIn, FacebookScores().Contains(Facebook.instance.localUserId + "=" + best));
	}

	[Fact]
	public void PendingScoreBelowTheBestIsNotPostedOnLogin()
	{
		// A pending 200 below the best of 300 is not posted on login.
		Host host = Play.Start(() => { PlayerData.highestScore = 300; PlayerData.pendToPostHighestScore = 200; });
		host.Run("click Options", "wait 1", "click LoginFacebook", "wait 1");
		Assert.True(SocialNetworkingController.IsLoggedIn());
		Assert.Empty(FacebookScores());
	}

	[Fact]
	public void ShareScoreLogsInFirstThenSharesAtOnce()
	{
		Host host = Play.Start();
		PlayRun(host);
		Assert.False(SocialNetworkingController.IsLoggedIn());
		// While logged out, one click logs in and posts the score.
		host.Run("click GameOver", "wait 1", "click PostScoreFB", "wait 1");
		Assert.True(SocialNetworkingController.IsLoggedIn());
		Assert.Single(Facebook.instance.posts);
		Assert.Equal("I scored " + PlayerData.highestScore + " in Endless Runner!", Facebook.instance.posts[0]["caption"]);

		// Already logged in, the next click posts again, making two posts.
		host.Run("click PostScoreFB", "wait 1");
		Assert.Equal(2, Facebook.instance.posts.Count);
	}

	[Fact]
	public void PlayGamesSignInSubmitsBestAndUnlocksEarnedMissionsThenButtonsShowBoards()
	{
		// Mission number 3 is saved as achieved before the start.
		Host host = Play.Start(() => { PlayerData.highestScore = 700; PlayerData.setMission((MissionsController.MissionList)3, true); });
		// Asking for achievements while signed out doesn't sign in.
		host.Run("click GoogleAchievement", "wait 0.1");
		Assert.False(GoogleGameController.GetInstance().isAuthenticated());
		// Sign-in submits the best of 700 and unlocks exactly the achievement named after the
		// saved mission.
		host.Run("click GoogleLogin", "wait 0.1");
		Assert.True(GoogleGameController.GetInstance().isAuthenticated());
		Assert.Equal(700, PlayGameServices.submittedScores["leaderboard_high_score"]);
		Assert.Equal(new[] { "achievement_" + (MissionsController.MissionList)3 }, PlayGameServices.unlockedAchievements);

		host.Run("click GoogleLeaderBoard", "click GoogleAchievement", "click GoogleLogin");
		Assert.Contains("PlayGameServices: leaderboard leaderboard_high_score (AllTime)", log);
		Assert.Contains("PlayGameServices: achievements", log);
		Assert.Contains("PlayGameServices: all leaderboards", log);
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, "network error", "Login Fail")]
	[InlineData(RuntimePlatform.Android, "Unknown error", null)]
	[InlineData(RuntimePlatform.IPhonePlayer, "network error", null)]
	public void FailedSignInAlertsOnAndroidUnlessUnknown(RuntimePlatform platform, string failure, string alert)
	{
		Host host = Play.Start();
		// The platform and failure are set after the start, so only the click's sign-in sees them.
		// Android alerts Login Fail unless the failure is Unknown error; iPhone never alerts.
		Application.platform = platform;
		PlayGameServices.authenticationFailure = failure;
		host.Run("click GoogleLeaderBoard", "wait 0.1");
		Assert.False(GoogleGameController.GetInstance().isAuthenticated());
		Assert.Equal(alert, EtceteraAndroid.alertMessage);
	}

	// The events server on a free port, answering the given events file.
	static EventsServer Server(string eventsFile)
	{
		// Port 0 lets the system choose a free port; the listener is stopped so EventsServer can
		// bind that number.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		EventsServer server = new EventsServer(port, eventsFile);
		server.Start();
		// The next Play.Start reaches this server; Reset sets the address back to null.
		Scenes.eventsApi = server.url;
		return server;
	}

	// A file of the shipped sample, in stubs/EventsApi.
	static string Sample(string name) { return Path.Combine(AppContext.BaseDirectory, "../../../../stubs/EventsApi", name); }

	static EventSystemController Events { get { return EventSystemController.GetInstance(); } }

	/// <summary>
	/// Gives −1 when there are no saves or none for the event, so an event never recorded differs
	/// from one shown 0 times.
	/// </summary>
	static int Shown(int eventId)
	{
		EventSave save = Events.eventSaves == null ? null : Events.eventSaves.Find(e => e.event_id == eventId);
		return save == null ? -1 : save.shownCount;
	}

	// Frames until the condition holds: the server answers in real time.
	static void WaitFor(Host host, Func<bool> done)
	{
		// The server answers on its own thread, so each step sleeps 5 ms of real time and advances
		// the game 0.1 s, for at most 10 real seconds.
		DateTime deadline = DateTime.Now.AddSeconds(10);
		for (; !done() && DateTime.Now < deadline; Thread.Sleep(5)) host.Run("wait 0.1");
		Assert.True(done());
	}

	[Fact]
	public void EventBannerRegistersThenLogsInAndShowsTheLiveBannerUpToItsRepeats()
	{
		using (Server(Sample("events.json")))
		{
			string save = Play.NewSave();
			Host host = Play.Start(save: save);
			// A fresh save registers a user, logs in and shows event 1 once.
			WaitFor(host, () => Shown(1) == 1);

			Texture2D banner = null;
			string link = null;
			// A link that is no longer null marks the load as done.
			EventSystemController.OnEventBannerLoadCompleted += (t, l) => { banner = t; link = l; };
			Events.loadEventBanner();
			WaitFor(host, () => link != null);
			Assert.Equal("https://example.com/runner/events/1", link);
			// The texture is the sample banner, 512 wide.
			Assert.Equal(512, banner.width);

			string user = Events.eventUserData.user_name;
			// A second start on the same save keeps the user name and brings event 1 to 3 shows; a
			// further load leaves it at 3, so shows stop there.
			host = Play.Start(save: save);
			WaitFor(host, () => Shown(1) == 3);
			Assert.Equal(user, Events.eventUserData.user_name);
			Events.loadEventBanner();
			host.Run("wait 0.5");
			Assert.Equal(3, Shown(1));
		}
	}

	[Fact]
	public void EventBannerPicksLowestPriorityLiveEventWithShowsLeftInTheDefaultLanguage()
	{
		string dir = Play.NewSave();
		File.Copy(Sample("banner.png"), Path.Combine(dir, "banner.png"));
		// Doubled braces are literal braces for string.Format, and single quotes become double
		// quotes for JSON afterwards.
		string ev = "{{'event_id': {0}, 'start_date': '{1}', 'end_date': '{2}', 'repeats': '{3}', 'priority': {4}, 'config': {{'default_lang': " +
			"'English', 'delete': 0, 'disable': 0, 'English': {{'imgsd': 'banner.png', 'imghd': 'banner.png', 'linkurl': 'link{0}'}}}}}}";
		// Event 1 has ended, event 3 allows 0 repeats, event 5 (priority 1) may show once and
		// event 4 (priority 2) five times.
		File.WriteAllText(Path.Combine(dir, "events.json"), "[" + string.Join(",",
			string.Format(ev, 1, "2020-01-01", "2021-01-01", "5", 0),
			string.Format(ev, 3, "2020-01-01", "2099-01-01", "0", 0),
			string.Format(ev, 4, "2020-01-01", "2099-01-01", "5", 2),
			string.Format(ev, 5, "2020-01-01", "2099-01-01", "once", 1)).Replace('\'', '"') + "]");
		// French has no entry in the config, so default_lang picks the English banner.
		Application.systemLanguage = SystemLanguage.French;
		using (Server(Path.Combine(dir, "events.json")))
		{
			Host host = Play.Start();
			// The first banner is event 5, the lowest priority number among the live events with
			// shows left; after its one show, the next load picks event 4.
			WaitFor(host, () => Shown(5) == 1);
			Assert.Equal(new[] { 0, 0, 0 }, new[] { Shown(1), Shown(3), Shown(4) });
			Events.loadEventBanner();
			WaitFor(host, () => Shown(4) == 1);
			Assert.Equal(1, Shown(5));
		}
	}

	[Fact]
	public void EventLoginUnknownToTheServerLeavesEventsOff()
	{
		string save = Play.NewSave();
		using (Server(Sample("events.json")))
		{
			Host host = Play.Start(save: save);
			// The first server registers the saved user and the login gets event data.
			WaitFor(host, () => Events.isLoggedIn && Events.eventDatas != null);
		}
		using (Server(Sample("events.json")))
		{
			// The second server is a new instance that doesn't know the saved user, so the login
			// gets 401 and event data stays null.
			WaitFor(Play.Start(save: save), () => log.Exists(l => l.Contains("Login error: 401")));
			Assert.False(Events.isLoggedIn);
			Assert.Null(Events.eventDatas);
		}
	}

	[Fact]
	public void BannerAdShowsOnTitleAndInRunAndClosesOnOtherScreens()
	{
		Host host = Play.Start();
		// The banner zone is open on the title and the pause menu, and closed (null) on the
		// options and store screens.
		Assert.Equal("ads", Muneris.bannerZone);
		host.Run("click Options", "wait 1");
		Assert.Null(Muneris.bannerZone);
		host.Run("click MainMenu", "wait 1", "click TapToStart", "wait 2", "click Pause", "wait 1");
		Assert.Equal(S.pauseMenu, State);
		Assert.Equal("ads", Muneris.bannerZone);
		host.Run("click MainMenu", "wait 1", "click Store", "wait 1");
		Assert.Null(Muneris.bannerZone);
	}

	[Fact]
	public void TakeoverShowsAfterEachRun()
	{
		Host host = Play.Start();
		Assert.Equal(new[] { "featured_titlescreen" }, Muneris.takeoverZones);
		PlayRun(host);
		// The title screen opens one takeover and each finished run adds another.
		Assert.Equal(new[] { "featured_titlescreen", "featured" }, Muneris.takeoverZones);
	}

	[Fact]
	public void ReviewPromptAfterFourthGameAndRemindLaterWaitsEightHours()
	{
		// Two saved games make this run the third, with no prompt; the next run is the fourth and
		// prompts.
		Host host = Play.Start(() => PlayerData.totalGames = 2);
		PlayRun(host);
		Assert.Null(EtceteraAndroid.reviewTitle);
		host.Run("click GameOver", "wait 1", "click BackMenuFromGameOver", "wait 1");
		PlayRun(host);
		Assert.Equal("Enjoying the game?", EtceteraAndroid.reviewTitle);

		host.Run("click Later");
		Assert.False(PlayerData.isReviewed);
		// Later sets the next review eight hours ahead, 8 × 3600 = 28800 s; the range allows ten
		// seconds to have passed.
		Assert.InRange(TimeManager.GetRemainingTime(DateTime.Parse(PlayerData.nextReviewTime)), 28790, 28800);
		// Asked again before that time, no prompt is shown.
		GameController.askForRanking();
		Assert.Null(EtceteraAndroid.reviewTitle);
	}

	// rating it: MenuTests.PopupDropsGuiEventsUntilClosed
	[Fact]
	public void ReviewNeverStopsThePrompt()
	{
		// Three saved games make this run the fourth, so the prompt shows; Never marks the game
		// reviewed without showing the popup.
		Host host = Play.Start(() => PlayerData.totalGames = 3);
		PlayRun(host);
		host.Run("click Never", "wait 0.1");
		Assert.True(PlayerData.isReviewed);
		Assert.False(Play.Game.ui_POPUP.active);
		GameController.askForRanking();
		Assert.Null(EtceteraAndroid.reviewTitle);
	}

	[Theory]
	[InlineData(2.2, "2")]
	[InlineData(3.2, "3")]
	[InlineData(4.2, null)]
	public void DayActionCompletesByDaysSinceFirstLogin(double days, string action)
	{
		// The start alone completes the action for the days since the first login: 2.2 days gives
		// "2", 3.2 gives "3", and 4.2 gives none.
		Play.Start(() => PlayerData.firstTimeLoginDate = DateTime.Now.AddSeconds(-days * 86400).ToString());
		Assert.Equal(action == null ? new string[0] : new[] { action }, Muneris.completedActions);
	}

	[Fact]
	public void DistanceActionsCompleteForEachThousandMetresRun()
	{
		Host host = Play.Start(() => { PlayerData.utilsAhead2500 = 1; PlayerData.availableCoins = 10000; });
		host.Run("click TapToStart", "wait 2", "click Ahead2500");
		// Continues carry the run on past 1000 m.
		for (int i = 0; i < 600 && !(State == S.askForContinue && Play.Game.playerController.distanceTravelled >= 1000); i++)
			host.Run(State == S.askForContinue ? "click Continue" : "wait 0.5");
		host.Run("click MissionReport", "wait 1");
		Assert.InRange(PlayerData.longestRun, 1000, 3999);
		// One action per thousand metres of the longest run, in order: 2600 m gives 2, so "4" and
		// "5".
		Assert.Equal(new[] { "4", "5", "6" }.Take(PlayerData.longestRun / 1000), Muneris.completedActions);
	}

	[Fact]
	public void AppPausePausesARunAndResumeChecksMessagesAndDailyBonus()
	{
		Host host = Play.Start();
		host.Run("click TapToStart", "wait 2", "app pause");
		// Pausing the app during a run opens the pause menu.
		Assert.Equal(S.pauseMenu, State);

		int coins = PlayerData.availableCoins;
		Muneris.QueueVendorCredits(100);
		PlayerData.nextCollectStampTime = TimeManager.GetTargetDateTime(-1).ToString();
		PlayerData.firstTimeLoginDate = DateTime.Now.AddDays(-1.1).ToString();
		// On resume the queued 100 vendor coins are paid with an alert, the passed stamp opens the
		// daily bonus, and a first login 1.1 days ago completes action "1".
		host.Run("app resume", "wait 1");
		Assert.Equal(coins + 100, PlayerData.availableCoins);
		Assert.Equal("You received 100 coins!", Muneris.alertMessage);
		Assert.Equal(S.dailyBonus, State);
		Assert.Equal(new[] { "1" }, Muneris.completedActions);
		// Reset doesn't clear the alert, so the test answers it here.
		Muneris.AnswerAlert(0);
	}
}
