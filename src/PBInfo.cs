/*
 * Gathers app-wide helpers on one scene object. Awake stores the instance that CallAfterDelay runs
 * its coroutines on. Initialize compares the saved app version with the current one to set the
 * first-run and new-version flags, then saves the current version. Update polls the screen size to
 * raise resize and orientation events, and shows the ForceAppReview alert when allowed. The static
 * rest splits and joins delimited text, reads and writes key-XORed line files, destroys objects
 * and insets a camera for a banner.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

public class PBInfo : MonoBehaviour {
	private const string kAppVersion = "PBAppVersion";
	private const string kPBID = "PBID";
	private const float bannerHeight = 50f;

	public static Action onOrientationChanged;
	public static Action onMainCameraResize;
	public static Action onResumeAfterPause;

	public static bool reviewAppOk;
	public static bool isNewVersion;
	public static string PreviousVersion;

	private static PBInfo instance;

	private int screenWidth;
	private int screenHeight;
	private bool landscaped;

	public static PBInfo Instance { get { return instance; } }

	public static bool isLandscaped { get { return Screen.width > Screen.height; } }

	/// <summary>
	/// True for near-square screens, where the long side is under 1.5 times the short side.
	/// 1024×768 (ratio 1.33) counts; 640×960 (exactly 1.5) does not.
	/// </summary>
	public static bool isiPad { get { return Mathf.Max(Screen.width, Screen.height) < 1.5f * Mathf.Min(Screen.width, Screen.height); } }

	public static string appInfoPath { get { return Application.persistentDataPath; } }

	public static Vector2 NGUIScreenSize {
		get {
			// Keeps the screen's aspect at the first UIRoot's active height, so height 960 on a
			// 640×960 screen gives 640×960. It needs at least one UIRoot.
			float height = UIRoot.list[0].activeHeight;
			return new Vector2(height * Screen.width / Screen.height, height);
		}
	}

	/// <summary>
	/// Created on first read as a 32-hex-digit GUID (format N, no dashes) and saved at once, so
	/// later reads return the same value until PlayerPrefs is cleared.
	/// </summary>
	public static string PBID {
		get {
			string id = PlayerPrefs.GetString(kPBID, string.Empty);
			if (id.Length == 0) {
				id = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(kPBID, id);
				PlayerPrefs.Save();
			}
			return id;
		}
	}

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Must run before anything reads firstRun, isNewVersion or PreviousVersion. It saves the
	/// current version immediately, so a second call in the same run reports neither a first run
	/// nor a new version.
	/// </summary>
	public void Initialize() {
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		landscaped = isLandscaped;
		PreviousVersion = PlayerPrefs.GetString(kAppVersion, string.Empty);
		GameGlobal.firstRun = PreviousVersion.Length == 0;
		// A first run never counts as a new version.
		isNewVersion = !GameGlobal.firstRun && PreviousVersion != PBProjectProperties.AppVersion;
		PlayerPrefs.SetString(kAppVersion, PBProjectProperties.AppVersion);
		PlayerPrefs.Save();
	}

	void Update() {
		// Orientation is rechecked only when the size changes, and the resize event always fires
		// before the orientation event.
		if (Screen.width != screenWidth || Screen.height != screenHeight) {
			screenWidth = Screen.width;
			screenHeight = Screen.height;
			if (onMainCameraResize != null) onMainCameraResize();
			if (landscaped != isLandscaped) {
				landscaped = isLandscaped;
				if (onOrientationChanged != null) onOrientationChanged();
			}
		}
		// ForceAppReview is cleared before the alert is shown, so each request shows it once, and
		// only while no other alert is on screen.
		if (reviewAppOk && GameGlobal.ForceAppReview && !AlertBoxDialog.AlertOnScreen) {
			GameGlobal.ForceAppReview = false;
			AlertBoxDialog.ShowAlertBox(PBConstants.reviewTitle, PBConstants.reviewCaption, PBConstants.reviewLater, PBConstants.reviewNow, reviewAnswered);
		}
	}

	void OnApplicationPause(bool paused) {
		if (!paused && onResumeAfterPause != null) onResumeAfterPause();
	}

	void reviewAnswered(int result) {
		// Only a result of 1 opens the store page; any other answer does nothing.
		if (result == 1) Application.OpenURL(PBProjectProperties.AppURL);
	}

	public static void EnableRotationOnTablets(bool enable) {
		Screen.orientation = enable && isiPad ? ScreenOrientation.AutoRotation : ScreenOrientation.Portrait;
	}

	/// <summary>
	/// Needs Awake to have run. The coroutine lives on the stored instance, so it is lost if that
	/// object is deactivated or destroyed.
	/// </summary>
	public static void CallAfterDelay(float delay, Action action) {
		instance.StartCoroutine(callAfterDelay(delay, action));
	}

	static IEnumerator callAfterDelay(float delay, Action action) {
		yield return new WaitForSeconds(delay);
		action();
	}

	public static void LogEvent(string name) {
		Debug.Log("Event: " + name);
	}

	public static void LogEvent(string name, string detail) {
		Debug.Log("Event: " + name + " (" + detail + ")");
	}

	public static T[] ArrayFromString<T>(string text, char sep) {
		// The length is the field count, so "1,,3" read as int gives 1, 0, 3: empty fields take
		// the default.
		return ArrayFromString<T>(text, sep, text.Split(sep).Length, default(T));
	}

	public static T[] ArrayFromString<T>(string text, char sep, int length, T fill) {
		string[] parts = text.Split(sep);
		T[] result = new T[length];
		for (int i = 0; i < length; i++) {
			// Fields beyond the text or left empty take fill, so "4,5" with length 3 and fill -1
			// gives 4, 5, -1. Convert.ChangeType throws on text that does not parse as T.
			result[i] = i < parts.Length && parts[i].Length > 0 ? (T)Convert.ChangeType(parts[i], typeof(T)) : fill;
		}
		return result;
	}

	public static string StringFromArray<T>(T[] array, char sep) {
		return string.Join(sep, array);
	}

	public static string StringFromArray<T>(T[] array, char sep, T skip) {
		int count = array.Length;
		while (count > 0 && EqualityComparer<T>.Default.Equals(array[count - 1], skip)) count--;
		return string.Join(sep, array.Take(count));
	}

	/// <summary>
	/// A quote toggles a mode in which separators count as text, and the quote characters
	/// themselves are dropped. So a,"b,c",d gives a, b,c and d, and empty text gives one empty
	/// field.
	/// </summary>
	public static string[] splitQuotedString(string text, char sep) {
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		foreach (char c in text) {
			if (c == '"') {
				quoted = !quoted;
			} else if (c == sep && !quoted) {
				fields.Add(field.ToString());
				field.Length = 0;
			} else {
				field.Append(c);
			}
		}
		fields.Add(field.ToString());
		return fields.ToArray();
	}

	public static void DestroyAllChildren(Transform parent) {
		foreach (Transform child in parent) {
			// Destroy is deferred to the end of the frame, so the children stay in the hierarchy
			// while this loop walks them.
			Destroy(child.gameObject);
		}
	}

	public static void DestroyObjectsWithTag(string tag) {
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag)) {
			Destroy(go);
		}
	}

	/// <summary>
	/// Returns null when the file is missing. The same XOR pass both encodes and decodes, so lines
	/// written by WriteAllLines with the same key read back split on newlines.
	/// </summary>
	public static string[] ReadAllLines(string path, byte[] key) {
		if (!File.Exists(path)) return null;
		return Encoding.UTF8.GetString(crypt(File.ReadAllBytes(path), key)).Split('\n');
	}

	public static void WriteAllLines(string path, string[] lines, byte[] key) {
		File.WriteAllBytes(path, crypt(Encoding.UTF8.GetBytes(string.Join("\n", lines)), key));
	}

	/// <summary>
	/// XORs the given array in place with the key repeating: with a 3-byte key, byte i uses key
	/// byte i mod 3. The same array is returned.
	/// </summary>
	static byte[] crypt(byte[] data, byte[] key) {
		for (int i = 0; i < data.Length; i++) {
			data[i] ^= key[i % key.Length];
		}
		return data;
	}

	public static bool ConvertStringToLong(string text, out long value) {
		return long.TryParse(text, out value);
	}

	public static void ShareScreenShot(string imagePath, string text, string subject, bool forceFacebook = false) {
		// Only logs the request; the image path is left out of the message when it is null.
		Debug.Log("Share" + (forceFacebook ? " on Facebook: " : ": ") + subject + " | " + text + (imagePath != null ? " | " + imagePath : string.Empty));
	}

	public static float ClampOffset(float offset) {
		// Keeps the fractional part in [0,1). Because Floor rounds toward negative infinity, 2.25
		// gives 0.25 and -0.25 gives 0.75.
		return offset - Mathf.Floor(offset);
	}

	public static void adjustCameraForAdSpace(Camera camera, bool adjust, int layer) {
		// Cameras on the given layer are left alone.
		if (camera.gameObject.layer == layer) return;
		Rect rect = camera.rect;
		// Moves the viewport bottom up by the 50-pixel banner as a fraction of screen height
		// (50/960 ≈ 0.052 at 960 pixels) and shrinks the height to match, or restores the full
		// height when adjust is false. x and width are kept.
		rect.y = adjust ? bannerHeight / Screen.height : 0f;
		rect.height = 1f - rect.y;
		camera.rect = rect;
	}
}
