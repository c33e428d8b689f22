/*
 * End-to-end tests that drive the game through Game and check its screens, saved progress, log and
 * gem balance. They cover the tutorial, winning and losing a level, continuing for a gem, pausing,
 * the interstitial count, the gravity inverter, and unlocking zones and levels. Most start a fresh
 * game and tap OK on the opening alert; others load crafted prefs through Game.Upgraded to begin
 * with hearts and gems already earned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Renders a level cell the way the screen dump shows it: the cell number, the global level
	/// number n + 15 * zone, then three heart icons, filled for each heart earned. For example,
	/// cell(1, 0, 1) gives Cell 1 "16" with three BigHeartBlack.
	/// </summary>
	static string cell(int n, int hearts, int zone = 0)
	{
		return "  button Cell " + n + " \"" + (n + 15 * zone) + "\"" + string.Concat(Enumerable.Range(0, 3).Select(i => i < hearts ? " BigHeart" : " BigHeartBlack")) + "\n";
	}

	[Fact]
	public void TutorialRunsToItsEndAndOpensLevelOne()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 1", "tap Play");
		Assert.True(g.Has("  label Welcome to Candy Bubble Drop! Pop the falling bubbles to score points."), g.Screen);
		g.Do("tap Next", "wait 4");
		Assert.True(g.Has("  label Drag your finger across three bubbles of the same type to pop them."), g.Screen);
		Assert.DoesNotContain("button Next", g.Screen);
		// The first tutorial chain of three must score exactly 600.
		Assert.Equal(600, g.Pop(() => g.Group()));
		Assert.True(g.Has("  label Great! The longer the chain, the more points it scores."), g.Screen);
		g.Do("tap Next", "wait 4");
		Assert.True(g.Has("  label Now connect five bubbles of the same type: a chain of five leaves a bonus bubble."), g.Screen);
		g.Pop(() => g.Group(), 5);
		Assert.True(g.Has("  label Pop the bonus bubble in a chain to set its stars free for extra points."), g.Screen);
		g.Do("wait 3");
		// Chains the bonus bubble first, followed by two plain bubbles of its own type.
		g.Pop(() => g.Pieces().Where(p => p.Bonus != "").Take(1).SelectMany(b => g.Group(b.Type).Take(2).Prepend(b)));
		Assert.True(g.Has("  label A chain holds only one type of bubble: crossing another type cancels it."), g.Screen);
		foreach (string step in new[] { "Every level has a limit of time, chains or bubbles. Reach the goal before it runs out!", "The score bar fills as you score: the goal earns one heart, twice the goal two, three times the goal three.", "Every new heart earns a gem. Spend gems to play new levels, or to go on when a limit runs out.", "You're ready to play. Have fun!" }) {
			g.Do("tap Next");
			Assert.True(g.Has("  label " + step), g.Screen);
		}
		g.Do("tap Next");
		g.Shows("LevelStartPanel\n  label Level 1\n  label Goal: 2,000\n  label Limit: 40 Seconds\n");
		Assert.DoesNotContain("TutorialPanel", g.Screen);
	}

	[Fact]
	public void LevelWonEarnsHeartsAndAGemEachAndUnlocksTheNextLevelSaved()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 1");
		g.StartLevel("Sprinkled Buttons", 1);
		g.Play();
		g.Do("wait 3");
		g.Shows("LevelWinPanel\n  label Level: 1\n");
		int score = g.Number(@"label Score: ([\d,]+)\n");
		// Hearts count whole multiples of the 2,000 goal, capped at three. For example, a score of
		// 4,500 gives 2.
		int hearts = Math.Min(score / 2000, 3);
		Assert.InRange(hearts, 1, 3);
		g.Do("tap Next", "background");
		g.Shows("LevelSelectPanel\n  label Sprinkled Buttons\n  label Zone Score: " + score.ToString("N0"));
		// After the win, level 2 is open with no hearts while level 3 stays padlocked.
		g.Shows(cell(1, hearts) + cell(2, 0) + "  button Cell 3 \"3\" padlock\n");
		string log = g.Log;
		Assert.Contains("Event: LevelSuccess (L0000-" + hearts + ")", log);
		Assert.Contains("sound EARNEDHEART ", log);
		using Game again = new Game(g.Dir);
		// The second game reuses g's folder, so it must show the starting 5 gems plus one per
		// heart saved by the first game.
		Assert.Equal(5 + hearts, again.Gems());
		again.Do("tap Zones", "tap Sprinkled Buttons");
		again.Shows(cell(1, hearts) + cell(2, 0));
	}

	[Fact]
	public void LevelLostOnItsTimeLimitContinuesForOneGem()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 1");
		g.StartLevel("Sprinkled Buttons", 1);
		int gems = 5;
		// Each attempt pops three chains 7 s apart, each of a different type from the one before,
		// then waits up to 40 s for the level to end. An attempt that ends on time and continues
		// without bubbles piling too high stops the loop; any other attempt retries.
		for (int attempt = 0; attempt < 5; attempt++) {
			string last = null;
			for (int i = 0; i < 3; i++) {
				g.Do("wait 7");
				if (g.Over) break;
				Assert.Equal(600, g.Pop(() => g.Group(null, last).OrderByDescending(p => p.Y)));
				last = g.Popped[0].Type;
			}
			for (int i = 0; i < 40 && !g.Over; i++) g.Do("wait 1");
			if (g.Has("  label Time Expired")) {
				g.Shows("GameOverPanel\n  label Game Over\n  label Time Expired\n  label +15 Seconds\n  label Spend 1 Gem to add 15 seconds to the timer, and continue this level?\n");
				g.Do("tap Continue");
				gems--;
				if (!g.Has("  label Bubbles Piled Too High")) break;
			}
			g.Do("tap Retry", "tap Start");
		}
		Assert.DoesNotContain("GameOverPanel", g.Screen);
		// Right after a continue the clock must read 14 whole seconds.
		Assert.Equal(14, g.Number(@"Time Remaining: (\d+)\.\ds"));
		g.Do("tap Pause", "tap Gems");
		// Each continue must have taken one gem from the starting five.
		Assert.Equal(gems, g.Number(@"Gem Shop\n  label (\d+)\n"));
	}

	[Fact]
	public void LevelStartShowsAnInterstitialAtMostOnceInItsDelay()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 1");
		g.StartLevel("Sprinkled Buttons", 1);
		g.Do("tap Pause", "tap Levels", "tap Quit", "tap 1", "tap Start");
		// Quit closes input and returns the log, which must hold exactly one shown ad across both
		// starts of level 1.
		Assert.Equal(1, g.Quit().Split('\n').Count(l => l == "Unity Ads shows an ad"));
	}

	[Fact]
	public void PauseFreezesTheLevelAndRestartsItOrSelectsAnother()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 1");
		g.StartLevel("Sprinkled Buttons", 1);
		g.Do("wait 3");
		Assert.Equal(600, g.Pop(() => g.Group()));
		g.Do("tap Pause");
		g.Shows("PausePanel\n  label Paused\n  toggle Sound on\n  toggle Music on\n  button Resume\n  button Retry\n  button Levels\n");
		// The time is kept as a string to check that it stays unchanged during three paused
		// seconds. After resuming, it must drop by 2 to 4 seconds.
		string time = g.Number(@"Time Remaining: (\d+)\.\ds") + "";
		g.Do("wait 3");
		g.Shows("Time Remaining: " + time + ".");
		g.Do("tap Resume", "wait 3");
		Assert.DoesNotContain("PausePanel", g.Screen);
		Assert.InRange(g.Number(@"Time Remaining: (\d+)\.\ds"), int.Parse(time) - 4, int.Parse(time) - 2);
		g.Do("tap Pause", "tap Retry");
		g.Shows("alert\n  label Restart Level?\n");
		g.Do("tap Restart");
		g.Shows("LevelStartPanel\n  label Level 1\n");
		Assert.Equal(0, g.Score);
		g.Do("tap Start", "tap Pause", "tap Levels");
		g.Shows("alert\n  label Select New Level?\n");
		g.Do("tap Quit");
		g.Shows("LevelSelectPanel\n  label Sprinkled Buttons\n");
		Assert.DoesNotContain("PausePanel", g.Screen);
	}

	[Fact]
	public void GravityInverterLiftsTheBubblesAndAddsTime()
	{
		using Game g = Game.Upgraded(12, 3, 3, 3, 3, 3, 3, 3, 3, 3, 0);
		g.Do("tap Zones", "tap Sprinkled Buttons", "tap 10");
		g.Shows("alert\n  label Gravity Inverter\n");
		g.Shows("  button Invert \"x3\"\n");
		g.Do("tap Ok", "tap Add Inverter");
		g.Shows("  button Invert \"x4\"\n");
		g.Do("tap Start", "wait 3");
		int time = g.Number(@"Time Remaining: (\d+)\.\ds");
		double height = g.Pieces().Average(p => p.Y);
		g.Do("tap Invert");
		g.Shows("  button Invert \"x3\" disabled\n");
		// Inverting must add 9 to 10 seconds, and the button stays disabled until the inverter
		// count shows again without it.
		Assert.InRange(g.Number(@"Time Remaining: (\d+)\.\ds"), time + 9, time + 10);
		g.Do("wait 1");
		// Within a second the mean y of the pieces must rise by more than 50.
		Assert.True(g.Pieces().Average(p => p.Y) > height + 50, g.Screen);
		g.Do("wait 6");
		// After the effect, every piece must lie between x 100 and 540 with y under 1000.
		Assert.True(g.Pieces().All(p => p.X > 100 && p.X < 540 && p.Y < 1000), g.Screen);
		g.Shows("  button Invert \"x3\"\n");
		g.Do("tap Pause", "tap Gems");
		Assert.Equal(13, g.Number(@"Gem Shop\n  label (\d+)\n"));
	}

	[Fact]
	public void ZoneSelectUnlocksTheNextZoneForGems()
	{
		using Game g = Game.Upgraded(30, Enumerable.Repeat(1, 15).ToArray());
		g.Do("tap Zones");
		g.Shows("  label 15\n  button Zone 1 \"Sprinkled Buttons\" BigHeart \"15\"\n  button Zone 2 \"Jelly Bean\" padlock BigHeartBlack \"20\"\n  button Zone 3 \"Candied Orange\" padlock BigHeartBlack \"??\" disabled\n");
		g.Do("tap Jelly Bean");
		g.Shows("alert\n  label Not Enough Hearts\n  label You need 5 more hearts to unlock the next zone. You can replay levels you've already completed to try and earn more hearts, or use 15 gems to unlock the zone now.\n");
		g.Do("tap Spend Gems", "wait 5");
		g.Shows("  label Congratulations! / You've unlocked the Jelly Bean Zone\n");
		g.Do("tap Continue");
		// Once Jelly Bean is open, Candied Orange shows its heart cost of 45 in place of ??.
		g.Shows("  button Zone 2 \"Jelly Bean\" BigHeart \"0\"\n  button Zone 3 \"Candied Orange\" padlock BigHeartBlack \"45\"\n");
		g.Do("tap Jelly Bean");
		g.Shows("LevelSelectPanel\n  label Jelly Bean\n");
		g.Shows(cell(1, 0, 1) + "  button Cell 2 \"17\" padlock\n");
		g.Do("tap Back", "tap Back");
		Assert.Equal(18, g.Gems());
	}

	[Fact]
	public void LevelSelectOpensOnlyUnlockedLevels()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 1", "tap Zones");
		// A fresh game has 0 hearts, and the second zone needs 20.
		g.Shows("ZoneSelectPanel\n  label Select a Zone\n  label 0\n  button Zone 1 \"Sprinkled Buttons\" BigHeart \"0\"\n  button Zone 2 \"Jelly Bean\" padlock BigHeartBlack \"20\"\n");
		g.Do("tap Sprinkled Buttons");
		// Only level 1 is open at first; levels 2 and 15 must show padlocks.
		g.Shows("LevelSelectPanel\n  label Sprinkled Buttons\n  label Zone Score: 0\n" + cell(1, 0) + "  button Cell 2 \"2\" padlock\n");
		g.Shows("  button Cell 15 \"15\" padlock\n");
		// Tapping a padlocked level must not open the start panel.
		g.Do("tap 2");
		Assert.DoesNotContain("LevelStartPanel", g.Screen);
		g.Do("tap 1");
		g.Shows("LevelStartPanel\n  label Level 1\n  label Goal: 2,000\n  label Limit: 40 Seconds\n");
		g.Do("tap Levels");
		g.Shows("LevelSelectPanel");
		Assert.DoesNotContain("LevelStartPanel", g.Screen);
		g.Do("tap Back");
		g.Shows("ZoneSelectPanel");
		g.Do("tap Back");
		Assert.StartsWith("TitlePanel\n", g.Screen);
	}
}
