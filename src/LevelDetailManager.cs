/*
 * Loads the level info resource once and logs when its header line lacks the expected version. It
 * then returns the line for level n, counted after the header, and records n in LastLevelLoaded.
 */
using UnityEngine;
using System.Linq;

public static class LevelDetailManager {
	public static int LastLevelLoaded = -1;
	private static string[] levelLines;

	public static string InfoForLevel(int level) {
		if (levelLines == null) {
			string[] lines = Resources.Load<TextAsset>(System.IO.Path.GetFileNameWithoutExtension(Constants.levelInfoFileName)).text.Replace("\r", string.Empty).Split('\n');
			if (!lines[0].StartsWith(Constants.levelInfoVersion)) {
				Debug.Log("Level info is not version " + Constants.levelInfoVersion);
			}
			levelLines = lines.Skip(1).ToArray();
		}
		LastLevelLoaded = level;
		return levelLines[level];
	}
}
