// The start: does the Unity player's part. It builds the first scene (Splash and the services
// that later scenes reach through their singletons), runs frames, builds the main menu when it
// loads, and prints what happened. The data folder stays between runs, so a second run is a later
// launch.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static readonly List<int> scenesLoaded = new List<int>();
	static MainMenu mainMenu;

	static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		scenesLoaded.Add(scene.buildIndex);
		if (scene.buildIndex == Scenes.MainMenu)
		{
			mainMenu = StartScenes.BuildMainMenu();
		}
	}

	static void Main()
	{
		string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TifosPlayer");
		Player.SetDataFolders(dataPath, Path.Combine(dataPath, "StreamingAssets"));
		StartScenes.RegisterPrefabs();
		SceneManager.sceneLoaded += OnSceneLoaded;
		Player.Build(StartScenes.BuildSplash);

		bool started = Player.RunUntil(() => mainMenu != null, 600);
		Player.RunFor(1f);

		Console.WriteLine();
		Console.WriteLine("Data folder: " + dataPath);
		Console.WriteLine("Scenes loaded: " + string.Join(", ", scenesLoaded));
		Console.WriteLine("Analytics hits: " + string.Join("; ", GoogleAnalyticsV4.Hits));
		Console.WriteLine("Main menu started: " + started);
		TutorialManager tutorial = TutorialManager.Instance();
		Console.WriteLine(tutorial != null
			? "Tutorial: step " + tutorial.GetTutorialStep() + ", \"" + tutorial.text.text.Replace("\n", " ") + "\""
			: "Tutorial: not running (a later launch)");
		Console.WriteLine("Rate pop-up shown: " + (mainMenu != null && mainMenu.ratePopUp.activeSelf));
		Console.WriteLine("Mute: " + AudioManager.Instance().IsMute());
		Console.WriteLine("Errors: " + Player.Errors.Count);
	}
}
