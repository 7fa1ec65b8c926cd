/*
 * Checks that starting from Init reaches the Game scene's title without engine errors, and that
 * commands with non-numeric arguments answer "not a number" lines.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void InitLoadsGameAndReachesTitle()
	{
		Host host = Play.Start();
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(GameController.gameState.startMenu, Play.Game.currentGameState);
		Assert.True(Play.Game.ui_TITLE.activeInHierarchy);
		Assert.Contains("TopScore: 0", host.Show());
		Assert.Equal(0, Engine.errorCount);
	}

	[Fact]
	public void ATypedValueThatIsNotANumberAnswersALine()
	{
		Host host = Play.Start();
		host.Run("click Mission", "wait 1");
		// Uses Command directly, as Play.Run expects an empty answer.
		foreach (string command in new[] { "wait abc", "tilt", "slide MissionsScrollBar abc" })
			Assert.Equal("not a number: " + command, host.Command(command));
	}
}
