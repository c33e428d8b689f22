/*
 * Tests title-screen flows: the first-run welcome, the gem shop, rewarded videos, the daily
 * roulette, settings, leaderboards, achievements, sharing, the remove-ads offer and migration of
 * older saves. Several tests quit a Game and start a second one on the same g.Dir to see what was
 * saved. Quit returns the run's log, which is searched for analytics events, sound calls and
 * service calls. The prefs strings hold tab-separated key and value lines that seed saved
 * preferences before the game starts.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using CBD;

public class TitleTests
{
	/// <summary>
	/// Wins the first level of the first zone and returns the final score. The label groups
	/// thousands with commas, so the pattern accepts them.
	/// </summary>
	static int winLevelOne(Game g)
	{
		g.StartLevel("Sprinkled Buttons", 1);
		g.Play();
		g.Do("wait 3");
		return g.Number(@"label Score: ([\d,]+)\n");
	}

	[Fact]
	public void FirstStartShowsTheTitleAWelcomeAndFiveGems()
	{
		using Game g = new Game();
		// Play stays disabled while the welcome alert is open.
		g.Shows("TitlePanel\n  label Candy Bubble Drop\n  label 5\n  button Play disabled\n");
		g.Shows("alert\n  label Welcome\n  label Thanks for downloading and playing Candy Bubble Drop by Your Company. / We hope you enjoy it!\n  button OK\n  button How to Play\n");
		g.Do("tap OK");
		Assert.DoesNotContain("Welcome", g.Screen);
		Assert.Equal(5, g.Gems());
		g.Shows("  button Play\n  button Zones\n");
		// The first run logs FirstRun. A restart on the same directory logs the balance padded to
		// four digits instead.
		Assert.Contains("Event: GameStart (FirstRun)", g.Quit());
		using Game again = new Game(g.Dir);
		again.Do("wait 1");
		// The welcome is shown only on the first run.
		Assert.DoesNotContain("alert", again.Screen);
		Assert.Equal(5, again.Gems());
		Assert.Contains("Event: GameStart (Gems: 0005)", again.Quit());
	}

	[Fact]
	public void GemShopPurchaseIsRefusedAndRestoreFindsNothing()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 3", "background", "tap Gems");
		g.Shows("BuyGemPanel\n  label Gem Shop\n  label 5\n");
		foreach (string gems in new[] { "10 Gems", "100 Gems" }) {
			g.Do("tap " + gems);
			// Each purchase fails here, and the balance stays at 5.
			g.Shows("alert\n  label Purchase Failed\n  label Unable to complete purchase at this time. Please try again later.\n");
			g.Do("tap OK");
			g.Shows("  label Gem Shop\n  label 5\n");
		}
		g.Do("tap Close", "tap Restore");
		g.Shows("alert\n  label Unable to Restore\n  label No items were found that could be restored.\n");
		g.Do("tap OK");
		Assert.Equal(5, g.Gems());
		Assert.Contains("Event: PurchaseFail (10 gems:PaymentNotMade)", g.Quit());
	}

	[Fact]
	public void EarningFreeGemsByVideoCountsDownTheAward()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 1");
		// The video award counts down by one each time. The first video brings 5 up to 8, and the
		// second brings it to 10, after which the label uses the singular "Gem".
		g.Shows("  button Earn Free Gems \"Earn 3 Free Gems\"\n");
		g.Do("tap Earn Free Gems");
		g.Shows("  button Earn Free Gems \"Earn 2 Free Gems\"\n");
		g.Do("tap Gems");
		g.Shows("  label Gem Shop\n  label 8\n");
		g.Do("tap Earn Free Gems");
		g.Shows("  label Gem Shop\n  label 10\n");
		g.Shows("  button Earn Free Gems \"Earn 1 Free Gem\"\n");
		// Each award plays exactly one ad.
		Assert.Equal(2, g.Quit().Split('\n').Count(l => l == "Unity Ads shows an ad of zone rewardedVideoZone"));
	}

	[Fact]
	public void DailyRouletteAwardsGemsOncePerDay()
	{
		// The last roulette date is set to the previous day, so the daily bonus is due.
		string yesterday = DateTime.Now.Date.AddDays(-1).ToShortDateString();
		using Game g = new Game(prefs: "PBAppVersion\t1.3.0\nkLAD66\t" + yesterday + "\n");
		g.Do("wait 3");
		g.Shows("RoulettePanel\n  label Daily Gem Bonus!\n  label x1\n  label x2\n  label x3\n  label x5\n  label x10\n");
		g.Do("wait 10");
		Assert.DoesNotContain("RoulettePanel", g.Screen);
		int gems = g.Gems();
		// The award must be one of the five multipliers on the wheel, added to the 5 starting
		// gems.
		Assert.Contains(gems - 5, new[] { 1, 2, 3, 5, 10 });
		g.Quit();
		using Game again = new Game(g.Dir);
		// A second start on the same day skips the roulette and keeps the balance.
		again.Do("wait 4");
		Assert.DoesNotContain("RoulettePanel", again.Screen);
		Assert.Equal(gems, again.Gems());
	}

	[Fact]
	public void SettingsForSoundMusicAndVolumeAreKeptAcrossARestart()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 1", "tap Settings");
		g.Shows("SettingsPanel\n  label Settings\n  button Close\n  toggle Sound on\n  toggle Music on\n");
		g.Shows("  slider Volume 1.00\n");
		g.Do("tap Sound", "tap Music", "slide Volume 0.4", "tap Close");
		// Music had played at volume 1 before the settings changed.
		Assert.Contains("sound music0 1 1", g.Quit());
		using Game again = new Game(g.Dir);
		again.Do("wait 1", "tap Settings");
		again.Shows("  toggle Sound off\n  toggle Music off\n");
		again.Shows("  slider Volume 0.40\n");
		again.Do("tap Music", "tap Close", "tap Gems", "tap Close");
		// In the second run, the only sound line is the music at 0.4, so effects stay muted while
		// music returns.
		Assert.Equal(new[] { "sound music0 0.4 1" }, again.Quit().Split('\n').Where(l => l.StartsWith("sound ")));
	}

	[Fact]
	public void LeaderboardTakesTheZoneScoreAndShowsItsRank()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 1");
		int score = winLevelOne(g);
		g.Do("tap Next");
		// N0 formats the score the same way as the label. With a single recorded score, the rank
		// is #1.
		g.Shows("  label Zone Score: " + score.ToString("N0") + " Rank: #1\n");
		g.Do("tap Back", "tap Back", "tap Leaderboard");
		string log = g.Quit();
		// The zone score goes to the zone leaderboard, and level 1 goes to the highest-level
		// board.
		Assert.Contains("leaderboard " + GPGSIds.leaderboard_sprinkled_button + " " + score + " rank 1\n", log);
		Assert.Contains("leaderboard " + GPGSIds.leaderboard_highest_level + " 1 rank 1\n", log);
		using Game again = new Game(g.Dir);
		again.Do("wait 1", "tap Zones", "tap Sprinkled Buttons");
		again.Shows("  label Zone Score: " + score.ToString("N0") + " Rank: #1\n");
	}

	[Fact]
	public void AchievementsRecordTheFirstHeart()
	{
		using Game g = new Game();
		g.Do("tap OK", "wait 1", "tap Achievements");
		// Before any win, no 100 is logged for the first-heart achievement.
		Assert.DoesNotMatch(GPGSIds.achievement_first_heart + @"\D*100", g.Log);
		winLevelOne(g);
		g.Do("tap Quit", "wait 1", "tap Achievements");
		string log = g.Quit();
		Assert.Contains("Google Play Games shows the achievements", log);
		Assert.Matches(GPGSIds.achievement_first_heart + @"\D*100", log);
	}

	[Fact]
	public void ShareSavesAScreenshotAndSharesIt()
	{
		using Game g = new Game();
		// Sharing is done twice, with waits between, and then again through Settings.
		g.Do("tap OK", "wait 1", "tap Share", "wait 4.5", "tap Share", "wait 1", "tap Settings", "tap Share on Facebook");
		string shot = Path.Combine(g.Dir, "screenshot.png");
		Assert.True(File.Exists(shot));
		string log = g.Quit();
		Assert.Contains("Share: Re:Candy Bubble Drop | Check out my 'Candy Bubble Drop' score", log);
		Assert.Contains(" | " + shot, log);
		Assert.Contains("Event: ShareComplete", log);
		// Both shares must report success, and neither may report failure.
		Assert.Equal(2, log.Split('\n').Count(l => l == "Share complete: True"));
		Assert.DoesNotContain("Share complete: False", log);
		Assert.Contains("Share on Facebook: https://play.google.com/store/apps/details?id=com.yourcompany.candybubbledrop | Check out this fun game", log);
	}

	[Fact]
	public void RemoveAdsOfferIsRefusedByBillingAndWaits()
	{
		using Game g = new Game(prefs: "PBAppVersion\t1.3.0\nkBD66\t0\n");
		g.Do("wait 4");
		g.Shows("alert\n  label Special Offer!\n  label Claim 20 bonus gems by purchasing the 'Remove Ads' upgrade. Get more screen space for your game play! Get rid of the distraction, and get 20 extra gems!\n  button Buy Now\n  button Maybe Later\n");
		g.Do("tap Buy Now");
		g.Shows("alert\n  label Purchase Failed\n");
		// After the failure, the offer does not come back within six seconds and the Remove Ads
		// button stays.
		g.Do("tap OK", "wait 6");
		Assert.DoesNotContain("alert", g.Screen);
		g.Shows("  button Remove Ads\n");
		Assert.Equal(5, g.Gems());
		Assert.Contains("Event: PurchaseFailed", g.Quit());
	}

	[Fact]
	public void UpgradeFrom1231MigratesGemsHeartsScoresAndInverters()
	{
		using Game g = new Game(prefs: Game.OldPrefs(12, 3, 2, 1, 3, 3, 3, 3, 3, 3, 0) + "ggPushCount\t5\nggPushActive\t1\n");
		g.Do("wait 1");
		g.Shows("alert\n  label App Updated\n  label This App has been upgraded, and as a thanks for downloading, we've added 3 gems to your total. / Thanks for playing!\n");
		g.Do("tap OK");
		Assert.Equal(15, g.Gems());
		g.Do("tap Zones");
		g.Shows("  label 24\n  button Zone 1 \"Sprinkled Buttons\" BigHeart \"24\"\n");
		g.Do("tap Sprinkled Buttons");
		g.Shows("  label Zone Score: 72,000\n  button Cell 1 \"1\" BigHeart BigHeart BigHeart\n  button Cell 2 \"2\" BigHeart BigHeart BigHeartBlack\n  button Cell 3 \"3\" BigHeart BigHeartBlack BigHeartBlack\n");
		// Level 10 was saved with 0 hearts, so it shows three black hearts, and level 11 stays
		// locked.
		g.Shows("  button Cell 10 \"10\" BigHeartBlack BigHeartBlack BigHeartBlack\n  button Cell 11 \"11\" padlock\n");
		g.Do("tap 10");
		// Level 10 opens without an alert.
		Assert.DoesNotContain("alert", g.Screen);
		// The x5 on Invert matches the ggPushCount of 5 seeded above.
		g.Shows("  button Invert \"x5\"\n");
		Assert.Contains("Event: GameStart (Upgrade)", g.Quit());
		using Game again = new Game(g.Dir);
		again.Do("wait 1");
		Assert.DoesNotContain("alert", again.Screen);
		Assert.Equal(15, again.Gems());
	}
}
