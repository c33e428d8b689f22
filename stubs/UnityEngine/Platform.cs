// Stand-in for the Unity engine: PlayerPrefs, Application, Resources and Debug of an Android device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21 }

	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
		static Dictionary<string, string> all {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) prefs[line.Substring(0, tab)] = Regex.Replace(line.Substring(tab + 1), @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value);
						}
				}
				return prefs;
			}
		}
		static string Get(string key) { string v; return all.TryGetValue(key, out v) ? v : null; }
		public static void SetInt(string key, int value) { all[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { all[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { all[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { int i; return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { float f; return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
		public static void Save() { File.WriteAllLines(file, all.Select(p => p.Key + "\t" + p.Value.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r"))); }
	}

	public static class Application {
		static string dataPath;
		/// <summary>
		/// Always reports Android, and isPlaying is always true, unlike Unity, which gives the
		/// platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground;
		public static string persistentDataPath {
			get {
				if (dataPath == null) {
					dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(dataPath)) dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".CandyBubbleDrop");
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}
		/// <summary>
		/// Only writes the URL to standard error; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.Error.WriteLine("openurl " + url); }
		/// <summary>
		/// Writes an empty file instead of the PNG of the screen that Unity saves.
		/// </summary>
		public static void CaptureScreenshot(string filename) {
			string path = Path.Combine(persistentDataPath, filename);
			File.WriteAllBytes(path, new byte[0]);
			Console.Error.WriteLine("screenshot " + path);
		}
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	public static class Resources {
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type) {
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			// Only text assets load here, read from a Resources folder beside the program. Any
			// other type gives null, unlike Unity, which loads every asset type.
			if (file == null || !type.IsAssignableFrom(typeof(TextAsset))) return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("exception: " + string.Join(" | ", exception.ToString().Split('\n').Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_")).Select(l => l.Trim()))); }
	}
}
