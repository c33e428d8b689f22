/*
 * Holds the game's fixed tuning numbers, store and platform identifiers, and the text shown in
 * dialogs and the info bar. Every member is a const or a static readonly array, so nothing here is
 * set at run time, though readonly fixes only each array reference and not its elements. Many
 * strings are composite-format templates whose numbered placeholders must be filled by
 * string.Format with enough arguments, or the call throws a FormatException. GameLevelInfo reads
 * zoneCount and levelsPerZone to map zone numbers to level numbers.
 */
using UnityEngine;

public static class Constants {
	public const	float	GravityScale = 0.05f;

	/// <summary>
	/// Together with levelsPerZone, this sets how zones map to levels:
	/// GameLevelInfo.firstLockedZone checks zones 1 through 5 and looks at level zone * 15, so zone
	/// 2 is checked at level 30.
	/// </summary>
	public const	int		zoneCount = 6;
	public const	int		levelsPerZone = 15;
	
	public const	float	minAwayTime = 30f;
	public const	int		begDelay = 360;

	
	// Purchasable Items
	public const string			Purchase100GemsID = "100 gems";
	public const string			Purchase50GemsID = "50 gems";
	public const string			Purchase30GemsID = "30 gems";
	public const string			Purchase10GemsID = "10 gems";

	// Unity Ads ID
	public const string	UNITY_ADS_ID_ANDROID = "YOUR_UNITY_ADS_ANDROID_ID";
	public const string	UNITY_ADS_ID_IOS = "YOUR_UNITY_ADS_IOS_ID";
	
	public const string gameCircleIconName = "icon-171-beachball";
	public const string googlePlayLeaderboardName = "games_leaderboards_green";

	public const string zonePostFix = "";
	/// <summary>
	/// Takes a single argument at {0}.
	/// </summary>
	public const string gameCompleteTitle = "Congratulations on completing the final level of {0}";
	public const string almostGameComplete = "However, your journey is not yet over, there are still Zones you'll need to complete before you can consider it finished...";
	public const string gameComplete = "You've collected enough Candy to make everyone happy, for now. Check back soon for updates to this App with more levels!";
	
	public const string newLevelTitle = "Select New Level?";
	public const string newLevelPrompt = "Are you sure you want to quit this level and select a new one?";
	public const string quitLevelTitle = "Title Page";
	public const string quitLevelPrompt = "Are you sure you want to return to the Title Page?";
	public const string restartLevelTitle = "Restart Level?";
	public const string restartLevelPrompt = "Are you sure you want to restart this level?";
	public const string cancelPrompt = "Cancel";
	
	public const string specialOfferPrompt = "Claim 20 bonus gems by purchasing the 'Remove Ads' upgrade. Get more screen space for your game play! Get rid of the distraction, and get 20 extra gems!";
	public const string specialOfferTitle = "Special Offer!";
	public const string notNowCaption = "Maybe Later";
	public const string buyNowCaption = "Buy Now";

	public const string purchaseDisabledTitle = "Unable to make Purchase";
	public const string purchaseDisabledPrompt = "It seems that in-app purchases are un-available. Please check your device and/or account and try again later.";
	public const string OK = "OK";

	/// <summary>
	/// Each limited-level title is paired with the prompt on the line below it, one pair per level
	/// kind: chains, bubbles and time.
	/// </summary>
	public const string movesLimitTitle = "Limited Chains Level!";
	public const string movesLimitPrompt = "In this type of level you can only create a limited number of chains to get the required number of points. Create your chains wisely, longer chains means more points.";
	
	public const string bubbleLimitTitle = "Limited Bubble Level!";
	public const string bubbleLimitPrompt = "In this type of level you can only pop a limited number of bubbles to get the required number of points. There is no rush, so try to pop the most bubbles in each chain.";
	
	public const string timeLimitTitle = "Limited Time Level!";
	public const string timeLimitPrompt = "In this type of level you only have a limited amout of time to pop bubbles and score the required number of points.";
	
	/// <summary>
	/// Each of these takes the level's limit as {0}, so string.Format(timeLimitInfo, 60) yields
	/// "Limit: 60 Seconds".
	/// </summary>
	public const string moveLimitInfo = "Limit: {0} Chains";
	public const string bubbleLimitInfo = "Limit: {0} Bubbles";
	public const string timeLimitInfo = "Limit: {0} Seconds";
	
	/// <summary>
	/// {1} is written straight after the word, so the caller supplies the plural ending:
	/// string.Format(infoBarLabelMove, 3, "s") gives "3 Chains Remaining".
	/// </summary>
	public const string infoBarLabelMove = "{0} Chain{1} Remaining";
	public const string infoBarLabelBubbles = "{0} Bubble{1} Remaining";
	/// <summary>
	/// {0:F1} rounds the remaining seconds to one decimal place, so 12.345 shows as "Time
	/// Remaining: 12.3s", with the decimal mark taken from the current culture.
	/// </summary>
	public const string infoBarLabelTime = "Time Remaining: {0:F1}s";
	
