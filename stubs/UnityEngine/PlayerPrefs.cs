// Stand-in for UnityEngine.PlayerPrefs (Unity is not on this machine): an int / float / string store kept in the
// file PlayerPrefs.txt under Host.PersistentDataPath, read at first use, written by Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Keeps all three kinds of value in one dictionary that Values fills from the file on first
	/// access; Forget drops it so the next access rereads the file, and each key holds one value of
	/// one type.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static string FilePath { get { return Path.Combine(Host.PersistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Forget() { s_values = null; }

		// Each line: type letter, key and value, tab separated, escaped.
		static Dictionary<string, object> Values
		{
			get {
				if (s_values != null) {
					return s_values;
				}
				s_values = new Dictionary<string, object>();
				if (File.Exists(FilePath)) {
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8)) {
						string[] parts = line.Split('\t');
						if (parts.Length != 3) {
							continue;
						}
						string key = Uri.UnescapeDataString(parts[1]), text = Uri.UnescapeDataString(parts[2]);
						if (parts[0] == "i") {
							s_values[key] = int.Parse(text, CultureInfo.InvariantCulture);
						} else if (parts[0] == "f") {
							s_values[key] = float.Parse(text, CultureInfo.InvariantCulture);
						} else {
							s_values[key] = text;
						}
					}
				}
				return s_values;
			}
		}

		/// <summary>
		/// Unity also writes prefs to disk when the application quits; in this stub only Save
		/// writes them.
		/// </summary>
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values) {
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string text = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(text)).Append('\n');
			}
			Directory.CreateDirectory(Host.PersistentDataPath);
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
	}
}
