// The scenes that the start builds, as the Unity player would load them: Splash with the services
// that later scenes reach through their singletons, the main menu, and the tutorial prefab.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class StartScenes
{
	public static void RegisterPrefabs()
	{
		Player.Prefab("Tutorial/Tutorial Manager", BuildTutorialManager);
	}

	public static GameObject Child(GameObject parent, string name, params Type[] components)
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

	public static void BuildSplash()
	{
		new GameObject("Splash", typeof(Splash));
		BuildServices();
	}

	/// <summary>The services of the Splash scene, which later scenes reach through their singletons.</summary>
	public static void BuildServices()
	{
		new GameObject("GoogleAnalytics", typeof(GoogleAnalyticsV4));
		GameObject audio = new GameObject("AudioManager");
		audio.AddComponent<AudioManager>().buttonTapClip = Resources.Load<AudioClip>("Audio/Button Tap");
		audio.AddComponent<AudioSource>();
		audio.AddComponent<AudioSource>();
		new GameObject("UpdateChecker", typeof(UpdateChecker));
		new GameObject("GameSparksManager", typeof(GameSparksManager));
		new GameObject("UnityAdsInitializer", typeof(UnityAdsInitializer));
	}

	/// <summary>The main menu scene: MainMenu with its fields, and the "Canvas" with the "Stadium Button".</summary>
	public static MainMenu BuildMainMenu()
	{
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
		Child(canvas, "Stadium Button", typeof(RectTransform), typeof(Image), typeof(Button));
		GameObject volume = Child(canvas, "Volume Button", typeof(RectTransform), typeof(Image), typeof(Button));
		volume.GetComponent<Image>().sprite = Resources.Load<Sprite>("Main Menu/Volume On");
		GameObject ratePopUp = Child(canvas, "Rate PopUp", typeof(RectTransform));
		ratePopUp.SetActive(false);
		MainMenu mainMenu = new GameObject("Main Menu").AddComponent<MainMenu>();
		mainMenu.volumeButtonImage = volume.GetComponent<Image>();
		mainMenu.volumeOffSprite = Resources.Load<Sprite>("Main Menu/Volume Off");
		mainMenu.ratePopUp = ratePopUp;
		return mainMenu;
	}
}
