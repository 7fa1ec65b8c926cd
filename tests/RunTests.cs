using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Ob = CellCollider.obstacleType;
using R = PlayerController.playerCollisionResult;
using S = GameController.gameState;

/// <summary>The run (issue 4): each job from the title's tap, then the rules the jobs rest on.</summary>
public class RunTests
{
	static GameController G { get { return Play.Game; } }
	static PlayerController P { get { return Play.Game.playerController; } }
	static bool Dying { get { return P.currentAction == PlayerController.playerAction.dying; } }

	/// <summary>From the title into a run on a seeded road, after the given saved progress.</summary>
	static Host Run(Action saved = null, int seed = 1)
	{
		Host host = Play.Start(() => { PlayerData.nextCollectStampTime = TimeManager.GetTargetDateTime(86400).ToString(); if (saved != null) saved(); });
		UnityEngine.Random.seed = seed;
		host.Run("click TapToStart", "wait 1.2");
		return host;
	}

	/// <summary>Plays on as a player would: turns, jumps, slides and leans past all but the obstacles of type miss.</summary>
	static void Drive(Host host, float seconds, Func<bool> done = null, Ob? miss = null)
	{
		float tilt = 0f;
		for (float t = 0f; t < seconds && !(done != null && done()); )
		{
			RoadCell cell = P.currentCell;
			float prog = P.cellProgress;
			bool running = G.currentGameState == S.playing && P.currentAction == PlayerController.playerAction.running;
			bool alive = G.currentGameState == S.playing && !Dying && P.currentAction != PlayerController.playerAction.dead;
			Ob? here = cell.cellCollider ? cell.cellCollider.obstacle : (Ob?)null;
			Ob? ahead = cell.next && cell.next.cellCollider ? cell.next.cellCollider.obstacle : (Ob?)null;
			if (here == miss) here = null;
			if (ahead == miss) ahead = null;
			float want = here == Ob.leanLeft && prog < 0.65f || ahead == Ob.leanLeft && prog > 0.4f ? -1f
				: here == Ob.leanRight && prog < 0.65f || ahead == Ob.leanRight && prog > 0.4f ? 1f : 0f;
			string cmd = "wait 0.02";
			if (want != tilt) cmd = "tilt " + (tilt = want);
			else if ((cell.type == RoadCell.cellType.L_Tile || cell.type == RoadCell.cellType.T_Tile) && prog < 0.4f && P.pendingDirection == P.currentDirection && alive)
				cmd = cell.exitDirection == RoadCell.turnRight(cell.direction) ? "swipe right" : "swipe left";
			else if (alive && prog > 0.05f && prog < 0.3f && P.currentAction != PlayerController.playerAction.jumping && (here == Ob.jump || here == Ob.gap || here == Ob.bomb))
				cmd = "swipe up";
			else if (running && prog > 0.05f && prog < 0.3f && here == Ob.duck)
				cmd = "swipe down";
			host.Run(cmd);
			t += cmd.StartsWith("swipe") ? 0.14f : 0.02f;
		}
	}

	static string Label(Host host, string name)
	{
		foreach (string line in host.Show().Split('\n'))
			if (line.Contains("/" + name + ": ")) return line.Substring(line.IndexOf(": ") + 2).Trim();
		return null;
	}

	// ---- job 1 ----
	[Fact]
	public void TapToStartOpensThenRunsTheRoadFasterWithLabels()
	{
		Host host = Play.Start();
		UnityEngine.Random.seed = 7;
		host.Run("click TapToStart");
		Assert.Equal(S.opening, G.currentGameState);
		host.Run("wait 1.2");
		Assert.Equal(S.playing, G.currentGameState);
		Assert.Equal(G.road.roadCells[0], P.currentCell);
		Drive(host, 6);
		Assert.True(P.currentCell.cellIndex >= 5);
		Assert.True(Vector3.Distance(P.transform.position, P.currentCell.position) < 6f);
		Assert.True(P.playerSpeed > G.globalSettings.playerSpeedStart);
		// the labels are written before this frame's step
		Assert.InRange(int.Parse(Label(host, "distanceLabel").TrimEnd('m')), P.distanceTravelled - 1, P.distanceTravelled);
		Assert.InRange(int.Parse(Label(host, "scoreLabel")), G.currentScore - 10, G.currentScore);
		Assert.True(G.currentScore >= P.distanceTravelled);
		Drive(host, 160);
		Assert.Equal(R.none, P.deathReason);
		Assert.Equal(G.globalSettings.playerSpeedMax, P.playerSpeed);
	}

	/// <summary>Runs on to a clear straight cell with a clear one ahead, early on it.</summary>
	static void ToPlain(Host host)
	{
		Drive(host, 60, () => P.currentAction == PlayerController.playerAction.running && P.cellProgress < 0.25f
			&& P.currentCell.type == RoadCell.cellType.I_Tile && !P.currentCell.cellCollider
			&& P.currentCell.next && P.currentCell.next.type == RoadCell.cellType.I_Tile && !P.currentCell.next.cellCollider);
	}

	/// <summary>Two wrong turns within 4 s: the chaser catches the runner.</summary>
	static void Caught(Host host)
	{
		ToPlain(host);
		host.Run("swipe left", "wait 1.2");
		ToPlain(host);
		host.Run("swipe left");
		Assert.Equal(R.caughtByMonster, P.deathReason);
	}

