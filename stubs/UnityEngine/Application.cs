// Stand-in for UnityEngine.Application, RuntimePlatform, PlayerPrefs, Screen, Time, Input, KeyCode, Debug, Resources and LayerMask.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android,
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		public static int loadedLevel = -1;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool runInBackground;
		// What the stand-in records: a quit request and the last address opened.
		public static bool quitRequested;
		public static string openedURL;

		public static void LoadLevel(string name)
		{
			EngineLoop.pendingLevel = name;
		}

		public static void Quit()
		{
			// Only records the request here; Unity's Quit closes the player.
			quitRequested = true;
		}

		public static void OpenURL(string url)
		{
			openedURL = url;
		}

		internal static void Reset()
		{
			loadedLevelName = "";
			loadedLevel = -1;
			quitRequested = false;
			openedURL = null;
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
		/// <summary>
		/// Does nothing here, since values live only in this process's memory; Unity's Save writes
		/// them to disk.
		/// </summary>
		public static void Save() { }
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
		public static float dpi = 240f;
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
		/// <summary>
		/// Equals deltaTime here, whereas Unity smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
	}

	public enum KeyCode
	{
		Escape,
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Resources
	{
		// The registered asset, else a text file under the output's Resources folder as a TextAsset, else null.
		public static Object Load(string path)
		{
			Object asset;
			if (EngineLoop.assets.TryGetValue(path, out asset)) return asset;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(folder)) return null;
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
			{
				TextAsset text = new TextAsset(File.ReadAllText(file));
				text.name = Path.GetFileName(path);
				return text;
			}
			return null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Popup" };

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(names, layerName);
		}
	}
}
