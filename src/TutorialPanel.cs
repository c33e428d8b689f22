/*
 * Runs the tutorial as a sequence of TutorialSteps, each showing its message. Explaining steps
 * stop the level and wait for the next button. The three action steps hide that button, spawn
 * bubbles and advance from TouchManager events: bubbleDidBurst tallies bursts during a touch, and
 * touchDidEnd checks the tally against the step's goal, respawning the used bubbles when the goal
 * is not met. The final tap clears the board and goes to the title panel or to the level saved
 * before the tutorial.
 */
using UnityEngine;

public class TutorialPanel : MonoBehaviour {
	public static TutorialSteps TutorialIndex;
	public static int LevelBeforeTutorial;
	public static bool ForceTutorial;

	public UILabel messageLabel;
	public UIButton nextButton;

	/// <summary>
	/// Indexed by the TutorialSteps value, so the entries must stay in the enum's order. Entry 0 is
	/// empty.
	/// </summary>
	static readonly string[] messages = {
		string.Empty,
		"Welcome to Candy Bubble Drop! Pop the falling bubbles to score points.",
		"Drag your finger across three bubbles of the same type to pop them.",
		"Great! The longer the chain, the more points it scores.",
		"Now connect five bubbles of the same type: a chain of five leaves a bonus bubble.",
		"Pop the bonus bubble in a chain to set its stars free for extra points.",
		"A chain holds only one type of bubble: crossing another type cancels it.",
		"Every level has a limit of time, chains or bubbles. Reach the goal before it runs out!",
		"The score bar fills as you score: the goal earns one heart, twice the goal two, three times the goal three.",
		"Every new heart earns a gem. Spend gems to play new levels, or to go on when a limit runs out.",
		"You're ready to play. Have fun!"
	};

	private int burstCount;
	private bool burstBonus;
	private PieceType burstType;

	void OnEnable() {
		// Handlers are added only while enabled, and OnDisable removes the same ones, so a hidden
		// panel receives no events.
		TouchManager.BubbleDidBurst += bubbleDidBurst;
		TouchManager.TouchDidEnd += touchDidEnd;
		showStep();
	}

	void OnDisable() {
		TouchManager.BubbleDidBurst -= bubbleDidBurst;
		TouchManager.TouchDidEnd -= touchDidEnd;
	}

	void Update() {
		// Only during the levelLimits step does this panel run the level timer down, stopping at
		// zero.
		if (TutorialIndex == TutorialSteps.levelLimits) {
			CBDManager.LevelTime = Mathf.Max(0f, CBDManager.LevelTime - Time.deltaTime);
		}
	}

	void showStep() {
		messageLabel.text = messages[(int)TutorialIndex];
		// Every step except connectThree, connectFive and popBonusPiece only explains: it shows
		// the next button and sets LevelStopped.
		bool explains = TutorialIndex != TutorialSteps.connectThree && TutorialIndex != TutorialSteps.connectFive && TutorialIndex != TutorialSteps.popBonusPiece;
		nextButton.gameObject.SetActive(explains);
		CBDManager.LevelStopped = explains;
		if (TutorialIndex == TutorialSteps.connectThree) {
			GamePlayPanel.ReleaseGame();
			addPieces(PieceType.GP1, 3);
		} else if (TutorialIndex == TutorialSteps.connectFive) {
			addPieces(PieceType.GP2, 5);
		} else if (TutorialIndex == TutorialSteps.levelLimits) {
			// Loads the current level's countdown goal into LevelTime, which Update then counts
			// down.
			CBDManager.LevelTime = CBDManager.CurrentLevelInfo.levelCountDownGoal;
			InfoPanel.Initialize();
		}
	}

	GameObject addPieces(PieceType type, int count) {
		GameObject go = null;
		for (int i = 0; i < count; i++) {
			// Lays the bubbles in a row 90 apart at y 300, centred on x 0: count 3 gives x -90, 0
			// and 90. Returns the last bubble, or null when count is 0.
			go = SpawnGamePieces.Instance.AddGamePiece(type, new Vector3((i - (count - 1) / 2f) * 90f, 300f, 0f));
		}
		return go;
	}

	void bubbleDidBurst(GameObject sender, string info) {
		GamePiece piece = GamePiece.getGamePiece(sender);
		burstCount++;
		burstType = piece.pieceType;
		// The bonus flag sticks for the rest of the touch, while burstType keeps only the type of
		// the last bubble burst.
		burstBonus |= piece.bonusType != BonusType.None;
	}

	void touchDidEnd(GameObject sender, string info) {
		// && binds tighter than ||, so each of the two steps is tested against its own goal.
		if (TutorialIndex == TutorialSteps.connectThree && burstCount >= 3 || TutorialIndex == TutorialSteps.popBonusPiece && burstBonus) {
			advance();
		} else if (TutorialIndex == TutorialSteps.connectFive && burstCount >= 5) {
			// Adds three more bubbles of the burst type and hands the last one to AddThreeStars
			// before moving on.
			SpawnGamePieces.Instance.AddThreeStars(addPieces(burstType, 3), Vector3.right * 2.75f);
			advance();
		} else if (burstCount > 0) {
			// When the goal is not met, as many bubbles of the burst type as were popped are
			// respawned, so the step can be tried again.
			addPieces(burstType, burstCount);
		}
		// The tally resets after every touch, so a goal must be met within one chain.
		burstCount = 0;
		burstBonus = false;
	}

	void advance() {
		TutorialIndex++;
		showStep();
	}

	public void nextTapped() {
		if (TutorialIndex != TutorialSteps.tutorialFinished) {
			advance();
			return;
		}
		TutorialIndex = TutorialSteps.kDontAdvance;
		SpawnGamePieces.Instance.RemoveAllBubbles();
		CBDManager.GameMode = GAMEMODE.playing;
		// ForceTutorial decides where the player goes next. It is cleared and the title panel is
		// shown; otherwise the level stored in LevelBeforeTutorial starts.
		if (ForceTutorial) {
			ForceTutorial = false;
			CBDManager.ShowTitlePanel();
		} else {
			CBDManager.StartLevel(LevelBeforeTutorial);
		}
	}
}
