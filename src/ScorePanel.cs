/*
 * Redraws the score label, fill bar and heart alphas each frame and settles the level result.
 * ResetScore must run at level start, because it snapshots the high score that later scores are
 * compared with. SetLevelWillEnd marks the level complete unless it is already over. Update then
 * ends the level once GamePlayPanel reports no stars active: below MinGoal it shows game over,
 * otherwise it awards hearts, saves any new high score and shows the win panel.
 */
using UnityEngine;

public class ScorePanel : MonoBehaviour {
	private static ScorePanel instance;
	public static int HeartsEarned;
	public static bool GotNewHighScore;

	public UILabel scoreLabel;
	public UISprite scoreBar;
	public UISprite[] heartSprites;

	private int previousHighScore;
	private bool shownHighScore;
	private bool levelWillEnd;

	public static void ResetScore() {
		instance.resetScore();
	}

	public static void SetLevelWillEnd() {
		instance.setLevelWillEnd();
	}

	void Awake() {
		instance = this;
	}

	void resetScore() {
		HeartsEarned = 0;
		GotNewHighScore = false;
		previousHighScore = CBDManager.HighScoreForCurrentLevel;
		shownHighScore = false;
		levelWillEnd = false;
	}

	void setLevelWillEnd() {
		if (CBDManager.LevelOver) return;
		CBDManager.LevelCompleted = true;
		levelWillEnd = true;
	}

	void Update() {
		int score = CBDManager.CurrentScore;
		scoreLabel.text = score.ToString("N0");
		scoreBar.fillAmount = Mathf.Clamp01((float)score / CBDManager.CurrentLevelInfo.targetScore);
		for (int i = 0; i < heartSprites.Length; i++) {
			heartSprites[i].alpha = score >= CBDManager.MinGoal * (i + 1) ? 1f : 0.25f;
		}
		// A previousHighScore of 0 means no earlier score, so a first play never shows the label.
		// It shows at most once per reset.
		if (!shownHighScore && previousHighScore > 0 && score > previousHighScore && CBDManager.GameMode == GAMEMODE.playing) {
			shownHighScore = true;
			CBDManager.AddFloatingLabel("New HighScore!", Vector3.zero);
		}
		if (levelWillEnd && !GamePlayPanel.StarsActive) endLevel();
	}

	void endLevel() {
		levelWillEnd = false;
		CBDManager.GameMode = GAMEMODE.playingInactive;
		int score = CBDManager.CurrentScore;
		if (score < CBDManager.MinGoal) {
			CBDManager.ShowGameOverPanel();
			return;
		}
		// One heart is given per MinGoal reached, capped at 3: with MinGoal 1000, a score of 2500
		// gives 2 hearts and 4200 gives 3.
		HeartsEarned = Mathf.Min(score / CBDManager.MinGoal, 3);
		GotNewHighScore = score > previousHighScore;
		if (GotNewHighScore) CBDManager.HighScoreForCurrentLevel = score;
		CBDManager.ShowLevelWinPanel();
	}
}
