// Stand-in for the engine's services: Time (the stand-in clock), Application, Screen, Input (state
// the host sets), Debug (the console) and PlayerPrefs (kept in a file in persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; set; } = 1f / 60f;
		public static int frameCount { get; internal set; }
	}

	public static class Application
	{
		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-player-data");
		public static string streamingAssetsPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-player-data", "StreamingAssets");
		public static string bundleIdentifier { get; set; } = "com.example.fanchoreo";
		public static string version { get; set; } = "1.0";
		public static int targetFrameRate { get; set; }

		public static void OpenURL(string url)
		{
			Player.OpenedUrls.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit()
		{
			Player.QuitRequested = true;
		}

		/// <summary>Writes a blank PNG of the screen's size; a relative path is under persistentDataPath.</summary>
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	/// <summary>Keys and touches are state the host sets; a key press lasts one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static int keysFrame = -1;

		public static readonly List<Touch> Touches = new List<Touch>();

		internal static void Clear()
		{
			keysDown.Clear();
			Touches.Clear();
		}

		/// <summary>Host side: presses a key for the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keysFrame = Time.frameCount + 1;
			keysDown.Add(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysFrame == Time.frameCount && keysDown.Contains(key);
		}

		public static int touchCount
		{
			get { return Touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return Touches[index];
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	/// <summary>Kept in a JSON file in persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		internal static void Load()
		{
			values = File.Exists(FilePath)
				? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
				: new Dictionary<string, object>();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out object value) ? Convert.ToInt32(value) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
		}
	}
}
