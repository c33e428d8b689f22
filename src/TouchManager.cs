/*
 * Turns pointer drags into chains of matching game pieces and resolves them. Each frame Update
 * reads mouse button 0. Pressing on a GamePiece starts a chain. Dragging over more pieces of the
 * same type, or with a Star on either side, extends it and adds one line renderer and one overlap
 * circle per piece. Touching an earlier piece or a mismatched piece cancels the chain. On release,
 * a chain of three or more explodes for points, and can spawn a bonus piece, trigger bolt strikes,
 * feed the spawn boost and change the bonus multiplier. touchedObjects, touchLines and
 * overlapCircles grow together and are cleared together by EndTouch; the static members all go
 * through the one instance set in Awake.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class TouchManager : MonoBehaviour
{
	/// <summary>
	/// Chain length at which the first piece becomes the origin of a spawned bonus piece.
	/// </summary>
	private const int bonusStringLength = 5;
	private const float lineZDepth = 0.1f;
	private const float overlapZDepth = -40f;

	private const float MOUSE_Y_ADJUST = +0f;

	/// <summary>
	/// Set in Awake; the static accessors dereference it, so they need Awake to have run first.
	/// </summary>
	private static TouchManager instance;

	public LayerMask touchLayer;
	public float tapDelay;
	public UIButton undoButton;
	public Material lineMaterial;
	public GameObject yellowStarPrefab;
	public GameObject overlapCircle;
	public float lineTextureAnimSpeed;
	/// <summary>
	/// Type of the last resolved chain. A new chain of the same type raises the multiplier; Empty
	/// means there is no previous chain.
	/// </summary>
	public PieceType lastPieceType;
	
	public Transform touchParticleEffect;
	public Transform breakParticleEffect;
	public Transform popParticleEffect;

	/// <summary>
	/// In NGUI units. Both limits are passed to flying stars, and rightEdgeLimit also sets the
	/// pixel clamp on the pointer.
	/// </summary>
	public int leftEdgeLimit;
	public int rightEdgeLimit;

	/// <summary>
	/// Pixel x range that pointer positions are clamped into; set by onMainCameraResize.
	/// </summary>
	private float leftMouseLimit;
	private float rightMouseLimit;

	private GameObject touchedObject;
	private RaycastHit hit;
	private Collider2D hit2D;
	private float tapDelayCounter;

	/// <summary>
	/// One entry per touched piece, at the same index. The last entry is the segment whose free end
	/// follows the pointer.
	/// </summary>
	private List<CB_PBLineRenderer> touchLines;
	private List<GameObject> overlapCircles;
	private GameObject endOfLineCap;

	/// <summary>
	/// Type that new pieces must match. If the chain starts on a Star, this becomes the type of the
	/// next piece added.
	/// </summary>
	private PieceType firstPieceType;
	private List<GameObject> touchedObjects;
	
	public static EventHandler TouchDidEnd;
	public static EventHandler BubbleDidBurst;

	public static GameObject YellowStarPrefab { get { return instance.yellowStarPrefab; } }
	public bool undone { get; private set; }

	public static void ClearLastPiece()
	{
		instance.lastPieceType = PieceType.Empty;
	}

	public static List<GameObject> TouchedObjects { get { return instance.touchedObjects; } }
	
	/// <summary>
	/// A second TouchManager throws, so only one can exist. Reset runs here so the lists exist
	/// before any Update.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
        }
		else
		{
			throw new Exception();
		}

		Reset();
    }
	
	/// <summary>
	/// One end cap is made here and reused for the whole lifetime of the manager. The pointer
	/// limits are computed right away and again after every camera resize.
	/// </summary>
	private void Start()
	{
		endOfLineCap = NGUITools.AddChild(gameObject, overlapCircle);
		endOfLineCap.name = "EndOfLineCap";
		endOfLineCap.transform.position = new Vector3(0, 0, overlapZDepth);
		endOfLineCap.transform.eulerAngles = Vector3.zero;
		var uiPiece = endOfLineCap.GetComponent<UIWidget>();
		if (uiPiece != null)
		{
			uiPiece.depth = 50;
			uiPiece.SetDimensions(24, 24);
		}
		NGUITools.SetActive(endOfLineCap, false);

		PBInfo.onMainCameraResize += onMainCameraResize;
		onMainCameraResize();
	}

	/// <summary>
	/// Unsubscribes so the static resize event cannot call into a destroyed manager.
	/// </summary>
	private void OnDestroy()
	{
		PBInfo.onMainCameraResize -= onMainCameraResize;
	}

	/// <summary>
	/// The clamp is centred on the screen and its half-width is rightEdgeLimit scaled to pixels.
	/// With 1440 px over 720 NGUI units the ratio is 2; a limit of 300 gives 600, so x is clamped
	/// to 120..1320.
	/// </summary>
	private void onMainCameraResize()
	{
		var adjustRatio = Camera.main.pixelWidth / PBInfo.NGUIScreenSize.x;

		var edgeWidth = rightEdgeLimit * adjustRatio;

		leftMouseLimit = Camera.main.pixelWidth / 2f - edgeWidth;
		rightMouseLimit = Camera.main.pixelWidth / 2f + edgeWidth;
	}

	/// <summary>
	/// New lists are made rather than cleared, and the tap counter restarts at a full delay.
	/// </summary>
	public void Reset()
	{
		tapDelayCounter = tapDelay;
		touchedObjects = new List<GameObject>();
		touchLines = new List<CB_PBLineRenderer>();		
		overlapCircles = new List<GameObject>();
	}

	/// <summary>
	/// Used both to cancel (playSound true: break effects and the cancel sound) and to tidy up
	/// after a scored chain (false). Destroy(line) removes only the line renderer component, not
	/// the piece.
	/// </summary>
	private void EndTouch(bool playSound)
	{
		if (touchedObjects.Count > 0) 
		{
			StopYRotation(touchedObjects);
			if (playSound)
			{
				foreach (var gameObject in touchedObjects)
				{
					if (gameObject != null)
                    {
                        createParticleEffect(gameObject.transform, breakParticleEffect);
                    }
				}
			}
		}
		touchedObjects.Clear();
		touchedObject = null;

		foreach (var line in touchLines)
		{
			if (line != null)
			{
                UnityEngine.Object.Destroy(line);
			}
		}
		touchLines.Clear();

		foreach (var circle in overlapCircles)
		{
			if (circle != null)
			{
                UnityEngine.Object.Destroy(circle);
			}
		}
		overlapCircles.Clear();

		if (playSound)
			AudioManager.PlaySFX(SFX.LINECANCELLED, 1, 0, 1);

		if (TouchDidEnd != null)
			TouchDidEnd(gameObject, playSound.ToString());

		NGUITools.SetActive(endOfLineCap, false);
	}

	private void AddCircle(GameObject go)
	{
		// A piece that already has an overlap circle is skipped, so circles never stack on one
		// piece.
		if (go.transform.Find("OverlapCircle") != null)
		{
			return;
		}

		GameObject newCircle = NGUITools.AddChild(go, overlapCircle);

		newCircle.name = "OverlapCircle";
		newCircle.transform.localPosition = new Vector3(0, 0, overlapZDepth);
		newCircle.transform.eulerAngles = Vector3.zero;

		var uiPiece = newCircle.GetComponent<UIWidget>();
		if (uiPiece != null)
		{
			uiPiece.depth = 50;
			uiPiece.SetDimensions(24, 24);
		}

		overlapCircles.Add(newCircle);
	}

	private void Update()
	{
		PieceType lastClickedPieceType = PieceType.Empty;

		// Scrolls the shared line material vertically, which animates every chain line at once.
		if (lineTextureAnimSpeed != 0)
		{
			Vector2 oldoffset = lineMaterial.mainTextureOffset;
			oldoffset.y += Time.deltaTime * lineTextureAnimSpeed;
			lineMaterial.mainTextureOffset = oldoffset;
		}

		// When tapDelay is set, input is read only once per delay period. With 0.05 that is about
		// 20 times a second, and the frames in between return early.
		if (tapDelay != 0)
		{
			tapDelayCounter -= Time.deltaTime;
			
			if (tapDelayCounter > 0)
			{
				return;
			}
			else
			{
				tapDelayCounter = tapDelay;
			}
		}
		
		// Stopping or pausing cancels any chain silently instead of leaving lines on screen.
		if (CBDManager.LevelStopped || CBDManager.GameMode == GAMEMODE.paused)
		{
			if (touchLines.Count > 0)
				EndTouch(false);
			return;
		}
		
		if (Input.GetMouseButton(0))
		{
			// The pointer is clamped horizontally before being turned into a world point, so
			// pieces beyond the edge limits cannot be touched.
			hit2D = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(adjustedMousePosition()), touchLayer);
			
			if (touchedObjects.Count == 0 && hit2D != null)
			{
				touchedObject = hit2D.gameObject;
				GamePiece piece = touchedObject.GetComponent<GamePiece>();
				// A press on a non-piece collider on the touch layer ends the touch instead of
				// starting a chain.
				if (piece == null)
				{
					EndTouch(false);
					return;
				}
				
				firstPieceType = piece.pieceType;
				
				touchedObjects.Add(touchedObject);
			
				CB_PBLineRenderer newLine = AddLineRenderer(touchedObject);
				touchLines.Add(newLine);
				AddCircle(touchedObject);
				SetYRotation(touchedObjects);
				resetJellyWobble(touchedObjects);
				AudioManager.PlaySFX(SFX.CONNECTEDDESSERT, 1, 0, .75f);
				
				createParticleEffect(touchedObject.transform, touchParticleEffect);
			}
			else if (touchedObjects.Count > 0)
			{
				//Update all line start/end points in the line renderer
				for (int i=0; i < touchedObjects.Count; i++)
				{
					// Each line runs from its piece to the next piece in the chain. The last
					// line's end is left alone here and moved to the pointer further down.
					if (touchedObjects[i] == null)
						continue;
						
					CB_PBLineRenderer line = touchedObjects[i].GetComponent<CB_PBLineRenderer>();
					line.SetPosition(0, touchedObjects[i].transform.position);

					if (i != touchedObjects.Count - 1 && touchedObjects[i + 1] != null)
                    	line.SetPosition(1, touchedObjects[i + 1].transform.position);

					line.zDepth = lineZDepth;
				}
				
				if (hit2D != null)
				{
					touchedObject = hit2D.gameObject;

					// Dragging back over the newest piece does nothing, but touching any earlier
					// piece in the chain cancels it. touchedObject is cleared so the line end
					// keeps following the pointer.
					if (touchedObjects.Contains(touchedObject))
					{
						if (touchedObject != touchedObjects[touchedObjects.Count-1])
						{
							EndTouch(true);
						}
						touchedObject = null;
					}
					else
					{
						
						GamePiece piece = touchedObject.GetComponent<GamePiece>();
						if (piece == null)
						{
							// On iPad a non-piece hit cancels the chain; elsewhere the frame is
							// skipped, including the pointer-follow update below.
							if (PBInfo.isiPad)
							{
								EndTouch(true);
							}
							
							return;
						}
						
						// Star and every type ordered after it in the enum match anything. For
						// example, a chain started on a Star then dragged onto a red piece takes
						// red as its type, so later pieces must be red or Star.
						if (piece.pieceType == firstPieceType || piece.pieceType >= PieceType.Star || firstPieceType >= PieceType.Star )	
						{
							CB_PBLineRenderer newLine = touchLines[touchLines.Count - 1];
							if (newLine != null)
							{
								newLine.SetColors(Color.white, Color.white);
								
								touchedObjects.Add(touchedObject);
								newLine = AddLineRenderer(touchedObject);
								touchLines.Add(newLine);
								AddCircle(touchedObject);
								SetYRotation(touchedObjects);
								
								if (firstPieceType >= PieceType.Star)
								{
									firstPieceType = piece.pieceType; 
								}
								
								// Pitch rises by 0.1 per piece: the third piece plays at 1.05.
								AudioManager.PlaySFX(SFX.CONNECTEDDESSERT, 1, 0, .75f + (touchedObjects.Count) / 10f);
								resetJellyWobble(touchedObjects);
								createParticleEffect(touchedObject.transform, touchParticleEffect);
							}
                        }
						else
						{
							EndTouch(true);
						}
					}
				}
				else
				{
					touchedObject = null;
				}
				
				// Nothing new was hit this frame, so the last line and the end cap follow the
				// pointer. The cap is placed in world space first, then its local z is forced to
				// overlapZDepth.
				if (touchedObject == null && touchedObjects.Count > 0)
				{
					CB_PBLineRenderer newLine = touchLines[touchLines.Count - 1];
					//Update the ending point if we did not hit anything
					if (newLine != null)
					{
						Vector3 mousePosition = Camera.main.ScreenToWorldPoint(adjustedMousePosition());
						newLine.SetPosition(1, mousePosition);
						newLine.zDepth = lineZDepth;
						
						mousePosition.z = overlapZDepth;
						endOfLineCap.transform.position = mousePosition;
						mousePosition = endOfLineCap.transform.localPosition;
						mousePosition.z = overlapZDepth;
						endOfLineCap.transform.localPosition = mousePosition;
						
						if (!endOfLineCap.activeInHierarchy)
						{
							NGUITools.SetActive(endOfLineCap, true);
						}
						
						SetYRotation(touchedObjects);
					}
				}
			}
		}
		else if (touchedObjects.Count >= 3)
		{
			// Achievements, floaty text and the multiplier apply only outside the tutorial steps.
			if (TutorialPanel.TutorialIndex == TutorialSteps.kDontAdvance)
			{
				if (touchedObjects.Count == 4)
				{
					GameCenterManager.ReportAchievementsProgress((int) Achievements.collect4, 100, false);
				}
				else if (touchedObjects.Count == 5)
				{
					GameCenterManager.ReportAchievementsProgress((int) Achievements.collect5, 100, false);
				}
				else if (touchedObjects.Count == 6)
				{
					GameCenterManager.ReportAchievementsProgress((int) Achievements.collect6, 100, false);
				}

				if (touchedObjects.Count > 3)
					CBDManager.AddFloatyText(touchedObjects);
				
				// Two resolved chains in a row of the same type raise the multiplier.
				if (firstPieceType == lastPieceType && lastPieceType != PieceType.Empty)
				{
					CBDManager.BonusMultiplierValue++;
					BonusMultiplier.instance.UpdateMultiplier(firstPieceType);
					AudioManager.PlaySFX(SFX.BOOSTMULTIPLIER, 1, 0, 1);
				}
			}
			
			GameObject starOrigin = null;
			if (touchedObjects.Count >= bonusStringLength)
			{
				starOrigin = touchedObjects[0];
			}
			
			int explodeCount = 0;
			GameObject blockingBolt = null;
	        // explodeCount rises with each piece, including a skipped origin, so later pieces
	        // score more. Three plain pieces score 1 + 2 + 3 = 6 times ExplodePoints.
	        foreach (GameObject objectToRemove in touchedObjects)
			{
				GamePiece objectPiece = GamePiece.getGamePiece(objectToRemove);
				if (objectPiece.pieceType == PieceType.Bolt)
				{
					blockingBolt = objectToRemove;
				}
				explodeCount++;

				if (objectPiece.bonusType != BonusType.None)
				{
					// A first piece with a bonus other than Super in a 5+ chain loses its stars
					// and may queue a Super spawn of its type. Because its StarHolder is destroyed
					// and its bonus cleared first, explodeObject does not scatter its stars.
					// Clearing starOrigin also prevents the Horizontal3 spawn below.
					if (objectToRemove == starOrigin && objectPiece.bonusType != BonusType.Super && TutorialPanel.TutorialIndex == TutorialSteps.kDontAdvance)
					{
						GameObject starHolder = objectToRemove.transform.FindChild("StarHolder").gameObject;
						Destroy(starHolder);
						objectPiece.bonusType = BonusType.None;
						
						if (objectPiece.pieceType != PieceType.Star)
						{
							StarSpawnRequest request = new StarSpawnRequest();
							request.bonusType = BonusType.Super;
							request.direction = Vector3.zero;
							request.pieceType = objectPiece.pieceType;
							
							SpawnGamePieces.Instance.AddToSpawnList(request);
						}
						
						explodeObject(objectToRemove, explodeCount + 2);
						starOrigin = null;
					}
					else
					{
						lastClickedPieceType = GamePiece.getGamePiece(objectToRemove).pieceType;
						explodeObject(objectToRemove, explodeCount);
					}
				}
				else if (objectToRemove == starOrigin) //5 -> don't explode
				{
					continue;
				}
				else 
				{
					lastClickedPieceType = GamePiece.getGamePiece(objectToRemove).pieceType;
					explodeObject(objectToRemove, explodeCount);
				}
			}
			
			// Reached only for an origin without a bonus. The spawn points from the last piece
			// toward the first, and a Star origin borrows the type of the last exploded piece.
			if (starOrigin != null && GamePiece.getGamePiece(starOrigin).bonusType == BonusType.None)
			{
				if (lastClickedPieceType != PieceType.Empty)
				{
					StarSpawnRequest request = new StarSpawnRequest();
					request.bonusType = BonusType.Horizontal3;
					request.direction = (starOrigin.transform.position - touchedObjects[touchedObjects.Count - 1].transform.position).normalized;
					request.pieceType = GamePiece.getGamePiece(starOrigin).pieceType;
					
					if (request.pieceType == PieceType.Star)
					{
						request.pieceType = lastClickedPieceType;
					}
					SpawnGamePieces.Instance.AddToSpawnList(request);
				}

				explodeObject(starOrigin, explodeCount + 1);
			}
			
			if (blockingBolt != null)
			{
				PieceType mostPopularType = PieceType.Empty;
				
				// Count slot i maps to PieceType value i + 1. Sorting copies of the counts carries
				// these types along. Counts {4, 9, 2} sort to types {3, 1, 2}, so type 2 is most
				// common, or type 1 if 2 is the chain's own type.
				int[] typeIndeces = new int[SpawnGamePieces.Instance.bubbleTypeCount.Length];
				for (int i=0; i < typeIndeces.Length; i++)
				{
					typeIndeces[i] = i + 1;
				}
				
				int[] copyArray = (int[]) SpawnGamePieces.Instance.bubbleTypeCount.Clone();
				Array.Sort(copyArray, typeIndeces);
				
				mostPopularType = (PieceType) typeIndeces[typeIndeces.Length - 1];
				if (mostPopularType == firstPieceType && typeIndeces.Length > 1)
				{
					mostPopularType = (PieceType) typeIndeces[typeIndeces.Length - 2];
				}
				
				// Targets are gathered first because explodeObject removes pieces from gamePieces,
				// and that list must not change while it is being looped over.
				List<GameObject> pendingHits = new List<GameObject>();
				
				foreach (GameObject piece in SpawnGamePieces.Instance.gamePieces)
				{
					GamePiece gamePiece = GamePiece.getGamePiece(piece);
					
					if (gamePiece.pieceType == firstPieceType ||
					    gamePiece.pieceType == mostPopularType)
					{
						pendingHits.Add(piece);
					}
				}
				
				// DontTrackExplosion is on only while the bolt's extra explosions run.
				CBDManager.DontTrackExplosion = true;
				foreach (GameObject target in pendingHits)
				{
					explodeObject(target, explodeCount, true);
					
					LightningBolts.Instance.CreateBolt(target.transform, blockingBolt.transform);
				}
				CBDManager.DontTrackExplosion = false;
				
				blockingBolt = null;
			}
			
			// Integer halving: chains of 3 or 4 add 1, and chains of 5 or 6 add 2.
			SpawnGamePieces.Instance.AddToSpawnBoost((explodeCount - 1) / 2);
			InfoPanel.MoveCompleted();
			
			EndTouch(false);
			
			// Changing type ends the streak. The loss sound plays only if the multiplier had risen
			// above 1.
			if (firstPieceType != lastPieceType)
			{
				if (CBDManager.BonusMultiplierValue > 1)
				{
					BonusMultiplier.ResetMultiplier(false);
					AudioManager.PlaySFX(SFX.LOSEMULTIPLIER, 1, 0, 1);
				}
					
				lastPieceType = firstPieceType;
			}
		}
		else if (touchedObjects.Count > 0)
		{
			EndTouch(touchedObjects.Count > 0);
		}
	}

	/// <summary>
	/// Only x is clamped; MOUSE_Y_ADJUST is zero, so y passes through unchanged.
	/// </summary>
	private Vector3 adjustedMousePosition()
	{
		Vector3 adjustedPosition = Input.mousePosition;
		if (adjustedPosition.x < leftMouseLimit)
		{
			adjustedPosition.x = leftMouseLimit;
		}
		else if (adjustedPosition.x > rightMouseLimit)
		{
			adjustedPosition.x = rightMouseLimit;
		}

		adjustedPosition.y -= MOUSE_Y_ADJUST;
		return adjustedPosition;
	}

	/// <summary>
	/// Reuses a line renderer already on the piece, so repeated chains do not stack components. A
	/// new line starts at the piece and ends at the pointer.
	/// </summary>
	private CB_PBLineRenderer AddLineRenderer(GameObject go)
	{
		CB_PBLineRenderer renderer = go.GetComponent<CB_PBLineRenderer>();
		if (renderer == null)
		{
			renderer = go.AddComponent<CB_PBLineRenderer>();
        }
			
		renderer.SetColors(Color.white, Color.white);
		renderer.useNGUIScale = true;
		renderer.SetWidth(8f, 8f);
		renderer.material = lineMaterial;
		renderer.SetVertexCount(2);
		renderer.SetPosition(0, go.transform.position);
		renderer.SetPosition(1, Camera.main.ScreenToWorldPoint(adjustedMousePosition()));
		renderer.zDepth = lineZDepth;

		return renderer;
	}

	/// <summary>
	/// Static entry point for other classes; it relies on the single instance.
	/// </summary>
	public static void ExplodeObject(GameObject target, int explodeCount, bool delayedMove = false)
	{
		instance.explodeObject(target, explodeCount, delayedMove);
	}

	/// <summary>
	/// Stars scatter first. Then the piece leaves spawn tracking, loses its collider, body and
	/// spin, and shrinks toward (0, -360, -10) over 0.3 s before destroying itself. delayedMove
	/// holds it in place 0.3 s first.
	/// </summary>
	private void explodeObject(GameObject target, int explodeCount, bool delayedMove = false)
	{
		if (GamePiece.getGamePiece(target).bonusType != BonusType.None)
		{
			ExplodeStars(target);
		}
		
		SpawnGamePieces.Instance.RemoveObject(target);
		
		Destroy(target.GetComponent<CircleCollider2D>());
		Destroy(target.rigidbody2D);
		Destroy(target.GetComponentInChildren<YAxisSpinWithZWobble>());
		Destroy(target.GetComponent<SpriteSizeFromLocalScale>());
		MoveToPosition m = target.AddComponent<MoveToPosition>();
		m.targetPosition = new Vector3(0f, -360f, -10f);
		m.targetScale = new Vector3(.1f, .1f, .1f);
		m.timeForMove = .3f;
		m.destroyAfterMove = true;
		m.useChildRotation = true;
		m.useLocalPosition = true;
		if (delayedMove)
		{
			m.delayMoveTime = .3f;
		}
		
		// Caps the score and pitch step at 10: a 12th piece scores 10 times ExplodePoints and
		// plays at pitch 1.2.
		explodeCount = Mathf.Min(explodeCount, 10);

		CBDManager.AddScore(Constants.ExplodePoints * explodeCount, target.transform);
		InfoPanel.GamePieceExploded();
		AudioManager.PlaySFX(SFX.COLLECTDESSERT, 1, 0, 1 + (explodeCount) / 50f);
		
		if (BubbleDidBurst != null)
			BubbleDidBurst(target, explodeCount.ToString());
		
		createParticleEffect(target.transform, popParticleEffect);
	}

	private void ExplodeStars(GameObject parent)
	{
		GameObject starHolder = parent.transform.FindChild("StarHolder").gameObject;

		// Children are copied into a list first because each one is reparented inside the loop,
		// which would change the transform being looped over.
		List<GameObject> stars = new List<GameObject>();
		
		foreach (Transform star in starHolder.transform)
		{
			stars.Add(star.gameObject);
			star.name = "ExplodingLittleStar";
            star.tag = "LittleStar";
        }

		// Scores every star, including any later destroyed for sitting at the parent's centre.
		CBDManager.AddScore(Constants.StarPoints * stars.Count, parent.transform);
		GamePlayPanel.StarsActive = true;
		
		foreach (var star in stars)
		{
			star.transform.parent = parent.transform.parent;

			Vector3 direction = star.transform.localPosition - parent.transform.localPosition;
			direction.z = 0;

			// A star with almost no offset has no direction to fly in, so it is destroyed.
			if (direction.sqrMagnitude < 1)
			{
				Destroy(star);
				continue;
			}

			star.AddComponent<ZAxisSpin>().spinSpeed = 180f;
			Destroy(star.GetComponent<YWobble>());
			star.transform.rotation = Quaternion.identity;
			
			MoveGameObject moveObject = star.AddComponent<MoveGameObject>();
			// Velocity is 0.075 times the offset from the parent, so stars farther out fly faster.
			moveObject.velocity = direction * .075f;
			moveObject.destroyIfOffScreen = true;
			moveObject.useEdgeLimits = true;
			
			moveObject.leftEdgeLimit = leftEdgeLimit;
			moveObject.rightEdgeLimit = rightEdgeLimit;
			
			if (star.transform.FindChild("Sparkle Rising") != null)
			{
				GameObject particle = star.transform.FindChild("Sparkle Rising").gameObject;

				if (particle != null)
				{
					NGUITools.SetActive(particle, true);
				}
			}
			
			DestroyOnMove dm = star.AddComponent<DestroyOnMove>(); 
			// Builds a mask of just the parent's layer from its layer index.
			dm.targetLayerMask = (1 << parent.layer); 
		}
		
		AudioManager.PlaySFX(SFX.STARCOLLECT, 1, 0, 1);
	}

	/// <summary>
	/// Effects are added as children of this manager, not the piece, so they outlive the exploding
	/// piece. A null effect is skipped.
	/// </summary>
	private void createParticleEffect(Transform thing, Transform particleEffect)
	{
		if (particleEffect != null)
		{
			GameObject breakObject = NGUITools.AddChild(gameObject, particleEffect.gameObject);
			breakObject.transform.position = thing.position;
			breakObject.SetActive(true);
		}
	}

	private void resetJellyWobble(List<GameObject> things)
	{
		for (int j = 0; j < things.Count; j++)
		{
			if (things[j] == null)
				continue;

			// Pieces with no children have no wobble part and are skipped.
			if (things[j].transform.childCount == 0)
            {
                continue;
            }

			JellyBounce thing = things[j].GetComponentInChildren<JellyBounce>();
			if (thing != null)
			{
				thing.Reset();
                continue;
			}
		}
	}

	private void SetYRotation(List<GameObject> things)
	{
		// Spin speed grows by 60 per piece and is capped at 360: three pieces spin at 180, and six
		// or more at 360.
		float yRotation = Mathf.Min(360, things.Count * 60);

		for (int j=0; j < things.Count; j++)
		{
			if (things[j] == null)
            {
                continue;
            }
			
			if (things[j].transform.childCount == 0)
            {
                continue;
            }
			
			YAxisSpinWithZWobble thing = things[j].GetComponentInChildren<YAxisSpinWithZWobble>();
			if (thing != null)
			{
				thing.spinSpeed = yRotation;
			}
		}
	}

	/// <summary>
	/// Spinners are reset, then set to the spawner's minimum spin speed when that is above zero.
	/// </summary>
	private void StopYRotation(List<GameObject> things)
	{
		for (int j=0; j < things.Count; j++)
		{
			if (things[j] != null)
			{
				if (things[j].transform.childCount == 0)
                {
	                continue;
                }
				
				YAxisSpinWithZWobble thing = things[j].GetComponentInChildren<YAxisSpinWithZWobble>();
				if (thing != null)
				{
					thing.Reset();
					if (SpawnGamePieces.Instance.minSpinSpeed > 0f)
					{
						thing.spinSpeed = SpawnGamePieces.Instance.minSpinSpeed;
					}
				}
			}
		}
	}

	/// <summary>
	/// Vector3 is a struct, so only the returned copy has z set to zero.
	/// </summary>
	private Vector3 AdjustPosition(Vector3 position)
	{
		position.z = 0f;
		return position;
    }
}
