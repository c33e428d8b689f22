/*
 * Shows the shared user name in its child label every frame once it is set.
 */
using UnityEngine;

public class GameCenterButton : MonoBehaviour {
	public static string userName;

	private UILabel label;

	void Awake() {
		label = GetComponentInChildren<UILabel>();
	}

	void Update() {
		if (userName != null) label.text = userName;
	}
}
