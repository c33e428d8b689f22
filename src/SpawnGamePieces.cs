/*
 * Spawns, tracks and removes the falling game pieces of a level, all parented under this object
 * and sized through NGUI widgets. StartLevel resets the state from a GameLevelInfo and lays out
 * the initial pieces in rows. Outside the tutorial it hides them and AdvancePhysics fast-forwards
 * the simulation before showing them again. Update then spawns pieces on a timer into a grid of
 * cells over the drop box, taking scheduled star pieces and queued star requests before random
 * pieces. DessertAdd and RemoveObject keep per-type counts in step with gamePieces. Update also
 * freezes and restores piece velocities around game mode changes and runs the gravity inversion
 * timer and its cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnGamePieces : MonoBehaviour {
	private static bool SHOWCUBES;
	public static SpawnGamePieces Instance { get; private set; }						// the instance of SpawnGamePieces, we only want one in the scene at any time

	public List<GameObject> gamePieces { get; private set; }							// keeps track of all of our game pieces

	public GameObject warningQuad;

	public float spawnRangeWidth;			// how is the spawn range 
	public float spawnRangeHeight;

	public Vector2 spawnCenter;				// where is the spawn spot

	public float spawnRate;					// when spawning would be nice to have a time look
	public int maxSpawnCount;				// what's the max game piece we want to have, don't want to spawn too many
	public float[] initialDropSpeed;		// speed game pieces drop at spawn

	public UIButton gravityInversionButton;
	public UILabel gravityInversionCountLabel;

	/// <summary>
	/// Indexed by pieceType - 1 and sized from the level's dessertTypeMax; it stays null until the
	/// first StartLevel, and Update does nothing while it is null.
	/// </summary>
	public int[] bubbleTypeCount { get; private set; }

	/// <summary>
	/// Multiplies the randomly chosen bubble size before it becomes widget dimensions, so a size of
	/// 40 gives a 50 by 50 widget.
	/// </summary>
	private static float SCALE_REFACTOR = 1.25f;
	public int[] bubbleSizes;
	public float minSpinSpeed;
	public float inversionDuration = 3.0f;

	public bool onlyOnePiece; // for testing

	/// <summary>
	/// Velocities saved by makeAllPiecesKinematic(true) in gamePieces order and restored by
	/// position when pieces are unfrozen.
	/// </summary>
	List<Vector2> gamePieceVelocities;
	/// <summary>
	/// Queue of star requests; Update takes at most one from the front per spawn tick, ahead of
	/// random pieces.
	/// </summary>
	List<StarSpawnRequest> starSpawnList;

	int spawnCounter;		// how many have we spawned since the beginning
	int starSpawnCounter;	// next star spawn happens at what count
	int maxStarSpawn;		// maximum number of star spawns
	int boltSpawnCounter;
	float timeTillSpawn;	// time between spawns
	int spawnBoostCount;	// number bubbles to spawn fast - used when we remove something

	int minX;				// bounding box for spawning game pieces
	int minY;
	float spawnCellWidth;	// each bubble can appear anywhere in the spawn area, to make it more fun, we break it up into cells
	float spawnCellHeight;
	int spawnCellsWide;		// how many cells wide
	int spawnCellsTall;     // how many cells tall
	/// <summary>
	/// Column index of the next spawn; after each spawn it moves forward by a random step and wraps
	/// modulo spawnCellsWide.
	/// </summary>
	int lastSpawnCellX;		// don't ever repeat a cell - makes it more fun as well

	int dessertTypeMax;	
	GAMEMODE previousGameMode;
	void Awake() {
		setInstance();
		onlyOnePiece = false;
	}
	
	/// <summary>
	/// The first instance registers itself, and a second distinct instance throws. Awake and
	/// OnEnable both call this, so re-enabling the same object is allowed.
	/// </summary>
	void setInstance() {
		if (Instance == null) {
			Instance = this;
		}
		else if (Instance != this) {
			throw new System.Exception();
		}
	}
	
	void OnEnable() {
		setInstance();
	}

	void Start() {
		 spawnBoostCount = 0;		
		previousGameMode = CBDManager.GameMode;
	}

	/// <summary>
	/// Zeroing timeTillSpawn lets the next unpaused Update spawn at once if gamePieces is below
	/// maxSpawnCount. Each boost unit then shortens one following delay to a quarter and drops that
	/// piece 1.5 times faster.
	/// </summary>
	public void AddToSpawnBoost(int boost) {
		if (boost <= 0) return;
		spawnBoostCount += boost;
		timeTillSpawn = 0.0f;
	}
	/// <summary>
	/// Does nothing while no instance has registered.
	/// </summary>
	public static void StartLevel(GameLevelInfo levelInfo) {
		if (Instance != null) Instance.startLevel(levelInfo);
	}

	GameLevelInfo currentInfo;
	/// <summary>
	/// Positive means inversion time left, negative means cooldown left counting up to zero, and
	/// zero means ready for invertGravityTapped.
	/// </summary>
	float gravityInversionActive;
	void startLevel(GameLevelInfo levelInfo) {
		// Destroys the previous level's pieces and any leftover children before the lists and
		// counters are rebuilt.
		if (gamePieces != null) {
			foreach (GameObject go in gamePieces) {
				Destroy(go);
			}
		}
		if (transform.childCount > 0) PBInfo.DestroyAllChildren(transform);

		currentInfo = levelInfo;
		gamePieces = new List<GameObject>();
		gamePieceVelocities = new List<Vector2>();
		timeTillSpawn = 0.0f;
		spawnBoostCount = 0;
		spawnCounter = 0;
		gravityInversionActive = 0.0f;
		bubbleTypeCount = new int[levelInfo.dessertTypeMax];
		maxStarSpawn = levelInfo.maxStarCount;
		starSpawnCounter = levelInfo.starInitialDelay;
		starSpawnList = new List<StarSpawnRequest>();

		spawnRate = levelInfo.dessertSpawnDelay;
		initialDropSpeed = levelInfo.initialDropVelocity;
		Physics2D.gravity = Vector3.down * 9.81f * Constants.GravityScale;

	
		// Only the first drop box and the first grid size are read; minX and minY are truncated to
		// whole units.
		Rect bb = levelInfo.dessertDropBox[0];
		minX = (int)(bb.xMin + spawnCenter.x);
		minY = (int)(bb.yMin + spawnCenter.y);
		spawnCellsWide = Mathf.Max((int)levelInfo.spawnGridSize[0].x, 1);
		spawnCellsTall = Mathf.Max((int)levelInfo.spawnGridSize[0].y, 1);
		// Width is divided by cellsWide - 1 so the columns reach both edges, while height is
		// divided by cellsTall so the rows stay below the top edge. A 100 wide box with 5 columns
		// gives x offsets 0, 25, 50, 75 and 100, and a 60 tall box with 3 rows gives y offsets 0,
		// 20 and 40.
		spawnCellWidth = bb.width / Mathf.Max(spawnCellsWide - 1, 1);
		spawnCellHeight = bb.height / spawnCellsTall;
		lastSpawnCellX = Random.Range(0, spawnCellsWide);
		bubbleSizes = levelInfo.bubbleSizes;
		// Random selection uses this value, clamped to the number of prefabs.
		dessertTypeMax = Mathf.Min(levelInfo.dessertTypeMax, PrefabManager.PrefabGamePieces.Length);

		if (levelInfo.initialBubbleCount > 0) {
			List<GameObject> myPieces = new List<GameObject>();
			for (int i = 0; i < levelInfo.initialBubbleCount; i++) {
				// Initial pieces cycle through the types in order, so each type appears about
				// equally before the list is shuffled.
				GameObject prefab = PrefabManager.PrefabGamePieces[onlyOnePiece ? 1 : i % levelInfo.dessertTypeMax];
				GameObject go = GameObject.Instantiate(prefab) as GameObject;
				myPieces.Add(go);
				if (minSpinSpeed > 0.0f) {
					YAxisSpinWithZWobble wobble = go.GetComponentInChildren<YAxisSpinWithZWobble>();
					if (wobble != null) wobble.spinSpeed = minSpinSpeed;
				}
			}
			myPieces.Shuffle();
			
			// Pieces are laid left to right from local y -100, with a gap of 3 to 7 units after
			// each one. Once x passes the right edge of the box, x returns to minX and y rises by
			// the largest size plus a new gap.
			Vector3 nextPosition = new Vector3(minX, -100f, 0.0f);
			float biggest = Mathf.Max(bubbleSizes);
			foreach (GameObject go in myPieces) {
				go.transform.parent = transform;
				go.layer = gameObject.layer;
				go.transform.localPosition = nextPosition;
				go.transform.localRotation = Quaternion.identity;
				// A small downward velocity sets every initial piece moving at the same slow rate.
				go.rigidbody2D.velocity = Vector3.down * 0.005f;
				float newLength = bubbleSizes[Random.Range(0, bubbleSizes.Length)];
				// A size of zero keeps the prefab's own scale, and then x advances only by the
				// gap.
				if (newLength != 0.0f) {
					go.transform.localScale = Vector3.one;
					UIWidget widget = go.GetComponent<UIWidget>();
					newLength *= SCALE_REFACTOR;
					if (widget != null) widget.SetDimensions((int)newLength, (int)newLength);
				}
				DessertAdd(go);
				nextPosition.x += newLength + Random.Range(3, 8);
				if (nextPosition.x > bb.xMax + spawnCenter.x) {
					nextPosition.x = minX;
					nextPosition.y += biggest + Random.Range(3, 8);
				}
				// Outside the tutorial the pieces stay invisible until AdvancePhysics has settled
				// them and turns their renderers back on.
				if (CBDManager.GameMode != GAMEMODE.tutorial) {
					if (go.renderer != null) {
						go.renderer.enabled = false;
						foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) {
							r.enabled = false;
						}
					}
					else {
						UI2DSprite spr = go.GetComponent<UI2DSprite>();
						if (spr != null) spr.enabled = false;
						else {
							UISprite uspr = go.GetComponent<UISprite>();
							if (uspr != null) uspr.enabled = false;
						}
						foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) {
							r.enabled = false;
						}
					}
				}
			}
			
			//enable the gravity inverter button if we've unlocked it - level 10			
			if (CBDManager.GetHighestLevel() < CBDManager.INVERSION_LEVEL) {
				gravityInversionButton.gameObject.SetActive(false);
			}
			else {
				gravityInversionButton.gameObject.SetActive(true);
				// The inversion count is shown with an x prefix and group separators, and the
				// button is enabled only while the count is above zero.
				gravityInversionCountLabel.text = "x" + CBDManager.InversionCount.ToString("N0");
				gravityInversionButton.isEnabled = CBDManager.InversionCount > 0;
			}

			// Runs only when the level has initial pieces, as does the button setup above.
			if (CBDManager.GameMode != GAMEMODE.tutorial) StartCoroutine(AdvancePhysics(10.0f));
		}
	}

	/// <summary>
	/// pieceType is one-based; types above the level's dessertTypeMax are kept in gamePieces but
	/// not counted.
	/// </summary>
	void DessertAdd(GameObject g) {
		gamePieces.Add(g);
		GamePiece piece = GamePiece.getGamePiece(g);
		if ((int)piece.pieceType <= currentInfo.dessertTypeMax) bubbleTypeCount[(int)piece.pieceType - 1] += 1;
	}
	
	/// <summary>
	/// A piece gets at most one warning quad, placed at its center at unit scale; objects without
	/// GamePiece are ignored.
	/// </summary>
	public void AddWarning(GameObject go) {
		GamePiece gamePiece = go.GetComponent<GamePiece>();
		if (gamePiece == null || gamePiece.warningObject != null) return;
		GameObject warning = GameObject.Instantiate(this.warningQuad) as GameObject;
		warning.transform.parent = go.transform;
		warning.transform.localPosition = Vector3.zero;
		warning.transform.localScale = Vector3.one;
		gamePiece.warningObject = warning;
	}

	/// <summary>
	/// Also sets the static freeze flags on MoveGameObject and MoveToPosition. Pieces without a
	/// rigidbody are skipped and do not advance the index. Restoring velocities relies on
	/// gamePieces holding the same members in the same order between the freeze and the thaw.
	/// Pieces past the saved count keep their current velocity.
	/// </summary>
	void makeAllPiecesKinematic(bool kinematicState) {
		int count = 0;
		if (kinematicState) {
			gamePieceVelocities.Clear();
		}
		MoveGameObject.FreezeMovement = MoveToPosition.FreezeMovement = kinematicState;
		foreach (GameObject go in gamePieces) {
			if (go != null) {
				if (go.rigidbody2D != null) {
					if (kinematicState) {
						gamePieceVelocities.Add(go.rigidbody2D.velocity);
					}
					go.rigidbody2D.isKinematic = kinematicState;
					if (!kinematicState) {
						if (count < gamePieceVelocities.Count) go.rigidbody2D.velocity = gamePieceVelocities[count];
					}
					count++;
				}
			}
		}
	}

	bool inBoostedPhysics;
	/// <summary>
	/// Waits one frame, then runs ten frames at timeScale timeJump with plain gravity of 10. It
	/// restores normal time and the level's gravity, stops every piece and re-enables the sprites
	/// and renderers hidden by startLevel. While it runs, Update records mode changes without
	/// freezing or thawing.
	/// </summary>
	IEnumerator AdvancePhysics(float timeJump) {
		inBoostedPhysics = true;
		yield return null;
		Time.timeScale = timeJump;
		Physics2D.gravity = Vector3.down * 10.0f;
		for (int i = 0; i < 10; i++) {
			yield return null;
		}
		Time.timeScale = 1.0f;
		Physics2D.gravity = Vector3.down * 9.81f * Constants.GravityScale;
		foreach (GameObject go in gamePieces) {
			if (go == null) continue;
			go.rigidbody2D.velocity = Vector2.zero;
			if (go.renderer != null) {
				go.renderer.enabled = true;
			}
			else {
				UI2DSprite spr = go.GetComponent<UI2DSprite>();
				if (spr != null) spr.enabled = true;
				else {
					UISprite uspr = go.GetComponent<UISprite>();
					if (uspr != null) uspr.enabled = true;
				}
			}
			foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) {
				r.enabled = true;
			}
		}
		
		inBoostedPhysics = false;
	}

	void Update() {
		if (bubbleTypeCount == null) return;
		// No spawning or timers while a tutorial step is showing.
		if (TutorialPanel.TutorialIndex > 0) return;

		// Pieces freeze when the mode leaves playing and thaw when it enters playing from any
		// other mode.
		if (CBDManager.GameMode != previousGameMode) {
			if (!inBoostedPhysics) {
				if (previousGameMode == GAMEMODE.playing) {
					makeAllPiecesKinematic(true);
				}
				else if (CBDManager.GameMode == GAMEMODE.playing) {
					makeAllPiecesKinematic(false);
				}
			}
			previousGameMode = CBDManager.GameMode;
		}

		//do not spawn anything if we are paused.
		if (CBDManager.GameMode != GAMEMODE.paused && !CBDManager.LevelStopped) {
			// With inversionDuration 3, a tap sets 3. It counts down to 0, then becomes -3 as
			// normal gravity returns. It counts back up to 0, and then the button is re-enabled if
			// inversions remain.
			if (CBDManager.GetHighestLevel() >= CBDManager.INVERSION_LEVEL) {//level 10
				if (gravityInversionActive > 0.0f) {
					gravityInversionActive -= Time.deltaTime;
					if (gravityInversionActive <= 0.0f) {
						gravityInversionActive = -inversionDuration;
						Physics2D.gravity = Vector3.down * 9.81f * Constants.GravityScale;
					}
				}
				else if (gravityInversionActive < 0.0f) {
					gravityInversionActive += Time.deltaTime;
					if (gravityInversionActive >= 0.0f) {
						gravityInversionActive = 0.0f;
						gravityInversionButton.isEnabled = CBDManager.InversionCount > 0;
					}
				}
			}
			if (gamePieces.Count < maxSpawnCount) {
				timeTillSpawn -= Time.deltaTime;
				// If fewer children exist than the level minimum, the wait is capped at a quarter
				// of spawnRate, so a rate of 2 gives a spawn within 0.5 seconds.
				if (transform.childCount < CBDManager.CurrentLevelInfo.minBubbleCount && timeTillSpawn > spawnRate * 0.25f) timeTillSpawn = spawnRate * 0.25f;
				if (timeTillSpawn <= 0.0f) {
					StarSpawnRequest ssr = null;
					timeTillSpawn = spawnRate;

					bool starSpawned = false;
					// The spawn position uses the current column and a random row.
					Vector3 pos = new Vector3(minX + spawnCellWidth * lastSpawnCellX, minY + spawnCellHeight * Random.Range(0, spawnCellsTall), 0.0f); 

					GameObject selectedPiece;
					GameObject go = null;
					// A scheduled star takes the tick instead of a regular piece and does not
					// advance spawnCounter. With an initial delay of 5 and a repeat of 8, stars
					// come when the counter is 5, 13, 21 and so on, until maxStarSpawn runs out.
					if (spawnCounter == starSpawnCounter && maxStarSpawn > 0) {
						starSpawnCounter += CBDManager.CurrentLevelInfo.starRepeatDelay;
						maxStarSpawn--;
						starSpawned = true;
						// Past level 20, about 30 percent of scheduled stars use prefab 10 instead
						// of prefab 9.
						if (CBDManager.GetCurrentLevel(0) > 20 && Random.value > 0.7f) {
							selectedPiece = PrefabManager.PrefabGamePieces[10];
							go = NGUITools.AddChild(gameObject, selectedPiece);
							go.transform.localPosition = pos;
						}
						else {
							selectedPiece = PrefabManager.PrefabGamePieces[9];
							go = NGUITools.AddChild(gameObject, selectedPiece);
							go.transform.localPosition = pos;
						}

					}
					if (!starSpawned) {
						// A queued request fixes the piece type through its one-based pieceType
						// and copies its bonus type to the new piece.
						if (starSpawnList.Count > 0) {
							ssr = starSpawnList[0];
							starSpawnList.RemoveAt(0);
							selectedPiece = PrefabManager.PrefabGamePieces[(int)ssr.pieceType - 1];
							go = NGUITools.AddChild(gameObject, selectedPiece);
							go.transform.localPosition = pos;
							GamePiece.getGamePiece(go).bonusType = ssr.bonusType;
						}
						else {
							selectedPiece = selectGamePiece();
							go = NGUITools.AddChild(gameObject, selectedPiece);
							go.transform.localPosition = pos;
							if (minSpinSpeed > 0.0f) {
								YAxisSpinWithZWobble wobble = go.GetComponentInChildren<YAxisSpinWithZWobble>();
								if (wobble != null) wobble.spinSpeed = minSpinSpeed;
							}
						}
					}


					go.transform.parent = transform;
					go.layer = gameObject.layer;
					float newLength = bubbleSizes[Random.Range(0, bubbleSizes.Length)];
					if (newLength != 0.0f) {
						go.transform.localScale = Vector3.one;
						UIWidget widget = go.GetComponent<UIWidget>();
						newLength *= SCALE_REFACTOR;
						if (widget != null) widget.SetDimensions((int)newLength, (int)newLength);
					}

					// initialDropSpeed needs at least two entries, the low and high ends of the
					// random drop speed.
					go.rigidbody2D.velocity = Vector3.down * Random.Range(initialDropSpeed[0], initialDropSpeed[1]);

					// Only pieces from queued requests reach this point with a request; Super
					// bonuses get a ring of five stars and Horizontal3 bonuses get a row of three
					// along the request's direction.
					if (ssr != null && !starSpawned) {
						if (ssr.bonusType == BonusType.Super) {
							AddSuperStars(go, 2.75f);
						}
						else if (ssr.bonusType == BonusType.Horizontal3) {
							AddThreeStars(go, ssr.direction * 2.75f);
						}
					}

					DessertAdd(go);
					lastSpawnCellX = (lastSpawnCellX + Random.Range(1, Mathf.Max(spawnCellsWide / 3, 3))) % spawnCellsWide;
					// A boosted spawn quarters the delay just set and replaces the drop velocity
					// with one 1.5 times faster.
					if (spawnBoostCount > 0) {
						spawnBoostCount--;
						timeTillSpawn /= 4.0f;
						go.rigidbody2D.velocity = Vector3.down * Random.Range(initialDropSpeed[0], initialDropSpeed[1]) * 1.5f;
					}
					if (!starSpawned) spawnCounter++;
				}
			}
		}
	}

	/// <summary>
	/// Mirrors DessertAdd: the count for the piece's type is decremented even when the object was
	/// not in gamePieces.
	/// </summary>
	public void RemoveObject(GameObject g) {
		gamePieces.Remove(g);
		GamePiece piece = GamePiece.getGamePiece(g);
		if ((int)piece.pieceType <= currentInfo.dessertTypeMax) bubbleTypeCount[(int)piece.pieceType - 1] -= 1;
	}

	/// <summary>
	/// onlyOnePiece forces prefab 1, but Awake sets it to false, so an inspector value is
	/// overwritten.
	/// </summary>
	GameObject selectGamePiece() {
		return PrefabManager.PrefabGamePieces[onlyOnePiece ? 1 : Random.Range(0, dessertTypeMax)];
	}

	public void AddToSpawnList(StarSpawnRequest ssr) {
		starSpawnList.Add(ssr);
	}

	/// <summary>
	/// The holder is scaled to the widget width, so star offsets divided by 10 grow with the piece.
	/// Five stars are spaced 72 degrees apart starting straight up; with distance 2.75 the first
	/// sits at (0, 0.275) in holder units.
	/// </summary>
	void AddSuperStars(GameObject parent, float distance) {
		GameObject holder = NGUITools.AddChild(parent);
		holder.name = "StarHolder";
		UIWidget widget = parent.GetComponent<UIWidget>();
		if (widget != null) holder.transform.localScale = new Vector3(widget.localSize.x, widget.localSize.x, widget.localSize.x);
		else holder.transform.localScale = Vector3.one;
		ZAxisSpin sp = holder.AddComponent<ZAxisSpin>();
		sp.spinSpeed = 90.0f;
		GamePiece gp = parent.GetComponent<GamePiece>();
		if (gp == null) gp = parent.AddComponent<GamePiece>();
		gp.bonusType = BonusType.Super;

		for (int i = 0; i < 5; i++) {
			float xPos = Mathf.Cos((90 + (i * 72)) * Mathf.Deg2Rad) * distance;
			float yPos = Mathf.Sin((90 + (i * 72)) * Mathf.Deg2Rad) * distance;
			GameObject star = NGUITools.AddChild(holder, TouchManager.YellowStarPrefab);
			star.transform.parent = holder.transform;
			star.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
			star.transform.eulerAngles = Vector3.zero;
			star.transform.localPosition = new Vector3(xPos/ 10.0f, yPos / 10.0f, 0);
			YWobble wobble = star.GetComponent<YWobble>();
			if (wobble != null) {
				wobble.yWobble = 60.0f;
				wobble.yWobbleSpeed = 10.0f;
			}
		}				
	}	
	/// <summary>
	/// Stars sit at -1, 0 and +1 times direction / 10. Horizontal3 is set only when the piece has
	/// no bonus yet, so an existing Super bonus is kept.
	/// </summary>
	public void AddThreeStars(GameObject parent, Vector3 direction) {
		GameObject holder = NGUITools.AddChild(parent);
		holder.name = "StarHolder";
		UIWidget widget = parent.GetComponent<UIWidget>();
		if (widget != null) holder.transform.localScale = new Vector3(widget.localSize.x, widget.localSize.x, widget.localSize.x);
		else holder.transform.localScale = Vector3.one;
		for (int i = 0; i < 3; i++) {
			GameObject star = NGUITools.AddChild(holder, TouchManager.YellowStarPrefab);
			star.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
			star.transform.eulerAngles = Vector3.zero;
			star.transform.localPosition = new Vector3((i - 1) * direction.x / 10.0f, (i - 1) * direction.y / 10.0f, 0);
			YWobble wobble = star.GetComponent<YWobble>();
			if (wobble != null) {
				wobble.yWobble = 60.0f;
				wobble.yWobbleSpeed = 10.0f;
			}
		}

		GamePiece gp = GamePiece.getGamePiece(parent);
		if (gp.bonusType == BonusType.None) gp.bonusType = BonusType.Horizontal3;
	}

	public void RemoveAllBubbles() {
		foreach (GameObject go in gamePieces) {
			if (go != null) {
				// Detaching first lowers childCount at once, because Unity delays Destroy until
				// the end of the frame.
				go.transform.parent = null;
				Destroy(go);
			}
		}
		gamePieces.Clear();
	}

	public GameObject AddGamePiece(PieceType type, Vector3 position) {
		// A position with all three components negative means "pick the next spawn cell", as in
		// Update; otherwise the given local position is used.
		if (position.x < 0 && position.y < 0 && position.z < 0) {
			position = new Vector3(minX + spawnCellWidth * lastSpawnCellX, minY + spawnCellHeight * Random.Range(0, spawnCellsTall), 0.0f); 
		}
		GameObject prefab = PrefabManager.PrefabGamePieces[(int)type - 1];
		GameObject go = NGUITools.AddChild(gameObject, prefab);
		go.transform.localPosition = position;
		if (minSpinSpeed > 0.0f) {
			YAxisSpinWithZWobble wobble = go.GetComponentInChildren<YAxisSpinWithZWobble>();
			if (wobble != null) wobble.spinSpeed = minSpinSpeed;
		}

		go.transform.parent = transform;
		go.layer = gameObject.layer;
		float newLength = bubbleSizes[Random.Range(0, bubbleSizes.Length)];
		if (newLength != 0.0f) {
			go.transform.localScale = Vector3.one;
			UIWidget widget = go.GetComponent<UIWidget>();
			newLength *= SCALE_REFACTOR;
			if (widget != null) widget.SetDimensions((int)newLength, (int)newLength);
		}
		go.rigidbody2D.velocity = Vector3.down * Random.Range(initialDropSpeed[0], initialDropSpeed[1]);
		DessertAdd(go);
		// The column advances as after a regular spawn, so the next one lands in a different
		// column whenever the step does not wrap to a full row width.
		lastSpawnCellX = (lastSpawnCellX + Random.Range(1, Mathf.Max(spawnCellsWide / 3, 3))) % spawnCellsWide;

		return go;
	}
	
	public void spawnSpecialTapped() {
	}
	
	public void invertGravityTapped() {
		// Works only when neither inversion nor cooldown is running and an inversion is left;
		// gravity becomes 2.5 times normal, pointing up.
		if (gravityInversionActive == 0.0f && CBDManager.InversionCount > 0) {
			Physics2D.gravity = 2.5f * Vector3.up * 9.81f * Constants.GravityScale;
			gravityInversionActive = inversionDuration;
			gravityInversionButton.isEnabled = false;
			CBDManager.InversionCount--;
			gravityInversionCountLabel.text = "x" + CBDManager.InversionCount.ToString("N0");
			// Timer levels also get 10 added to their current limit.
			if (CBDManager.CurrentLevelInfo.levelType == GameLevelType.Timer) {
				InfoPanel.AdjustCurrentLimit(10.0f);
			}
		}
	}
	
	/// <summary>
	/// Trades one gem for one inversion. UIButton.current is the NGUI button that raised this call,
	/// and it is disabled once the count reaches INVERSION_MAX.
	/// </summary>
	public void addInvertGravityPiece() {
		if (CBDManager.GetGemCount() > 0) {
			CBDManager.InversionCount++;
			CBDManager.AddGemCount(-1);
			gravityInversionCountLabel.text = "x" + CBDManager.InversionCount.ToString("N0");
			gravityInversionButton.isEnabled = CBDManager.InversionCount > 0;
			UIButton.current.isEnabled = CBDManager.InversionCount < CBDManager.INVERSION_MAX;
		}
		else {
			AlertBoxDialog.ShowAlertBox("No Gems", "You need at least one gem to add one Gravity Inverter.  You can purchase gems, or go back and play an earlier level and try and earn more gems", "Maybe Later", "Buy Now", showGemPurchase);
		}
	}

	/// <summary>
	/// Result 1 opens the gem purchase panel; any other result does nothing.
	/// </summary>
	void showGemPurchase(int result) {
		if (result == 1) {
			CBDManager.ShowBuyGemPanel(0.0f);
		}
	}
}