	// ---- job 2 ----
	[Fact]
	public void SwipesTurnJumpAndSlideAndTiltLeans()
	{
		Host host = Run();
		Drive(host, 60, () => P.currentCell.type == RoadCell.cellType.L_Tile && P.cellProgress < 0.3f);
		RoadCell turn = P.currentCell;
		host.Run(turn.exitDirection == RoadCell.turnRight(turn.direction) ? "swipe right" : "swipe left");
		Drive(host, 2, () => P.currentCell != turn);
		Assert.Equal(turn.exitDirection, P.currentDirection);
		ToPlain(host);
		host.Run("swipe up");
		Assert.Equal(PlayerController.playerAction.jumping, P.currentAction);
		ToPlain(host);
		host.Run("swipe down");
		Assert.Equal(PlayerController.playerAction.sliding, P.currentAction);
		host.Run("tilt 1", "wait 0.5");
		Assert.True(P.tilt > 0.35f);
	}

	[Fact]
	public void WrongTurnStumblesAndMissedTurnKills()
	{
		Host host = Run();
		ToPlain(host);
		host.Run("swipe left");
		Assert.Equal(PlayerController.playerAction.stumble, P.currentAction);
		Assert.Equal(P.currentDirection, P.pendingDirection);
		Assert.Equal(1, G.numStumbles);
		Drive(host, 60, () => P.currentCell.type == RoadCell.cellType.L_Tile);
		host.Run("wait 1");
		Assert.Equal(R.noTurn, P.deathReason);
	}

	[Theory]
	[InlineData(1.2f, R.caughtByMonster)]
	[InlineData(4.5f, R.none)]
	public void SecondStumbleIsCaughtOnlyWithinFourSeconds(float gap, R reason)
	{
		Host host = Run();
		ToPlain(host);
		host.Run("swipe left", "wait " + gap);
		ToPlain(host);
		host.Run("swipe left");
		Assert.Equal(reason, P.deathReason);
	}

	[Theory]
	[InlineData(0f, false)]
	[InlineData(1f, true)]
	public void SwipeLengthFollowsSensitivity(float sensitivity, bool jumps)
	{
		Host host = Run(() => PlayerData.settingsSensitivity = sensitivity);
		ToPlain(host);
		// a 60 px drag: short of 20% of the 480 px side, past 4% of it
		foreach (float y in new[] { 240f, 270f, 300f })
		{
			Input.SetTouches(new Touch { position = new Vector2(400f, y), phase = y == 240f ? TouchPhase.Began : TouchPhase.Moved });
			Engine.RunFrame(Host.FrameTime);
		}
		Assert.Equal(jumps, P.currentAction == PlayerController.playerAction.jumping);
	}

	// ---- job 3 ----
	[Theory]
	[InlineData(Ob.jump, R.noJumpObstacle)]
	[InlineData(Ob.duck, R.noDuck)]
	[InlineData(Ob.gap, R.noJumpGap)]
	[InlineData(Ob.leanLeft, R.noLean)]
	[InlineData(Ob.leanRight, R.noLean)]
	[InlineData(Ob.bomb, R.hitBomb)]
	public void EachMissedObstacleKillsWithItsReasonOnTheReport(Ob missed, R reason)
	{
		Host host = Run();
		Drive(host, 300, () => Dying, missed);
		Assert.Equal(reason, P.deathReason);
		host.Run("wait 2.5", "click MissionReport", "wait 1", "click GameOver", "wait 1");
		string text = Label(host, "gameoverDeathReason");
		Assert.NotEqual("gameover_generic_1", text);
		if (missed != Ob.bomb) Assert.StartsWith("gameover_" + reason + "_", text);
	}

	/// <summary>Runs to the cell before the first obstacle of the type, early on it.</summary>
	static void Before(Host host, Ob type)
	{
		Drive(host, 120, () => P.currentCell.type == RoadCell.cellType.I_Tile && !P.currentCell.cellCollider && P.cellProgress < 0.3f
			&& P.currentCell.next && P.currentCell.next.cellCollider && P.currentCell.next.cellCollider.obstacle == type);
	}

	static void PassObstacle(Host host)
	{
		RoadCell obstacle = P.currentCell.next;
		while (!Dying && !(P.currentCell == obstacle && P.cellProgress > 0.62f)) host.Run("wait 0.02");
	}

	[Theory]
	[InlineData(0.45f, R.noJumpGapAlmost)]
	[InlineData(0.55f, R.NoJumpGapOnlyJust)]
	public void GapLandingTooSoonKillsAndJustShortStumbles(float landing, R result)
	{
		Host host = Run();
		Before(host, Ob.gap);
		G.healthBoots = -1f; // boots spent: nothing takes the hit
		// the jump lasts 2 / playerSpeedJump s and starts two frames into the swipe
		float start = 1f + landing - P.playerSpeed * (2f / G.globalSettings.playerSpeedJump + 2 * Host.FrameTime);
		while (P.cellProgress < start) host.Run("wait 0.02");
		host.Run("swipe up");
		PassObstacle(host);
		Assert.Equal(result == R.noJumpGapAlmost ? result : R.none, P.deathReason);
		Assert.Equal(result == R.NoJumpGapOnlyJust ? 1 : 0, G.numStumbles);
	}

	[Theory]
	[InlineData(0.06f, 1, R.none)]
	[InlineData(0.02f, 0, R.noLean)]
	public void ShortLeanStumblesAndTooLittleKills(float tilt, int stumbles, R reason)
	{
		Host host = Run();
		Before(host, Ob.leanRight);
		host.Run("tilt " + tilt);
		PassObstacle(host);
		Assert.Equal(reason, P.deathReason);
		Assert.Equal(stumbles, G.numStumbles);
	}
}
