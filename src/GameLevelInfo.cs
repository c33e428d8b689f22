/*
 * Describes one level's spawning, scoring and layout settings, read from a comma-separated row of
 * at least 18 fields or set through shorter constructors. Every constructor first runs
 * defaultInit, so a missing or short row keeps the defaults, while a field that fails to parse
 * becomes 0 and is logged. GetLevelInfo records the highest level reached in CBDManager and
 * returns a default instance, and firstLockedZone scans zones through CBDManager's hearts. Copy
 * clones the arrays so the result can be edited apart from the original.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class GameLevelInfo {
	public int		targetLevel;
	public int 		dessertTypeMax;
	public float[]	initialDropVelocity;
	public float	dessertSpawnDelay;
	public Rect[]	dessertDropBox;
	public float	boundingLinePosition;
	public int minTargetScore;
	public int[]	bubbleSizes;
	public Vector2[]	spawnGridSize;
	public int		initialBubbleCount;
	public int		levelCountDownGoal;
	public GameLevelType levelType;
	public int		maxStarCount;
	public int		starInitialDelay;
	public int		starRepeatDelay;		
	public int		minBubbleCount;
	public float	matchBubbleFactor;
	/// <summary>
	/// Static, so these flags are shared by all instances rather than kept per level.
	/// </summary>
	public static bool		didUnlockZone;
	public static bool		notEnoughHearts;

	public GameLevelInfo() {
		defaultInit();
	}

	public GameLevelInfo(string data) {
		defaultInit();
		
		if (data == null || data.Length < 1)
			return;
		
		string[] array = PBInfo.splitQuotedString(data, ',');	
		// Rows with fewer than 18 fields are dropped and keep every default; fields past index 17
		// are never read. Fields 9, 11 and 12 are split on commas again below, so each must arrive
		// here as one field holding commas.
		if (array.Count() < 18){
			return;
		}	
		targetLevel 			= tryConvertToInt(array[0]);
		minTargetScore 			= tryConvertToInt(array[1]);
		
		// Enum.IsDefined is case-sensitive, so "timer" does not match Timer; an unknown name is
		// only logged and levelType keeps its Timer default.
		if (Enum.IsDefined(typeof(GameLevelType), array[2])){
			levelType 			= (GameLevelType) Enum.Parse(typeof(GameLevelType), array[2]);
		}
		else {
			Debug.Log("Undefined level type: " + array[2]);
		}
		
		levelCountDownGoal 		= tryConvertToInt(array[3]);
		dessertSpawnDelay	 	= tryConvertToFloat(array[4]);
		// Values from the row are scaled by 0.005, so 50 becomes 0.25 and 200 becomes 1.0, the two
		// default velocities.
		initialDropVelocity[0] 	= 0.005f * tryConvertToFloat(array[5]);
		initialDropVelocity[1] 	= 0.005f * tryConvertToFloat(array[6]);
		
		dessertTypeMax 			= tryConvertToInt(array[7]);
		initialBubbleCount 		= tryConvertToInt(array[8]);

		// Each list replaces its default array whole; a Rect list whose count is not a multiple of
		// four, or a Vector2 list with an odd count, yields an empty array rather than the
		// default.
		bubbleSizes 			= stringToArrayOfInts(array[9], ',');
		boundingLinePosition 	= tryConvertToFloat(array[10]);
		dessertDropBox 			= stringToArrayOfRect(array[11], ',');
		spawnGridSize 			= stringToArrayOfVector2(array[12], ',');
		maxStarCount 			= tryConvertToInt(array[13]);
		starInitialDelay 		= tryConvertToInt(array[14]);
		starRepeatDelay 		= tryConvertToInt(array[15]);
		minBubbleCount 			= tryConvertToInt(array[16]);
		matchBubbleFactor 		= tryConvertToFloat(array[17]);
		
	}
	
	public GameLevelInfo(int _targetScore, float spawnDelay) {
		defaultInit();
		minTargetScore = _targetScore;
		dessertSpawnDelay = spawnDelay;
	}
	
	public GameLevelInfo(int _targetScore, float spawnDelay, int dessertMax) {
		defaultInit();
		minTargetScore = _targetScore;
		dessertSpawnDelay = spawnDelay;
		dessertTypeMax = dessertMax;
	}
	
	public int targetScore {
		// The float product is truncated when cast, so the default 3000 gives 9000.
		get{ return (int) (minTargetScore * 3.0f); }
	}
	
	static public GameLevelInfo GetLevelInfo(int level)
	{	
		// Levels above 89 are clamped to 89 before being compared with the stored highest level.
		int targetLevel = Mathf.Min(89, level);
		// Data is saved only when the level exceeds the stored highest, so replaying earlier
		// levels writes nothing.
		if (targetLevel > CBDManager.HighestLevel){
			CBDManager.HighestLevel = targetLevel;
			CBDManager.SaveGameData();
		}
		
		// The result is a fresh default instance; level affects only the saved progress, and
		// targetLevel stays -1.
		GameLevelInfo info = new GameLevelInfo();
		return info;
	}
	
	static public int MaxLevelCount{
		get {return CBDManager.MAXLEVELS;}
	}

	/// <summary>
	/// Advances from zone 1 while the hearts reported for level zone * 15 are 0 or more. If level
	/// 45 is the first to report a negative value, the result is 3; if zones 1 to 5 all pass, the
	/// result is -1.
	/// </summary>
	static public int firstLockedZone(){
		int minZoneToUnlock = 1;
		while (minZoneToUnlock < Constants.zoneCount && (CBDManager.HeartsForLevel(minZoneToUnlock * Constants.levelsPerZone)>=0)){
			++minZoneToUnlock;
		}
		if (minZoneToUnlock >= Constants.zoneCount)
			return -1;
		return minZoneToUnlock;
	}
	
	private void defaultInit() {
		// maxStarCount, starInitialDelay, starRepeatDelay, minBubbleCount and matchBubbleFactor
		// are not set here, so they stay 0 unless a full row supplies them.
		targetLevel				= -1;
		dessertTypeMax 			= 5;
		initialDropVelocity		= new float[] { 0.25f, 1.0f };
		dessertSpawnDelay 		= 1.5f;
		dessertDropBox 			= new Rect[] { new Rect(-150.0f,400.0f, 300.0f, 48.0f) };
		boundingLinePosition 	= 180;
		minTargetScore 			= 3000;
		bubbleSizes 			= new int[] {48, 58, 68};
		spawnGridSize 			= new Vector2[] {new Vector2(8,2)};
		initialBubbleCount 		= 12;
		levelCountDownGoal 		= 5;
		levelType				= GameLevelType.Timer;
	}
	
	/// <summary>
	/// Every piece becomes an entry, with unparseable pieces stored as 0, so "48,,68" yields {48,
	/// 0, 68}.
	/// </summary>
	private int[] stringToArrayOfInts(string list, char separator = ',') {
		List<int> ret = new List<int>();
		string[] values = list.Split(separator);
		foreach (string v in values) {
			ret.Add( tryConvertToInt(v) );
		}
		return ret.ToArray();
	}
	
	/// <summary>
	/// Convert.ToInt32 rejects decimals such as "2.5", which become 0 with a log entry; a null
	/// string gives 0 without an exception.
	/// </summary>
	private int tryConvertToInt(string s){
		int retVal = 0;
		try{
			retVal = Convert.ToInt32(s);
		}
		catch (System.Exception e){
			Debug.Log("Error converting " + s + " -- " + e.Message);
		}
		return retVal;
	}
	
	private float tryConvertToFloat(string s){
		float retVal = 0;
		try{
			// The invariant culture makes "1.5" read as 1.5 whatever the device's locale.
			retVal = Convert.ToSingle (s, System.Globalization.CultureInfo.InvariantCulture);
		}
		catch (System.Exception e){
			Debug.Log("Error converting " + s + " -- " + e.Message);			
		}
		return retVal;
	}
	
	private Vector2[] stringToArrayOfVector2(string list, char separator = ',') {
		List<Vector2> ret = new List<Vector2>();
		string[] values = list.Split(separator);
		// Values pair up as x then y, so "8,2,4,3" gives (8,2) and (4,3).
		if (values.Length % 2 == 0){
			for(int x=0; x < values.Length; x+=2){
				Vector2 theVector = Vector2.zero;
				theVector.x = tryConvertToFloat(values[x]);
				theVector.y = tryConvertToFloat(values[x+1]);  
				ret.Add(theVector);
			}
		}
		return ret.ToArray();
	}
	
	private Rect[] stringToArrayOfRect(string list, char separator = ',') {
		List<Rect> ret = new List<Rect>();
		string[] values = list.Split(separator);
		// Each group of four values is x, y, width and height, in the same layout as the default
		// box (-150, 400, 300, 48).
		if (values.Length % 4 == 0) {
			for (int x = 0; x < values.Length; x+=4) {									
				Rect theRect = new Rect();
				theRect.x = tryConvertToFloat(values[x]);
				theRect.y = tryConvertToFloat(values[x+1]);
				theRect.width = tryConvertToFloat(values[x+2]);
				theRect.height = tryConvertToFloat(values[x+3]);
				ret.Add (theRect);
			}	
		}
		return ret.ToArray();
	}
	
	/// <summary>
	/// The arrays are cloned, and Rect and Vector2 are structs, so editing the copy's arrays never
	/// changes this instance.
	/// </summary>
	public GameLevelInfo Copy() {
		return new GameLevelInfo() {
			targetLevel = this.targetLevel,
			dessertTypeMax = this.dessertTypeMax,
			initialDropVelocity = (float[]) this.initialDropVelocity.Clone(),
			dessertSpawnDelay = this.dessertSpawnDelay,
			dessertDropBox = (Rect[]) this.dessertDropBox.Clone(),
			boundingLinePosition = this.boundingLinePosition,
			minTargetScore = this.minTargetScore,
			bubbleSizes = (int[]) this.bubbleSizes.Clone(),
			spawnGridSize = (Vector2[]) this.spawnGridSize.Clone(),
			initialBubbleCount = this.initialBubbleCount,
			levelCountDownGoal = this.levelCountDownGoal,
			levelType = this.levelType,
			maxStarCount = this.maxStarCount,
			starInitialDelay = this.starInitialDelay,
			starRepeatDelay = this.starRepeatDelay,
			minBubbleCount = this.minBubbleCount,
			matchBubbleFactor = this.matchBubbleFactor
		};
	}
}
