// Stand-in only: the host's part of the Unity player. It runs frames, points the data folders,
// registers what a Resources folder or an asset bundle would hold, and resets the world between
// runs. Nothing in the game's code calls it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		static readonly Dictionary<FieldInfo, object> initialStatics = new Dictionary<FieldInfo, object>();

		/// <summary>Errors thrown by the game's messages and coroutines; the player logs them and goes on.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>URLs that Application.OpenURL was asked to open.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		public static bool QuitRequested { get; internal set; }

		/// <summary>The folder that stands in for web servers: an http(s) URL is read from its host/path file.</summary>
		public static string WebFolder { get; set; }

		internal static void ReportError(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e);
		}

		/// <summary>Runs frames, each advancing Time.time by Time.deltaTime.</summary>
		public static void Frame(int count = 1)
		{
			for (int i = 0; i < count; i++)
			{
				World.Frame();
			}
		}

		/// <summary>Runs frames until the stand-in clock has moved on by at least seconds.</summary>
		public static void RunFor(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end)
			{
				World.Frame();
			}
		}

		/// <summary>Runs frames until done holds, at most maxFrames; returns whether it held.</summary>
		public static bool RunUntil(Func<bool> done, int maxFrames = 2000)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
			{
				World.Frame();
			}
			return done();
		}

		/// <summary>Builds scene objects: Awake and OnEnable run once build has set them all up.</summary>
		public static void Build(Action build)
		{
			World.Deferred(build);
		}

		/// <summary>Registers a prefab built outside the world under a Resources path.</summary>
		public static GameObject Prefab(string path, Func<GameObject> build)
		{
			bool was = World.BuildingAssets;
			World.BuildingAssets = true;
			try
			{
				GameObject prefab = build();
				Resources.Register(path, prefab);
				return prefab;
			}
			finally
			{
				World.BuildingAssets = was;
			}
		}

		/// <summary>Registers an asset (a prefab, sprite, clip...) under a Resources path.</summary>
		public static void Register(string path, Object asset)
		{
			Resources.Register(path, asset);
		}

		public static void SetDataFolders(string persistentDataPath, string streamingAssetsPath)
		{
			Application.persistentDataPath = persistentDataPath;
			Application.streamingAssetsPath = streamingAssetsPath;
			System.IO.Directory.CreateDirectory(persistentDataPath);
			PlayerPrefs.Load();
		}

		/// <summary>
		/// A fresh world: no objects, scene 0, the clock at zero, nothing registered, and the given
		/// assemblies' static fields back to what they held before the first run.
		/// </summary>
		public static void Reset(params Assembly[] assemblies)
		{
			World.Clear();
			SceneManagement.SceneManager.ClearListeners();
			Resources.Clear();
			Time.time = 0f;
			Time.frameCount = 0;
			Time.deltaTime = 1f / 60f;
			Screen.width = 1920;
			Screen.height = 1080;
			Input.Clear();
			Errors.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
			WebFolder = null;
			Advertisements.Advertisement.Reset();
			Purchasing.UnityPurchasing.ResetState();
			GameSparks.Server.ResetState();
			OneSignal.ResetState();
			GoogleAnalyticsV4.Hits.Clear();
			foreach (Assembly assembly in assemblies)
			{
				ResetStatics(assembly);
			}
		}

		static void ResetStatics(Assembly assembly)
		{
			IEnumerable<FieldInfo> fields = assembly.GetTypes()
				.Where(t => !t.IsGenericTypeDefinition)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsInitOnly && !f.IsLiteral);
			foreach (FieldInfo field in fields)
			{
				if (!initialStatics.ContainsKey(field))
				{
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(field.DeclaringType.TypeHandle);
					initialStatics[field] = field.GetValue(null);
				}
				field.SetValue(null, initialStatics[field]);
			}
		}
	}
}
