/*
 * Resets per-level state and, each frame while playing, watches for pieces resting above the
 * level's bounding line: after warningDelay seconds they get warnings, and after loseDelay the
 * level is lost. Static flags are shared with other scripts, and the static entry points use the
 * instance set in Awake, so Initialize needs the panel to have been activated once.
 */
using UnityEngine;

public class GamePlayPanel : MonoBehaviour {
	private static GamePlayPanel instance;
	public static bool LevelStarted;
	public static bool StarsActive;
	private static bool boardHeld;

	public float restingSpeed = 0.1f;
	public float warningDelay = 1f;
	public float loseDelay = 4f;

	private bool awaitingStart;
	private float overLineTime;

	public static void Initialize() {
		instance.initialize();
	}

	public static void HoldGame() {
		boardHeld = true;
	}

	public static void ReleaseGame() {
		boardHeld = false;
		instance.setKinematic(false);
	}

	void Awake() {
		instance = this;
	}

	void initialize() {
		CBDManager.CurrentScore = 0;
		CBDManager.BonusMultiplierValue = 1;
		LevelStarted = false;
		StarsActive = false;
		WarningWobble.LevelWarningEnabled = false;
		overLineTime = 0f;
		// Tutorial levels skip the wait; other modes switch to playing once the level is no longer
		// stopped.
		awaitingStart = CBDManager.GameMode != GAMEMODE.tutorial;
		LightningBolts.Instance.RemoveBolts();
		SpawnGamePieces.StartLevel(CBDManager.CurrentLevelInfo);
		InfoPanel.Initialize();
		ScorePanel.ResetScore();
	}

	void setKinematic(bool held) {
		foreach (GameObject go in SpawnGamePieces.Instance.gamePieces) {
			if (go != null && go.rigidbody2D != null) {
				go.rigidbody2D.isKinematic = held;
				if (held) go.rigidbody2D.velocity = Vector2.zero;
			}
		}
	}

	void Update() {
		// While held, pieces are made kinematic and stopped again every frame, so pieces added
		// during the hold are frozen too; ReleaseGame restores them at once.
		if (boardHeld) setKinematic(true);
		if (awaitingStart && !CBDManager.LevelStopped) {
			awaitingStart = false;
			CBDManager.GameMode = GAMEMODE.playing;
		}
		if (CBDManager.GameMode != GAMEMODE.playing) return;
		if (StarsActive && !CBDManager.StarsAlive()) StarsActive = false;
		if (!CBDManager.LevelCompleted) checkBoundingLine();
	}

	void checkBoundingLine() {
		bool over = false;
		foreach (GameObject go in SpawnGamePieces.Instance.gamePieces) {
			if (go == null || go.rigidbody2D == null) continue;
			// Only slow pieces, under restingSpeed 0.1, count, so falling pieces passing the line
			// do not.
			if (go.transform.localPosition.y > CBDManager.CurrentLevelInfo.boundingLinePosition && go.rigidbody2D.velocity.magnitude < restingSpeed) {
				over = true;
				if (overLineTime > warningDelay) SpawnGamePieces.Instance.AddWarning(go);
			} else {
				GamePiece piece = go.GetComponent<GamePiece>();
				if (piece.warningObject != null) {
					Destroy(piece.warningObject);
					piece.warningObject = null;
				}
			}
		}
		// The timer resets whenever no resting piece is above the line; with the defaults,
		// warnings start past 1 second and the level is lost past 4.
		overLineTime = over ? overLineTime + Time.deltaTime : 0f;
		WarningWobble.LevelWarningEnabled = overLineTime > warningDelay;
		if (overLineTime > loseDelay) {
			overLineTime = 0f;
			GameOverPanel.GameOverReason = "Bubbles Piled Too High";
			CBDManager.LevelCompleted = true;
			CBDManager.GameMode = GAMEMODE.playingInactive;
			CBDManager.ShowGameOverPanel();
		}
	}

	public void pauseTapped() {
		if (CBDManager.GameMode == GAMEMODE.playing) CBDManager.ShowPausePanel();
	}
}
