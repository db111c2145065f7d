/*
 * Drives local matches to their end and checks which win and lose screens show: by the clock with
 * unequal deaths, by the clock with equal deaths, and by one player being put out.
 */
using Xunit;

/// <summary>How a local match ends, through the level as the example builds it.</summary>
public class MatchEndTests : LevelTest {
	private GameHandler handler { get { return Get<GameHandler> ("GameHandler"); } }

	[Fact]
	public void WhenTheClockRunsOutThePlayerInPlayWithFewestDeathsWinsAndEmptySlotsCannotTie () {
		StartMatch (0, 1);
		for (int i = 0; i < 3; i++)
			handler.PlayerDeath (0);
		// A time left shorter than the 0.1 s run ends the match inside it; three deaths for slot 0
		// leave slot 1 the only one with fewest, so empty slots 2 and 3 must not count as tied.
		handler.matchTimeLeft = 0.01f;
		Do ("run 0.1");
		Assert.Equal ("END!", handler.MatchTimer.text);
		Assert.True (Shown ("GameHandler.playerWinScreen[1]") && Shown ("GameHandler.playerLoseScreen[0]"));
		Assert.False (Shown ("GameHandler.playerWinScreen[0]") || Shown ("GameHandler.playerLoseScreen[1]"));
	}

	[Fact]
	public void ATieLosesEveryoneAndStaysATie () {
		StartMatch (0, 1);
		handler.matchTimeLeft = 0.01f;
		Do ("run 0.1");
		Assert.Equal ("TIE!", handler.MatchTimer.text);
		// Every slot, joined or not, is expected to show its lose screen.
		for (int i = 0; i < 4; i++)
			Assert.True (Shown ("GameHandler.playerLoseScreen[" + i + "]") && !Shown ("GameHandler.playerWinScreen[" + i + "]"));
	}

	[Fact]
	public void APlayerPutOutLeavesTheLastOneInPlayTheWinner () {
		StartMatch (0, 1);
		Do ("call Player0 GameOverPlayer");
		Assert.False (Shown ("Player0"));
		Assert.True (Shown ("GameHandler.playerLoseScreen[0]") && Shown ("GameHandler.playerWinScreen[1]"));
	}
}
