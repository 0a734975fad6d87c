// Stand-in for the Unity engine: PlayerPrefs, kept in memory and written by Save to a file in
// persistentDataPath, where the next start reads them back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, object> Prefs {
			get {
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath)) {
						string[] cols = line.Split('\t');
						string key = Uri.UnescapeDataString(cols[1]), value = Uri.UnescapeDataString(cols[2]);
						if (cols[0] == "i") prefs[key] = int.Parse(value, CultureInfo.InvariantCulture);
						else if (cols[0] == "f") prefs[key] = float.Parse(value, CultureInfo.InvariantCulture);
						else prefs[key] = value;
					}
				return prefs;
			}
		}

		internal static void Reload() { prefs = null; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Prefs.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Prefs.TryGetValue(key, out v) && v is string s ? s : defaultValue; }

		/// <summary>
		/// In this stub only Save writes the file, whereas Unity also writes preferences to disk
		/// when the application quits.
		/// </summary>
		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> p in Prefs) {
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string value = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				lines.Add(type + "\t" + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(value));
			}
			File.WriteAllLines(FilePath, lines);
		}
	}
}
