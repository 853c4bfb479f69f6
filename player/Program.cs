// The start: does the Unity player's part. It builds the first scene (Splash and the services
// that later scenes reach through their singletons), runs frames, builds the main menu when it
// loads, and prints what happened. The data folder stays between runs, so a second run is a later
// launch.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
	static readonly List<int> scenesLoaded = new List<int>();
	static MainMenu mainMenu;

	static void Main()
	{
		string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TifosPlayer");
		Player.SetDataFolders(dataPath, Path.Combine(dataPath, "StreamingAssets"));
		Player.Prefab("Tutorial/Tutorial Manager", BuildTutorialManager);
		SceneManager.sceneLoaded += OnSceneLoaded;
		Player.Build(BuildSplash);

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

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject child = new GameObject(name, components);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	static GameObject BuildTutorialManager()
	{
		GameObject root = new GameObject("Tutorial Manager", typeof(RectTransform));
		TutorialManager manager = root.AddComponent<TutorialManager>();
		manager.text = Child(root, "Text", typeof(Text)).GetComponent<Text>();
		manager.tutorialArrow = Child(root, "Arrow", typeof(TutorialArrow)).GetComponent<TutorialArrow>();
		manager.closeButton = Child(root, "Close Button", typeof(Button));
		return root;
	}

	static void BuildSplash()
	{
		new GameObject("Splash", typeof(Splash));
		new GameObject("GoogleAnalytics", typeof(GoogleAnalyticsV4));
		GameObject audio = new GameObject("AudioManager");
		audio.AddComponent<AudioManager>().buttonTapClip = Resources.Load<AudioClip>("Audio/Button Tap");
		audio.AddComponent<AudioSource>();
		audio.AddComponent<AudioSource>();
		new GameObject("UpdateChecker", typeof(UpdateChecker));
		new GameObject("GameSparksManager", typeof(GameSparksManager));
		new GameObject("UnityAdsInitializer", typeof(UnityAdsInitializer));
	}

	static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		scenesLoaded.Add(scene.buildIndex);
		if (scene.buildIndex != Scenes.MainMenu)
		{
			return;
		}
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
		Child(canvas, "Stadium Button", typeof(RectTransform), typeof(Image), typeof(Button));
		GameObject volume = Child(canvas, "Volume Button", typeof(RectTransform), typeof(Image), typeof(Button));
		volume.GetComponent<Image>().sprite = Resources.Load<Sprite>("Main Menu/Volume On");
		GameObject ratePopUp = Child(canvas, "Rate PopUp", typeof(RectTransform));
		ratePopUp.SetActive(false);
		mainMenu = new GameObject("Main Menu").AddComponent<MainMenu>();
		mainMenu.volumeButtonImage = volume.GetComponent<Image>();
		mainMenu.volumeOffSprite = Resources.Load<Sprite>("Main Menu/Volume Off");
		mainMenu.ratePopUp = ratePopUp;
	}
}
