// Stand-in for the Unity engine: PlayerPrefs kept in a file under EngineHost.DataPath, and Application.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string loadedFrom;
		static string File { get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null || loadedFrom != File)
				{
					loadedFrom = File;
					prefs = System.IO.File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(loadedFrom)) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}
		static void Save()
		{
			Directory.CreateDirectory(EngineHost.DataPath);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
		}
		/// <summary>
		/// Writes the file on every change, where Unity keeps changes in memory until
		/// PlayerPrefs.Save or a normal quit.
		/// </summary>
		static void Set(string key, string value) { Prefs[key] = value; Save(); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static int GetInt(string key) { return Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0; }
		public static string GetString(string key) { return Prefs.TryGetValue(key, out string v) ? v : ""; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
	}
	public enum RuntimePlatform { IPhonePlayer, Android }
	public static class Application
	{
		public static readonly List<string> OpenedURLs = new List<string>(), LoadedLevels = new List<string>();
		public static string persistentDataPath { get { return EngineHost.DataPath; } }
		/// <summary>
		/// Always Android here, whatever the machine running it.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate = -1;
		public static void Quit() { EngineHost.Quit(); }
		/// <summary>
		/// Records the address without opening it, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { OpenedURLs.Add(url); }
		public static void LoadLevel(int index) { LoadedLevels.Add(index.ToString()); }
		// a scene's root objects: the view Scene/NAME, when there is one
		public static void LoadLevelAdditive(string name)
		{
			LoadedLevels.Add(name);
			if (File.Exists(Path.Combine(EngineHost.ResourcesRoot ?? ".", "Scene", name + ".prefab"))) Object.Instantiate(Resources.Load("Scene/" + name, typeof(GameObject))).name = name;
		}
	}
}
