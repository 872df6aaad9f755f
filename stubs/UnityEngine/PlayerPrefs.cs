// Stand-in for Unity's PlayerPrefs (UnityEngine): kept in a JSON file named by the setting "PlayerPrefsPath", written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> prefs;
		static string loadedFrom;

		static Dictionary<string, string[]> Prefs
		{
			get
			{
				var path = Engine.Setting("PlayerPrefsPath", Path.Combine(Path.GetTempPath(), "goh-playerprefs.json"));
				if (prefs == null || path != loadedFrom)
				{
					loadedFrom = path;
					prefs = File.Exists(path) && new FileInfo(path).Length > 0 ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) : new Dictionary<string, string[]>();
				}
				return prefs;
			}
		}
		/// <summary>
		/// Every set rewrites the whole JSON file right away, whereas Unity keeps changes in memory
		/// and writes them only on Save or when the application quits.
		/// </summary>
		static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; Save(); }
		static string Get(string key, string type) => Prefs.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;

		public static void SetInt(string key, int value) => Set(key, "int", value.ToString());
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Get(key, "int") is string s ? int.Parse(s) : defaultValue;
		public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Get(key, "float") is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
		public static void SetString(string key, string value) => Set(key, "string", value ?? "");
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		public static void Save() { var p = Prefs; File.WriteAllText(loadedFrom, JsonSerializer.Serialize(p)); }
	}
}
