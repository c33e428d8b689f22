/*
 * Declares the game's shared enumerations: loss reasons, leaderboard and achievement slots, piece
 * kinds, tutorial steps, scene names, sound effects, purchase tokens, bonus kinds, game modes,
 * zones and level types. It also defines two constant holders, one for Google Play Games IDs and
 * one for player-facing purchase and review prompt text. Several enums end with a count member
 * whose value equals the number of members before it.
 */
using UnityEngine;
using Unibill;
using Unibill.Impl;

public enum LostReason {
    None,
    OutOfDesserts,
	OutOfMoves,
	OutOfTime,
	PieceTooHigh,
}

/// <summary>
/// count equals 7, which is six zones plus HighestLevel.
/// </summary>
public enum LEADERBOARDS {
	Zone1,
	Zone2,
	Zone3,
	Zone4,
	Zone5,
	Zone6,
    HighestLevel,
    count
}

/// <summary>
/// count equals 12, which is three skull entries, six zones and three collect entries.
/// </summary>
public enum Achievements {
	skulls25,
	oneSkull,
	allSkulls,
	zone1,
	zone2,
	zone3,
	zone4,
	zone5,
	zone6,
    collect4,
    collect5,
    collect6,
    count
}

/// <summary>
/// Empty is 0 and GP1 to GP9 are 1 to 9. Star is 10, Bolt is 11 and Count is 12.
/// </summary>
public enum PieceType {
	Empty, GP1, GP2, GP3, GP4, GP5, GP6, GP7, GP8, GP9, Star, Bolt, Count
}

/// <summary>
/// kDontAdvance is an alias of OFF, and both equal 0. An equality test cannot tell the two names
/// apart.
/// </summary>
public enum TutorialSteps {
    // Tutorial Steps:
    OFF, 
	welcome,
	connectThree,
	connectThreePopped,
	connectFive,
	popBonusPiece,
	differentTypes,
	levelLimits,
	scoreBar,
	explainGems,
	tutorialFinished,
	/// <summary>
	/// Because this member gives a value rather than taking the next one, it does not change the
	/// numbering of the steps above.
	/// </summary>
	kDontAdvance = OFF,
}

public enum LevelNames {
	MainMenu,
	GameLevel,
	Tutorial,
	Settings,
	Complete
}

public enum SFX {
    CLICK, 
    CONFIRM,
    DAILYBONUS,
    TAP,
    CHIME,
    BUYGEMS,  
    SPENDGEMS, 
    LINECANCELLED,
    CONNECTEDDESSERT,
    BOOSTMULTIPLIER,
    LOSEMULTIPLIER,
    COLLECTDESSERT,
    STARCOLLECT,
    LIGHTNINGSOUND,
    STARTSOUND,
    CLOSESOUND,
	EARNEDHEART,
	LOSTLEVEL,
	TIMEDING
}

public enum PurchaseTokens {
    ADFREE,
    ID100,
    ID50,
    ID30,
    ID10
}

public enum BonusType {
	None, Horizontal3, Vertical3, Super, Count
}

public enum GAMEMODE {
	title, playing, paused, playingInactive, purchase, lottery, tutorial
}

/// <summary>
/// count equals 6, which matches the six zone-named leaderboards in GPConstants.
/// </summary>
public enum Zones {
	SprinkledButtons,
	JellyBean,
	CandiedOrange,
	MintySwirl,
	BananaTreat,
	CandyCorn,
	count
}

public enum GameLevelType {
    None, BubbleLimit, MoveLimit, Timer, Count
}

/// <summary>
/// Holds the same IDs as CBD.GPGSIds, reachable without that namespace.
/// </summary>
public static class GPConstants {
    public const string achievement_heart_master = "YOUR_ACHIEVEMENT_HEART_MASTER_ID";
    public const string achievement_4_in_one = "YOUR_ACHIEVEMENT_4_IN_ONE_ID";
    public const string achievement_5_in_one = "YOUR_ACHIEVEMENT_5_IN_ONE_ID";
    public const string achievement_sprinkled_button_complete = "YOUR_ACHIEVEMENT_SPRINKLED_BUTTON_COMPLETE_ID";
    public const string achievement_all_hearts = "YOUR_ACHIEVEMENT_ALL_HEARTS_ID";
    public const string leaderboard_sprinkled_button = "YOUR_LEADERBOARD_SPRINKLED_BUTTON_ID";
    public const string achievement_candy_corn_complete = "YOUR_ACHIEVEMENT_CANDY_CORN_COMPLETE_ID";
    public const string leaderboard_candied_orange = "YOUR_LEADERBOARD_CANDIED_ORANGE_ID";
    public const string leaderboard_highest_level = "YOUR_LEADERBOARD_HIGHEST_LEVEL_ID";
    public const string achievement_minty_swirl_complete = "YOUR_ACHIEVEMENT_MINTY_SWIRL_COMPLETE_ID";
    public const string leaderboard_jelly_bean = "YOUR_LEADERBOARD_JELLY_BEAN_ID";
    public const string achievement_6_in_one = "YOUR_ACHIEVEMENT_6_IN_ONE_ID";
    public const string achievement_banana_treat_complete = "YOUR_ACHIEVEMENT_BANANA_TREAT_COMPLETE_ID";
    public const string leaderboard_banana_treat = "YOUR_LEADERBOARD_BANANA_TREAT_ID";
    public const string leaderboard_minty_swirl = "YOUR_LEADERBOARD_MINTY_SWIRL_ID";
    public const string achievement_first_heart = "YOUR_ACHIEVEMENT_FIRST_HEART_ID";
    public const string achievement_jelly_bean_complete = "YOUR_ACHIEVEMENT_JELLY_BEAN_COMPLETE_ID";
    public const string leaderboard_candy_corn = "YOUR_LEADERBOARD_CANDY_CORN_ID";
    public const string achievement_candied_orange_complete = "YOUR_ACHIEVEMENT_CANDIED_ORANGE_COMPLETE_ID";
}

/// <summary>
/// Holds user-visible text for the alert shown when purchases are unavailable and for the store
/// review prompt.
/// </summary>
public static class PBConstants {

    public const string purchaseDisabledTitle = "Unable to make Purchase";

    public const string purchaseDisabledPrompt = "It seems that in-app purchases are un-available. Please check your device and/or account and try again later.";
    public const string OK = "OK";

    public const string reviewTitle = "Enjoy this App?";
    public const string reviewCaption = "If so, please take the time to review it on the store";
    public const string reviewLater = "Maybe Later";
    public const string reviewNow = "Review It";
}
