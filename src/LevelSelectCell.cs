/*
 * Draws a level button on enable. A heartsEarned below zero means locked: black-and-white sprite,
 * padlock and no hearts. Otherwise the first heartsEarned heart sprites are full. The label shows
 * levelID plus one, and tapping starts only unlocked levels.
 */
using UnityEngine;

public class LevelSelectCell : MonoBehaviour {
	public static string spriteBaseName;

	public int levelID;
	public int heartsEarned;
	public UILabel zoneLabel;
	public UISprite levelSprite;
	public UISprite padlockSprite;
	public UISprite[] heartSprites;

	void OnEnable() {
		zoneLabel.text = (levelID + 1).ToString();
		levelSprite.spriteName = spriteBaseName + (heartsEarned < 0 ? "BW" : "Sprite");
		padlockSprite.enabled = heartsEarned < 0;
		for (int i = 0; i < heartSprites.Length; i++) {
			heartSprites[i].enabled = heartsEarned >= 0;
			heartSprites[i].spriteName = i < heartsEarned ? "BigHeart" : "BigHeartBlack";
		}
	}

	public void levelTapped() {
		if (heartsEarned >= 0) CBDManager.StartLevel(levelID);
	}
}
