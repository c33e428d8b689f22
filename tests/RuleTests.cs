/*
 * Tests game rules in two ways: direct checks of level-line parsing and saved-array conversion,
 * and play-throughs driven by a Game object that taps, waits, drags and reads a text rendering of
 * the screen. Each play test creates its own Game in a using statement, so it is disposed when the
 * test ends. Game.Upgraded seeds a save before play; its first argument is the gem balance and the
 * rest are hearts per level, as the gem and heart arithmetic below relies on. The helpers
 * countDown and commonType hold the polling loops that several tests share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void LevelInfoParsesAQuotedCsvLineAndKeepsDefaultsForAShortOne()
	{
		// The line returned for level 16 is parsed by the constructor, and the tuples below fix
		// which column lands in which field.
		GameLevelInfo info = new GameLevelInfo(LevelDetailManager.InfoForLevel(16));
		Assert.Equal((16, 3600, 10800, GameLevelType.MoveLimit, 8), (info.targetLevel, info.minTargetScore, info.targetScore, info.levelType, info.levelCountDownGoal));
		Assert.Equal((1.42f, 5, 16, 180f), (info.dessertSpawnDelay, info.dessertTypeMax, info.initialBubbleCount, info.boundingLinePosition));
		// Parsed floats are compared to four decimal places rather than exactly.
		Assert.Equal(0.25f, info.initialDropVelocity[0], 4);
		Assert.Equal(0.75f, info.initialDropVelocity[1], 4);
		Assert.Equal(new[] { 48, 58, 68 }, info.bubbleSizes);
		// Assert.Single checks that there is exactly one rectangle and returns it, so its fields
		// can be checked next.
		Rect box = Assert.Single(info.dessertDropBox);
		Assert.Equal((-150f, 400f, 300f, 48f), (box.x, box.y, box.width, box.height));
		Vector2 grid = Assert.Single(info.spawnGridSize);
		Assert.Equal((8f, 2f), (grid.x, grid.y));
		Assert.Equal((2, 10, 14, 12, 1f), (info.maxStarCount, info.starInitialDelay, info.starRepeatDelay, info.minBubbleCount, info.matchBubbleFactor));
		// The copy must carry the star and bubble fields as well as the target level.
		GameLevelInfo copy = info.Copy();
		Assert.Equal((16, 2, 10, 14, 12, 1f), (copy.targetLevel, copy.maxStarCount, copy.starInitialDelay, copy.starRepeatDelay, copy.minBubbleCount, copy.matchBubbleFactor));
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Assert.Equal(1.42f, new GameLevelInfo(LevelDetailManager.InfoForLevel(16)).dessertSpawnDelay);
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// A line with too few columns is ignored as a whole. Even the five given values are not
		// taken, and every field keeps its default (-1, 3000, Timer, 5, 1.5).
		GameLevelInfo shortInfo = new GameLevelInfo("4,2500,MoveLimit,7,1.25");
		Assert.Equal((-1, 3000, GameLevelType.Timer, 5, 1.5f), (shortInfo.targetLevel, shortInfo.minTargetScore, shortInfo.levelType, shortInfo.levelCountDownGoal, shortInfo.dessertSpawnDelay));
	}

	[Fact]
	public void SavedLevelArraysRoundTripThroughStrings()
	{
		// All MAXLEVELS entries start at -1, which is passed as the unset value below.
		int[] hearts = Enumerable.Repeat(-1, CBDManager.MAXLEVELS).ToArray();
		hearts[0] = 3;
		hearts[1] = 0;
		hearts[2] = 2;
		// The -1 entries after the first three are left out of the string. Level 1's 0 hearts is
		// kept because 0 is not the unset value.
		string saved = PBInfo.StringFromArray(hearts, ',', -1);
		Assert.Equal("3,0,2", saved);
		// Reading back with the full length and -1 as fill rebuilds the whole array.
		Assert.Equal(hearts, PBInfo.ArrayFromString<int>(saved, ',', CBDManager.MAXLEVELS, -1));
		// Without a length or fill value, the array has exactly as many entries as the string
		// holds.
		Assert.Equal(new[] { 0, 2, 0, 1 }, PBInfo.ArrayFromString<int>(PBInfo.StringFromArray(new[] { 0, 2, 0, 1 }, ','), ','));
	}

	[Fact]
	public void StartingALevelIsFreeBelowLevelThreeAndForReplaysAndCostsAGemOtherwise()
	{
		using Game g = Game.Upgraded(0, 3, 3, 3, 3, 3, 0);
		g.Do("tap Zones", "tap Sprinkled Buttons");
		int started = 0;
		// The save has 0 gems. Starts are counted until the gem shop opens, and the test expects
		// five free starts before the sixth is refused.
		foreach (int level in new[] { 2, 4, 6, 6, 6, 6 }) {
			g.Do("tap " + level);
			// An alert may come before the level panel and must be dismissed, or the Start tap
			// would miss.
			if (g.Screen.Contains("alert\n")) g.Do("tap OK");
			g.Do("tap Start");
			if (g.Has("BuyGemPanel")) break;
			started++;
			// Pop returns the score gained, so a positive value shows the level really began.
			Assert.True(g.Pop(() => g.Group()) > 0, g.Screen);
			g.Do("tap Pause", "tap Levels", "tap Quit");
		}
		Assert.Equal(5, started);
		g.Shows("alert\n  label No Gems\n  label You need at least one gem to play the next level.");
		g.Shows("  label Gem Shop\n  label 0\n");
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void WinningAZonesLastLevelUnlocksTheNextZoneOnlyWithEnoughHearts(int hearts)
	{
		using Game g = Game.Upgraded(30, Enumerable.Repeat(hearts, 14).Append(0).ToArray());
		g.StartLevel("Sprinkled Buttons", 15);
		g.Play();
		// Hearts won on level 15 are one per 3400 points, capped at 3. For example, hearts=1 with
		// a score of 7000 gives 14 + 2 = 16.
		int total = 14 * hearts + Math.Min(g.Score / 3400, 3);
		g.Do("wait 10");
		g.Shows("ZoneSelectPanel\n");
		// Twenty hearts are needed to unlock the next zone.
		if (total < 20) {
			int left = 20 - total;
			g.Shows("alert\n  label Not Enough Hearts\n  label You need " + left + " more heart" + (left > 1 ? "s" : "") + " to unlock the next zone.");
			// Each missing heart costs 3 gems. In the example, 4 hearts are missing, so the price
			// is 12 gems.
			g.Shows("or use " + 3 * left + " gems to unlock the zone now.\n");
			g.Do("tap Spend Gems", "wait 5");
			g.Shows("  label Congratulations! / You've unlocked the Jelly Bean Zone\n");
			g.Do("tap Continue", "tap Back");
			// The balance gains one gem per heart won on level 15 plus the fixed +3−1, then loses
			// the unlock price. In the example, 30 + 3 − 1 + 2 − 12 = 22.
			Assert.Equal(30 + 3 - 1 + total - 14 * hearts - 3 * left, g.Gems());
		} else {
			g.Shows("  label Congratulations! / You've unlocked the Jelly Bean Zone\n");
			g.Do("tap Continue");
			g.Shows("LevelStartPanel\n  label Level 16\n");
		}
	}

	/// <summary>
	/// Pops groups until a remaining-count label reaches zero. It checks after every pop that the
	/// label dropped by cost (clamped at 0), that the singular wording appeared at some point, and
	/// that the level is over.
	/// </summary>
	static void countDown(Game g, string pattern, int cost, string one)
	{
		bool sawOne = false;
		g.Do("wait 2");
		// The loop steps mirror the expected labels. With 19 bubbles and a cost of 3, they go 19,
		// 16, …, 4, 1, 0, so "1 Bubble Remaining" is reached.
		for (int left = g.Number(pattern); left > 0; left = Math.Max(left - cost, 0)) {
			sawOne |= g.Has(one);
			g.Pop(() => g.Group());
			Assert.Equal(Math.Max(left - cost, 0), g.Number(pattern));
		}
		g.Do("wait 2");
		Assert.True(g.Over && sawOne, g.Screen);
	}

	[Fact]
	public void ChainAndBubbleLimitsCountDownToTheEndOfTheLevel()
	{
		using Game g = Game.Upgraded(0, 1, 1, 0);
		g.StartLevel("Sprinkled Buttons", 2);
		g.Shows("  label 6 Chains Remaining\n");
		countDown(g, @"label (\d+) Chains? Remaining\n", 1, "  label 1 Chain Remaining");
		g.Do("wait 3", "tap Quit");
		g.StartLevel("Sprinkled Buttons", 3);
		g.Shows("  label 19 Bubbles Remaining\n");
		countDown(g, @"label (\d+) Bubbles? Remaining\n", 3, "  label 1 Bubble Remaining");
	}

	/// <summary>
	/// Polls up to 40 times, half a second apart, for a group of at least count pieces and returns
	/// its type. If none appears, it fails with the screen text.
	/// </summary>
	static string commonType(Game g, int count)
	{
		g.Do("wait 2");
		for (int i = 0; i < 40; i++) {
			List<Piece> group = g.Group();
			if (group.Count >= count) return group[0].Type;
			g.Do("wait 0.5");
		}
		throw new Exception("no group of " + count + ":\n" + g.Screen);
	}

	[Fact]
	public void MultiplierRisesOnARepeatedTypeAndResetsOnAnother()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 1");
		g.StartLevel("Sprinkled Buttons", 1);
		string first = commonType(g, 6);
		// A second chain of the same type doubles the gain to 1200 and shows x2. A chain of
		// another type still scores 1200, and the chain after it falls back to 600.
		Assert.Equal(600, g.Pop(() => g.Group(first)));
		Assert.Equal(1200, g.Pop(() => g.Group(first)));
		g.Shows("  label x2\n");
		string other = g.Group(null, first)[0].Type;
		Assert.Equal(1200, g.Pop(() => g.Group(other)));
		Assert.Equal(600, g.Pop(() => g.Group(null, other)));
	}

	[Fact]
	public void BonusStarsPopThePiecesTheyHit()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 1");
		g.StartLevel("Sprinkled Buttons", 1);
		int gain = 0;
		// Runs up to three rounds, stopping early once a round gains more than 1800 or the level
		// ends.
		for (int i = 0; i < 3 && gain <= 1800 && !g.Over; i++) {
			string type = commonType(g, 7);
			g.Pop(() => g.Group(type), 5);
			g.Pop(() => g.Group(null, type));
			int before = g.Score;
			// The drag starts with one "Horizontal3" piece of the chosen type, followed by two
			// plain ones. The wait lets the stars finish popping what they hit before the gain is
			// measured.
			g.Pop(() => g.Group(type, null, "Horizontal3").Take(1).Concat(g.Group(type).Take(2)));
			g.Do("wait 1");
			gain = g.Score - before;
		}
		Assert.True(gain > 1800, g.Screen);
	}

	[Fact]
	public void BoltPopsEveryPieceOfItsChainTypeAndOfTheCommonestOther()
	{
		using Game g = Game.Upgraded(0, Enumerable.Repeat(3, 22).ToArray());
		g.StartLevel("Jelly Bean", 22);
		// Lists the distinct GP piece types above y 600, so the counts before and after a bolt can
		// be compared.
		Func<List<string>> types = () => g.Pieces().Where(p => p.Type.StartsWith("GP") && p.Y < 600).Select(p => p.Type).Distinct().ToList();
		// Runs up to 2000 half-second steps until the lightning sound is logged. A lost level is
		// restarted at once.
		for (int i = 0; i < 2000 && !g.Log.Contains("sound LIGHTNINGSOUND "); i++) {
			if (g.Over) g.Do("tap Retry", "tap Start");
			g.Do("wait 0.5");
			List<Piece> chain = g.Group();
			Piece bolt = g.Group("Bolt").FirstOrDefault();
			if (bolt == null || chain.Count < 4 || g.Over) continue;
			List<string> kinds = types();
			int score = g.Score;
			// The bolt must come first in the drag, followed by two pieces of the chain.
			g.Drag(chain.Take(2).Prepend(bolt));
			// A drag that did not score had no effect, so that attempt is skipped.
			if (g.Score <= score) continue;
			List<string> left = types();
			Assert.DoesNotContain(chain[0].Type, left);
			// At least two types must vanish: the chain's own type and one other.
			Assert.True(left.Count <= kinds.Count - 2, string.Join(" ", kinds) + "\n" + g.Screen);
			g.Do("wait 1");
		}
		Assert.Contains("sound LIGHTNINGSOUND ", g.Log);
	}
}
