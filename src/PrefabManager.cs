/*
 * Exposes the prefab arrays and per-zone background colours of the instance set in Awake. Every
 * static accessor throws until that object has woken. Zone colours are indexed directly by zone
 * number.
 */
using UnityEngine;

public class PrefabManager : MonoBehaviour {
	private static PrefabManager instance;

	public GameObject[] gamePieces;
	public GameObject[] levelPieces;
	public GameObject[] rootPieces;
	public Color[] zoneColors;

	public static GameObject[] PrefabGamePieces { get { return instance.gamePieces; } }
	public static GameObject[] PrefabLevelPieces { get { return instance.levelPieces; } }
	public static GameObject[] PrefabRootPieces { get { return instance.rootPieces; } }
	public static Color BackgroundColorForCurrentZone { get { return BackgroundColorForZone(CBDManager.CurrentZone); } }

	public static Color BackgroundColorForZone(int zone) {
		return instance.zoneColors[zone];
	}

	void Awake() {
		instance = this;
	}
}
