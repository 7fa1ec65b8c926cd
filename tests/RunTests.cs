/*
 * Plays the endless run through a Host by text commands ("click", "wait", "swipe", "tilt") and
 * checks the game controller, the player controller and the saved PlayerData after each step. Run
 * opens a fresh save, seeds UnityEngine.Random with 1 so every run draws the same numbers, taps
 * TapToStart and waits out the opening. Drive then plays like a person, reading the runner's
 * current and next cell before each step. Label and Road parse the text that Show returns, and
 * Dispose puts the accelerometer back to zero after each test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using A = PlayerController.playerAction;
using CT = RoadCell.cellType;
using CM = CameraController.cameraMode;
using CV = CoinController.CoinValue;
using Ob = CellCollider.obstacleType;
using PT = PowerupsController.PowerupType;
using R = PlayerController.playerCollisionResult;
using S = GameController.gameState;
using Rnd = UnityEngine.Random;

/// <summary>The run: each job from the title's tap, then the rules the jobs rest on.</summary>
public class RunTests : IDisposable
{
	// later tests start level
	public void Dispose() { Input.acceleration = Vector3.zero; }

	static GameController G { get { return Play.Game; } }
	static PlayerController P { get { return Play.Game.playerController; } }
	static bool Dying { get { return P.currentAction == A.dying; } }
	/// <summary>
	/// Uses Unity's object truthiness, so a missing cell and a cell with no collider both read as
	/// null, the same as a clear cell.
	/// </summary>
	static Ob? Obstacle(RoadCell c) { return c && c.cellCollider ? c.cellCollider.obstacle : (Ob?)null; }

	// from the title into a run on a seeded road, after the given saved progress
	static Host Run(Action saved = null)
	{
		// The callback sets saved progress before the scene starts, so the title already reflects
		// it.
		Host h = Play.Start(saved ?? (() => { }));
		// Seeded after the title is up, so the numbers drawn from the tap onward repeat from run
		// to run.
		Rnd.seed = 1;
		// The opening state lasts under 1.2 s (see the first test), so the run is in playing when
		// this returns.
		h.Run("click TapToStart", "wait 1.2");
		return h;
	}

	// plays on as a player would: turns, jumps, slides and leans past all but the obstacles of type miss
	static void Drive(Host h, float seconds, Func<bool> done = null, Ob? miss = null)
	{
		// Holds the last tilt sent, so a "tilt" command goes out only when the wanted lean
		// changes.
		float tilt = 0f;
		// The done check runs before each step, so a condition that already holds returns at once
		// without sending anything.
		for (float t = 0f; t < seconds && !(done != null && done()); )
		{
			RoadCell cell = P.currentCell;
			float prog = P.cellProgress;
			// early is the window from 5% to 30% into a cell, where a jump or slide is started.
			bool alive = G.currentGameState == S.playing && !Dying && P.currentAction != A.dead, early = alive && prog > 0.05f && prog < 0.3f;
			// Obstacles of the miss type read as absent here, so the runner drives into them; with
			// miss null, nothing is skipped.
			Ob? here = Obstacle(cell) == miss ? null : Obstacle(cell), ahead = Obstacle(cell.next) == miss ? null : Obstacle(cell.next);
			// Under 65% of the cell an obstacle here, of any type ordered at or after leanLeft,
			// wins; past 40% the next cell's obstacle is used, so the lean starts before the
			// runner reaches it.
			Ob? lean = prog < 0.65f && here >= Ob.leanLeft ? here : prog > 0.4f ? ahead : null;
			// Only leanLeft (-1) and leanRight (1) give a tilt; every other type, and no obstacle,
			// gives 0, which releases the lean.
			float want = lean == Ob.leanLeft ? -1f : lean == Ob.leanRight ? 1f : 0f;
			string cmd = "wait 0.02";
			// A change of tilt takes the whole step, so turn, jump and slide wait until the next
			// step; the order of checks is tilt, turn, jump, slide, then a plain wait.
			if (want != tilt) cmd = "tilt " + (tilt = want);
			else if (alive && cell.type != CT.I_Tile && cell.type != CT.I_Tile_Tunnel && prog < 0.4f && P.pendingDirection == P.currentDirection)
				cmd = cell.exitDirection == RoadCell.turnRight(cell.direction) ? "swipe right" : "swipe left";
			else if (early && P.currentAction != A.jumping && (here == Ob.jump || here == Ob.gap || here == Ob.bomb))
				cmd = "swipe up";
			else if (early && P.currentAction == A.running && here == Ob.duck)
				cmd = "swipe down";
			// Exactly one command is sent per step.
			h.Run(cmd);
			// The time budget counts a swipe as 0.14 s and anything else, a tilt included, as 0.02
			// s.
			t += cmd.StartsWith("swipe") ? 0.14f : 0.02f;
		}
	}

	/// <summary>
	/// Returns the text after "/name: " on the first matching line of Show, or null when no such
	/// line is shown, which later tests use to see that a label is hidden.
	/// </summary>
	static string Label(Host h, string name)
	{
		foreach (string line in h.Show().Split('\n'))
			if (line.Contains("/" + name + ": ")) return line.Split(": ")[1].Trim();
		return null;
	}

	// the road line of show: the runner's cell, then the cells ahead
	static string[] Road(Host h)
	{
		// Element 0 is the runner's cell, such as "L_Tile right", element 1 the next cell, such as
		// "I_Tile gap".
		foreach (string line in h.Show().Split('\n'))
			if (line.StartsWith("road: ")) return line.Substring(6).Trim().Split(" > ");
		return null;
	}

	// running early on a clear straight cell (and a clear one after it, if asked)
	static bool Straight(RoadCell cell, bool next)
	{
		// A cell with a collider counts as blocked; the recursion checks the next cell with next
		// set to false, so it goes only one cell deep.
		return P.currentAction == A.running && P.cellProgress < 0.25f && cell.type == CT.I_Tile && !cell.cellCollider && (!next || cell.next && Straight(cell.next, false));
	}

	/// <summary>
	/// Two clear straights ahead give room for a swipe whose result can be checked without an
	/// obstacle getting in the way.
	/// </summary>
	static void ToPlain(Host h) { Drive(h, 60, () => Straight(P.currentCell, true)); }

	// two wrong turns within 4 s: the chaser catches the runner
	static void Caught(Host h)
	{
		ToPlain(h);
		// A swipe on a straight is a stumble; the 1.1 s wait lets it end before driving on.
		h.Run("swipe left", "wait 1.1");
		// Drive stops on a clear straight within 3 s, so the second stumble below falls inside the
		// chaser's window.
		Drive(h, 3, () => Straight(P.currentCell, false));
		h.Run("swipe left");
		Assert.Equal(R.caughtByMonster, P.deathReason);
	}

	[Fact]
	public void TapToStartOpensThenRunsTheRoadFasterWithLabels()
	{
		Host h = Play.Start();
		Rnd.seed = 7;
		h.Run("click TapToStart");
		Assert.Equal(S.opening, G.currentGameState);
		h.Run("wait 1.2");
		Assert.Equal(S.playing, G.currentGameState);
		Drive(h, 6);
		// After about 6 s the runner has passed at least five cells and sped up from
		// playerSpeedStart.
		Assert.True(P.currentCell.cellIndex >= 5 && P.playerSpeed > G.globalSettings.playerSpeedStart);
		// the labels are written before this frame's step
		Assert.InRange(int.Parse(Label(h, "distanceLabel").TrimEnd('m')), P.distanceTravelled - 1, P.distanceTravelled);
		// The score label may trail the live score by up to 10.
		Assert.InRange(int.Parse(Label(h, "scoreLabel")), G.currentScore - 10, G.currentScore);
		Drive(h, 160);
		Assert.Equal(R.none, P.deathReason);
		// After the further 160 s without a death the speed stays capped at playerSpeedMax.
		Assert.Equal(G.globalSettings.playerSpeedMax, P.playerSpeed);
	}

	[Fact]
	public void SwipesTurnJumpSlideLeanOrStumbleAndAMissedTurnKills()
	{
		Host h = Run();
		Drive(h, 60, () => P.currentCell.type == CT.L_Tile);
		RoadCell turn = P.currentCell;
		// Show names the turn by comparing exit with direction: exit equal to turnRight(direction)
		// reads "right".
		Assert.Equal(turn.exitDirection == RoadCell.turnRight(turn.direction) ? "L_Tile right" : "L_Tile left", Road(h)[0]);
		Drive(h, 2, () => P.currentCell != turn); // swiped there
		Assert.Equal(turn.exitDirection, P.currentDirection);
		ToPlain(h);
		h.Run("swipe up");
		Assert.Equal(A.jumping, P.currentAction);
		ToPlain(h);
		h.Run("swipe down");
		Assert.Equal(A.sliding, P.currentAction);
		// Holding tilt 1 for 0.5 s moves P.tilt above 0.35, so the tilt is eased rather than set
		// at once.
		h.Run("tilt 1", "wait 0.5");
		Assert.True(P.tilt > 0.35f);
		h.Run("tilt 0");
		// a turn where there is none stumbles (the chaser catches a second one within 4 s only)
		ToPlain(h);
		h.Run("swipe left");
		Assert.Equal(A.stumble, P.currentAction);
		// A stumble leaves the pending direction unchanged, so no turn is queued.
		Assert.Equal(P.currentDirection, P.pendingDirection);
		// Waiting out 4.1 s moves the next stumble past the chaser's window.
		Drive(h, 4.1f);
		Drive(h, 30, () => Straight(P.currentCell, false));
		h.Run("swipe left");
		Assert.Equal(A.stumble, P.currentAction);
		Drive(h, 60, () => P.currentCell.type == CT.L_Tile);
		// Drive stopped on the turn cell without swiping, so a second of no input is a missed
		// turn.
		h.Run("wait 1");
		Assert.Equal(R.noTurn, P.deathReason);
	}

	[Theory]
	[InlineData(0f, false)]
	[InlineData(1f, true)]
	public void SwipeLengthFollowsSensitivity(float sensitivity, bool jumps)
	{
		Host h = Run(() => PlayerData.settingsSensitivity = sensitivity);
		ToPlain(h);
		// a 60 px drag up: short of 20% of the 480 px side, past 4% of it
		for (float y = 240f; y <= 300f; y += 30f, Engine.RunFrame(Host.FrameTime))
			Input.SetTouches(new Touch { position = new Vector2(400f, y), phase = y == 240f ? TouchPhase.Began : TouchPhase.Moved });
		// The three frames at y 240, 270 and 300 give a 60 px drag; it jumps with sensitivity 1
		// but not with 0.
		Assert.Equal(jumps, P.currentAction == A.jumping);
	}

	[Theory]
	[InlineData(Ob.jump, R.noJumpObstacle)]
	[InlineData(Ob.duck, R.noDuck)]
	[InlineData(Ob.gap, R.noJumpGap)]
	[InlineData(Ob.leanLeft, R.noLean)]
	[InlineData(Ob.leanRight, R.noLean)]
	[InlineData(Ob.bomb, R.hitBomb)]
	public void EachMissedObstacleKillsWithItsReasonOnTheReport(Ob missed, R reason)
	{
		Host h = Run();
		// Drive passes everything but the missed type, so the first death comes from that type.
		Drive(h, 300, () => Dying, missed);
		Assert.Equal(reason, P.deathReason);
		// Goes through the mission report to the game over screen, where the death text is shown.
		h.Run("wait 2.5", "click MissionReport", "wait 1", "click GameOver", "wait 1");
		string text = Label(h, "gameoverDeathReason");
		// Each reason gets its own text rather than the generic one; bomb deaths are not checked
		// for the prefix.
		Assert.NotEqual("gameover_generic_1", text);
		if (missed != Ob.bomb) Assert.StartsWith("gameover_" + reason + "_", text);
	}

	[Theory]
	[InlineData(Ob.gap, 0.45f, R.noJumpGapAlmost, 0)]
	[InlineData(Ob.gap, 0.55f, R.none, 1)]
	[InlineData(Ob.leanRight, 0.06f, R.none, 1)]
	[InlineData(Ob.leanRight, 0.02f, R.noLean, 0)]
	public void GapLandedShortOrLeanShortKillsOrStumbles(Ob type, float amount, R reason, int stumbles)
	{
		Host h = Run();
		Drive(h, 120, () => Straight(P.currentCell, false) && Obstacle(P.currentCell.next) == type);
		RoadCell obstacle = P.currentCell.next;
		// Road shows the next cell as its type and obstacle, such as "I_Tile gap".
		Assert.Equal("I_Tile " + type, Road(h)[1]);
		G.healthBoots = -1f; // boots spent: nothing takes a hit
		if (type == Ob.leanRight) h.Run("tilt " + amount);
		else
		{
			// to land at 'amount' on the gap: the jump lasts 2 / playerSpeedJump s and starts two frames into the swipe
			float start = 1f + amount - P.playerSpeed * (2f / G.globalSettings.playerSpeedJump + 2 * Host.FrameTime);
			while (P.cellProgress < start) h.Run("wait 0.02");
			h.Run("swipe up");
		}
		while (!Dying && !(P.currentCell == obstacle && P.cellProgress > 0.62f)) h.Run("wait 0.02");
		Assert.Equal(reason, P.deathReason);
		// A landing at 0.45 kills with noJumpGapAlmost while 0.55 only stumbles; a lean of 0.06
		// stumbles while 0.02 kills with noLean.
		Assert.Equal(stumbles, G.numStumbles);
	}

	[Fact]
	public void CoinsRaiseCoinEventFillTheStarAndPayItsCombo()
	{
		Host h = Run();
		int taken = 0;
		// Counts every coin taken from here on, whatever its value.
		CoinController.CoinEvent += (v, pos) => taken++;
		Drive(h, 200, () => G.starSegmentLevel == 1);
		// The star's first segment fills after 400 coins on this seeded road.
		Assert.Equal(400, taken);
		Assert.Equal(G.audioStar1, P.audio.lastPlayed);
		// One more frame so the labels, written before each frame's step, show the state reached
		// above.
		h.Run("wait 0.02");
		Assert.Equal(G.currentCoins.ToString("D4"), Label(h, "coinsLabel"));
		Assert.True(G.starTop.gameObject.activeSelf);
		Assert.Equal("+1000", Label(h, "uiLabel_ComboSoreAdd"));
	}

	[Fact]
	public void MagnetPullsNearCoinsAndMultipliesPerLevel()
	{
		Host h = Run(() => PlayerData.powerupMagnet = 3);
		int last = 0, far = 0;
		HashSet<int> gains = new HashSet<int>();
		CoinController.CoinEvent += (v, pos) =>
		{
			// Divides the coins gained since the previous event by the coin value's number plus
			// one; the set must end as {2}, so each gain under the magnet is twice that.
			if (P.magnetActive) gains.Add((G.currentCoins - last) / ((int)v + 1));
			// A coin taken more than 5 units from the runner shows that the magnet pulled it in.
			far += Vector3.Distance(pos, P.transform.position) > 5f ? 1 : 0;
			last = G.currentCoins;
		};
		Drive(h, 200, () => P.magnetActive);
		Drive(h, 30, () => !P.magnetActive);
		Assert.Equal(new[] { 2 }, gains);
		Assert.True(far > 0);
	}

	[Theory]
	[InlineData(1, CV.Two, 1500)]
	[InlineData(3, CV.Three, 3000)]
	public void BonusCoinsComePerCoinValueLevel(int level, CV value, int every)
	{
		Host h = Run(() => PlayerData.powerupCoinValues = level);
		CV first = CV.One;
		int at = 0;
		// Records the distance and value of only the first coin whose value is not One.
		CoinController.CoinEvent += (v, pos) => { if (v != CV.One && at == 0) { at = P.distanceTravelled; first = v; } };
		Drive(h, 250, () => at > 0);
		Assert.Equal(value, first);
		// With coin values at level 1 the first bonus coin comes after 1500 m, at level 3 after
		// 3000 m, each within 200 m.
		Assert.InRange(at, every, every + 200);
	}

	[Theory]
	[InlineData(PT.Magnet, "powerupMagnet", 100)]
	[InlineData(PT.Invisible, "powerupInvisibility", 150)]
	[InlineData(PT.Boost, "powerupBoost", 150)]
	[InlineData(PT.MegaCoin, "powerupMegaCoin", 0)]
	public void PickupsOfUpgradedTypesActForTheirDistance(PT type, string level, int distance)
	{
		// Sets the pickup's upgrade level to 1 through PlayerPrefs under the given key.
		Host h = Run(() => PlayerPrefs.SetInt(level, 1));
		PT? taken = null;
		int coins = 0;
		CoinController.CoinEvent += (v, pos) => coins++;
		// The ?? keeps the first pickup only, so later pickups do not change the type checked.
		PowerupsController.PowerupEvent += t => taken = taken ?? t;
		Drive(h, 120, () => taken != null);
		Assert.Equal(type, taken);
		// Right after the mega coin, the run's coins equal the coin events counted so far plus 50.
		if (type == PT.MegaCoin) { Assert.Equal(coins + 50, G.currentCoins); return; }
		int from = P.distanceTravelled;
		Drive(h, 60, () => !(type == PT.Magnet ? P.magnetActive : type == PT.Boost ? P.isBoosting : P.isInvisible));
		// The effect lasts its distance in metres, measured with a 10 m margin.
		Assert.InRange(P.distanceTravelled - from, distance, distance + 10);
		if (type != PT.Boost) return;
		// then a short invisibility
		from = P.distanceTravelled;
		// A boost ends with invisibility already on, which then lasts 50 to 60 m.
		Assert.True(P.isInvisible);
		Drive(h, 60, () => !P.isInvisible);
		Assert.InRange(P.distanceTravelled - from, 50, 60);
	}

	[Fact]
	public void HeadStartAndResurrectButtonsActInARun()
	{
		Host h = Run(() => { PlayerData.utilsAhead1000 = 1; PlayerData.utilsResurrect = 2; });
		h.Run("click Ahead1000");
		// The head start boosts at once and uses up the one held.
		Assert.True(P.isBoosting && G.ahead1000Active && PlayerData.utilsAhead1000 == 0);
		// a pause does not offer the used head start again
		h.Run("click Pause", "wait 0.5", "click Resume");
		Assert.False(G.buttonBoost1000.active);
		int from = P.distanceTravelled;
		Drive(h, 30, () => !P.isBoosting);
		// The head start covers roughly 400 m, checked within 395 to 410.
		Assert.InRange(P.distanceTravelled - from, 395, 410);
		h.Run("click Resurrect");
		// Clicking Resurrect uses one of the two held.
		Assert.Equal(1, PlayerData.utilsResurrect);
		// nor the resurrect while its wings are on
		h.Run("click Pause", "wait 0.5", "click Resume");
		Assert.False(G.buttonResurrect.active);
		// Drives until the invisibility from the resurrect ends, so the chaser can catch the
		// runner.
		Drive(h, 30, () => !P.isInvisible);
		Caught(h);
		h.Run("wait 2.5");
		// Caught while a resurrect was used, the runner is running again 2.5 s later instead of
		// going to the report.
		Assert.Equal(A.running, P.currentAction);
	}

	[Theory]
	[InlineData(0, 2)]
	[InlineData(1, 3)]
	public void EquippedHelmetTakesAHitPerLevel(int helmet, int hits)
	{
		Host h = Run(() => PlayerData.utilsHelmet = helmet);
		int ducks = 0;
		// Counts entries into duck cells; as Drive misses every duck obstacle, each of these is a
		// hit.
		PlayerController.PlayerEvent += (e, p) => ducks += e == PlayerController.playerEventType.newCell && Obstacle(p.currentCell) == Ob.duck ? 1 : 0;
		Drive(h, 300, () => Dying, Ob.duck);
		// With helmet 0 the runner dies on the second duck cell, with helmet 1 on the third.
		Assert.Equal(hits, ducks);
	}

	[Fact]
	public void TunnelAfterThemeCellsThenNewThemeWithMapAndMusic()
	{
		Host h = Run();
		Drive(h, 120, () => G.road.themeChangeState != RoadController.themeChangeStates.inactive);
		// The theme change begins only after at least numCellsToSwitchTheme cells.
		Assert.True(G.road.totalCellsSinceLastThemeChange >= G.globalSettings.numCellsToSwitchTheme);
		// the tunnel camera from the entrance until the exit cell
		List<CM> inside = new List<CM>();
		// Records the camera mode on each tunnel cell and returns false, so it never stops Drive
		// by itself.
		Func<bool> tunnel = () => { if (P.currentCell.isTunnelInterior) inside.Add(G.gameCamera.camMode); return false; };
		Drive(h, 60, () => P.currentCell.isTunnelInterior);
		h.Run("swipe up");
		// A swipe up inside the tunnel does not start a jump.
		Assert.Equal(A.running, P.currentAction);
		Drive(h, 30, () => tunnel() || G.road.roadThemesIndex == 1);
		Assert.True(G.isShowingMap);
		h.Run("wait 1");
		Assert.Equal("theme_forest", Label(h, "uiLabel_ThemeName"));
		// The map screen shows the next theme's name and the distance to it.
		Assert.Equal("600M", Label(h, "uiLabel_DistanceToNext"));
		Drive(h, 8, tunnel);
		Assert.False(G.isShowingMap);
		// Inside the tunnel the camera stayed in tunnel mode only; after it, game mode is back.
		Assert.Equal(new[] { CM.tunnel }, new HashSet<CM>(inside));
		Assert.Equal(CM.game, G.gameCamera.camMode);
		// The new theme switches the music to the second game track and the background green to
		// 0.6.
		Assert.Equal(G.musicGame[1], G.audio.clip);
		Assert.True(Mathf.Abs(Camera.main.backgroundColor.g - 0.6f) < 0.01f);
	}

	[Fact]
	public void TutorialHintsShowOnceOnTheCellBeforeAndNotInLaterRuns()
	{
		new Host(Play.NewSave());
		RoadTutorialController.SaveTutorialsDone(); // hints of earlier tests' runs go to a throwaway save
		Host h = Run();
		List<int> hints = new List<int>();
		List<float> times = new List<float>();
		RoadTutorialController.OnRoadTutorialTriggered += (i, d) => { hints.Add(i); times.Add(Time.time); };
		Drive(h, 120, () => hints.Contains(2));
		// Hint 2 fires on the cell before the duck obstacle.
		Assert.Equal(Ob.duck, Obstacle(P.currentCell.next));
		// up its full two seconds, though another hint came less than two seconds before it
		Assert.True(times[times.Count - 1] - times[times.Count - 2] < 2f);
		Drive(h, 1.9f);
		// The hint is still up at 1.9 s and gone by 2.1 s.
		Assert.Equal("tutorial_slide", Label(h, "uiLabel_Desc"));
		Drive(h, 0.2f);
		Assert.Null(Label(h, "uiLabel_Desc"));
		Drive(h, 200, () => hints.Contains(1) && hints.Contains(3));
		Caught(h);
		// Goes through the report and game over back to the title, then starts a second run on the
		// same save.
		h.Run("wait 2.5", "click MissionReport", "wait 1", "click GameOver", "wait 1", "click BackMenuFromGameOver", "wait 1", "click TapToStart", "wait 1.2");
		hints.Clear();
		Drive(h, 60);
		// The hints seen in the first run are saved as done, so the second run shows none.
		Assert.Empty(hints);
	}

	[Fact]
	public void ContinueCostsMoreEachTimeThenTheReportSavesTheRun()
	{
		Host h = Run(() => PlayerData.availableCoins = 250);
		Caught(h);
		h.Run("wait 2.5");
		// The first continue costs 100: 250 - 100 = 150.
		Assert.Equal("100", Label(h, "uiLabel_continuePrice"));
		h.Run("click Continue");
		Assert.Equal(150, PlayerData.availableCoins);
		// Waits out the invisibility after continuing so the chaser can catch the runner again.
		Drive(h, 30, () => !P.isInvisible);
		Caught(h);
		h.Run("wait 2.5", "click Continue");
		// The second continue costs 200, more than the 150 held, so the dialog stays open.
		Assert.Equal("200", Label(h, "uiLabel_continuePrice"));
		Assert.Equal(S.askForContinue, G.currentGameState);
		int coins = G.currentCoins, score = G.currentScore, distance = P.distanceTravelled;
		// a second tap while the dialog hides banks nothing more
		h.Run("click MissionReport", "click MissionReport");
		Assert.Equal(S.missionReport, G.currentGameState);
		// The report counts one game and adds this run's coins to the 150 left, with score,
		// longest run and total distance taken from this run.
		Assert.Equal(new[] { 1, 150 + coins, score, distance, distance },
			new[] { PlayerData.totalGames, PlayerData.availableCoins, PlayerData.highestScore, PlayerData.longestRun, PlayerData.totalDistance });
	}

	[Fact]
	public void ADoubleTapOnTheContinueChargesOnce()
	{
		Host h = Run(() => PlayerData.availableCoins = 300);
		Caught(h);
		h.Run("wait 2.5", "click Continue", "click Continue");
		// 300 - 100 = 200: only the first tap is charged.
		Assert.Equal(200, PlayerData.availableCoins);
	}

	[Fact]
	public void RestartPauseAndMainMenu()
	{
		Host h = Run();
		Drive(h, 60, () => P.currentCell.type == CT.L_Tile);
		// No swipe on the turn, so the runner dies with noTurn and the report comes up.
		h.Run("wait 3.5");
		// the fourth of the death reason's texts
		int seed = 0;
		// Range(1, 5) draws from 1 to 4; this finds the first seed whose first draw is 4, then
		// reseeds so the game's next draw gives it.
		do Rnd.seed = ++seed; while (Rnd.Range(1, 5) != 4);
		Rnd.seed = seed;
		h.Run("click MissionReport", "wait 1", "click GameOver", "wait 1");
		Assert.Equal("gameover_noTurn_4", Label(h, "gameoverDeathReason"));
		RoadCell first = G.road.roadCells[0];
		PlayerController runner = P;
		h.Run("click Restart");
		// Restart is checked before any wait: the state is still gameOver.
		Assert.Equal(S.gameOver, G.currentGameState);
		// The old road and runner were destroyed, so Unity's truthiness makes both false.
		Assert.False(first || runner);
		// The new runner stands on the new road's first cell.
		Assert.Equal(G.road.roadCells[0], P.currentCell);
		h.Run("click BackMenuFromGameOver", "wait 1", "click TapToStart", "wait 3", "click Pause");
		float progress = P.cellProgress;
		h.Run("wait 1");
		// While paused the runner's progress does not move.
		Assert.Equal(progress, P.cellProgress);
		h.Run("click Resume", "wait 0.1");
		Assert.True(P.cellProgress > progress);
		h.Run("click Pause", "wait 0.5", "click MainMenu");
		Assert.Equal(S.startMenu, G.currentGameState);
		// Going to the main menu builds a fresh road starting at cell index 0.
		Assert.Equal(0, G.road.roadCells[0].cellIndex);
	}
}
