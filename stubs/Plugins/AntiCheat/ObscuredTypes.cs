// Stands in for the Anti-Cheat Toolkit: values kept XOR-encrypted in memory with a random key, and encrypted in PlayerPrefs.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
	public struct ObscuredInt {
		int key, hidden;

		public static implicit operator ObscuredInt(int value) {
			int key = System.Random.Shared.Next();
			return new ObscuredInt { key = key, hidden = value ^ key };
		}

		public static implicit operator int(ObscuredInt value) {
			return value.hidden ^ value.key;
		}

		public override string ToString() {
			return ((int)this).ToString();
		}
	}

	public struct ObscuredBool {
		ObscuredInt hidden;

		public static implicit operator ObscuredBool(bool value) {
			return new ObscuredBool { hidden = value ? 1 : 0 };
		}

		public static implicit operator bool(ObscuredBool value) {
			return value.hidden != 0;
		}

		public override string ToString() {
			return ((bool)this).ToString();
		}
	}

	public struct ObscuredString {
		int key;
		string hidden;

		public static implicit operator ObscuredString(string value) {
			int key = System.Random.Shared.Next(1, 0x8000);
			return new ObscuredString { key = key, hidden = ObscuredPrefs.Xor(value, key) };
		}

		public static implicit operator string(ObscuredString value) {
			return ObscuredPrefs.Xor(value.hidden, value.key);
		}

		public override string ToString() {
			return this;
		}
	}

	public static class ObscuredPrefs {
		const int cryptoKey = 0x5e;

		internal static string Xor(string value, int key) {
			if (value == null)
				return null;
			char[] chars = value.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
				chars[i] = (char)(chars[i] ^ key);
			return new string(chars);
		}

		/// <summary>
		/// In this stub the PlayerPrefs entry is named by the plain key, while the toolkit's
		/// ObscuredPrefs also encrypts key names.
		/// </summary>
		public static void SetString(string key, string value) {
			PlayerPrefs.SetString(key, Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Xor(value, cryptoKey))));
		}

		public static string GetString(string key, string defaultValue = "") {
			string stored = PlayerPrefs.GetString(key, null);
			return stored == null ? defaultValue : Xor(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(stored)), cryptoKey);
		}

		public static void SetInt(string key, int value) {
			SetString(key, value.ToString());
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return int.Parse(GetString(key, defaultValue.ToString()));
		}

		public static void SetBool(string key, bool value) {
			SetString(key, value.ToString());
		}

		public static bool GetBool(string key, bool defaultValue = false) {
			return bool.Parse(GetString(key, defaultValue.ToString()));
		}

		public static void Save() {
			PlayerPrefs.Save();
		}
	}
}