	/// <summary>
	/// One reason per limit kind, in the same order as the titles above: chains, bubbles, then
	/// time.
	/// </summary>
	public const string MoveLimitOverReason = "No Chains Remaining";
	public const string BubblesLimitOverReason = "No Bubbles Remaining";
	public const string TimeLimitOverReason = "Time Expired";
	
	/// <summary>
	/// These titles and captions carry the extra seconds, chains and bubbles only as text; no
	/// numeric constant in this class holds those amounts.
	/// </summary>
	public const string TimeLimitPurchaseTitle = "+15 Seconds";
	public const string TimeLimitPurchaseCaption = "Spend 1 Gem to add 15 seconds to the timer, and continue this level?";
	
	public const string MoveLimitPurchaseTitle = "+5 Chains";
	public const string MoveLimitPurchaseCaption = "Spend 1 Gem to increase the Chain Limit by 5, and continue this level?";
	
	public const string BubblesLimitPurchaseTitle = "+12 Bubbles";
	public const string BubblesLimitPurchaseCaption = "Spend 1 Gem to increase the Bubble Limit by 12, and continue this level?";
	
	public const string AppUpdatedTitle = "App Updated";
	public const string AppUpdatedText = "This App has been upgraded, and as a thanks for downloading, we've added 3 gems to your total.\n\nThanks for playing!";
	
	/// <summary>
	/// Needs six arguments, in order: previous total, amount recharged, new total, the away
	/// interval, the in-game interval, and the recharge limit; fewer than six makes string.Format
	/// throw.
	/// </summary>
	public const string rechargeText = "While you've been away, you've recharged some of your gems!\n\nPrevious Total: {0}\nRecharged: {1}\nNew Total: {2}\n\n(Gems recharge 1 every {3} minutes when you are away, or 1 every {4} minutes when you are in game, up to your recharge limit of {5})";
	/// <summary>
	/// Takes three arguments: the hearts still needed, a plural ending placed right after "heart",
	/// and the gem cost to unlock at once.
	/// </summary>
	public const string notEnoughHearts = "You need {0} more heart{1} to unlock the next zone. You can replay levels you've already completed to try and earn more hearts, or use {2} gems to unlock the zone now.";
	public const string zoneIncomplete = "The previous zone is not complete, you'll need {0} more gems to unlock the next zone.";
	/// <summary>
	/// {1} is again a plural ending written straight after "gem".
	/// </summary>
	public const string needMoreGems = "You need at least {0} more gem{1} to unlock this zone. Would you like to get more gems?";
	public const string noGemsTitle = "No Gems";
	public const string noGemsPrompt = "You need at least one gem to play the next level. You can purchase gems, or go back and play an earlier level and try and earn more gems";
	public const string noGemsForBonusPrompt = "You need at least one gem to continue this level.  You can purchase gems, or go back and play an earlier level and try and earn more gems";
	public const string noGemsForInversion = "You need at least one gem to add one Gravity Inverter.  You can purchase gems, or go back and play an earlier level and try and earn more gems";

	public const int ExplodePoints = 100;
	public const int StarPoints = 400;

	// The URL of the CSV file with all the level info
	public const string levelInfoURL = "https://docs.google.com/spreadsheet/pub?key=YOUR_SPREADSHEET_KEY&single=true&gid=0&output=csv";
	// where we'll store the file on the device
	public const string levelInfoRoot = "/LevelInfo/";
	public const string levelInfoFileName = "levelinfo.csv";
	// prefix that allows us to know it's our data file, and on what version we are.
	public const string levelInfoVersion = "V1.3;";
	//the URL of the app icon image
	public const string appIconURL = "http://www.icons-studio.example/icons/candybubbledrop114x114.png";
	private static readonly string[] fourWords = new string[]{"SUPER","GREAT","COOL"};
	private static readonly string[] fiveWords = new string[]{"EXCELLENT","AMAZING","SWEET"};
	private static readonly string[] sixWords = new string[]{"FANTASTIC","WONDERFUL","DELICIOUS"};
	
	/// <summary>
	/// Order matters: the groups are fourWords, fiveWords and sixWords, so bonusWords[0][0] is
	/// "SUPER" and bonusWords[2][1] is "WONDERFUL".
	/// </summary>
	public static readonly string[][] bonusWords = new string[][]{fourWords,fiveWords,sixWords};
	/// <summary>
	/// Both arrays hold nine entries at matching positions, so one index reads a hearts figure and
	/// its gems figure together; at index 2 these are 45 and 4.
	/// </summary>
	public static readonly int[] heartsNeededPerZone = new int[]{0, 20, 45, 75, 115, 175, 400, 800,1200};
	public static readonly int[] gemsNeededPerHeartPerZone = new int[]{0, 3, 4, 5, 6, 7, 10, 12,14};
	/// <summary>
	/// Holds three entries, so the valid indices are 0 to 2.
	/// </summary>
	public static readonly string[] appIconWithHeartsURL = new string[]{ "http://www.icons-studio.example/icons/icon114x114-noBorder-oneHeart.png",
																			"http://www.icons-studio.example/icons/icon114x114-noBorder-twoHearts.png",
														 					"http://www.icons-studio.example/icons/icon114x114-noBorder-threeHearts.png"}; 
}
