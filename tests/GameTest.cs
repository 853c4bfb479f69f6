using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts from a fresh world, fresh game statics and an empty data folder. Scenes are
/// built by the builders registered for their index, as the host does when a scene loads.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "tifo-tests", Guid.NewGuid().ToString("N"));
	protected readonly Dictionary<int, Action> SceneBuilders = new Dictionary<int, Action>();
	protected MainMenu Menu;
	protected StandEditor Editor;
	protected TifoView View;
	protected MyTifos MyTifos;
	protected TifoSearch Search;
	protected FanEditor FanEditor;
	protected BannerEditor BannerEditor;
	protected TifoDownload Download;
	protected Text LoadingText;
	protected readonly List<string> SceneLoads = new List<string>();

	protected GameTest()
	{
		SceneBuilders[Scenes.MainMenu] = () => Menu = StartScenes.BuildMainMenu();
		SceneBuilders[Scenes.LoadingScreen] = BuildLoadingScreen;
		SceneBuilders[Scenes.StandEditor] = () => Editor = EditorScenes.BuildStandEditor();
		SceneBuilders[Scenes.TifoViewX90] = () => View = ViewScenes.BuildView(StandSize.X90);
		SceneBuilders[Scenes.TifoViewX162] = () => View = ViewScenes.BuildView(StandSize.X162);
		SceneBuilders[Scenes.MyTifos] = () => MyTifos = ViewScenes.BuildMyTifos();
		SceneBuilders[Scenes.FanEditor] = () => FanEditor = EditorScenes.BuildFanEditor();
		SceneBuilders[Scenes.BannerEditor] = () => BannerEditor = EditorScenes.BuildBannerEditor();
		SceneBuilders[Scenes.TifoSearch] = () => Search = ViewScenes.BuildSearch();
		SceneBuilders[Scenes.TifoDownload] = () => Download = ViewScenes.BuildDownload();
		NewRun();
	}

	/// <summary>A new run of the game on the same data folder, as a later launch would be.</summary>
	protected void NewRun()
	{
		Player.Reset(typeof(MainMenu).Assembly);
		Player.SetDataFolders(DataPath, Path.Combine(DataPath, "StreamingAssets"));
		StartScenes.RegisterPrefabs();
		EditorScenes.RegisterStandEditorPrefabs();
		ViewScenes.RegisterViewPrefabs();
		ViewScenes.RegisterSearchPrefabs();
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			SceneLoads.Add(scene.buildIndex + " " + mode);
			if (SceneBuilders.TryGetValue(scene.buildIndex, out Action build))
			{
				build();
			}
		};
	}

	/// <summary>Starts the game from Splash and runs until the main menu has started.</summary>
	protected MainMenu Launch(Action beforeStart = null)
	{
		NewRun();
		beforeStart?.Invoke();
		Menu = null;
		Player.Build(StartScenes.BuildSplash);
		Assert.True(Player.RunUntil(() => Menu != null));
		Player.Frame();
		return Menu;
	}

	/// <summary>Marks the game as opened before, so the main menu starts no tutorial.</summary>
	protected static void LaterLaunch()
	{
		PlayerPrefs.SetInt("First Open", 1);
		PlayerPrefs.SetInt("CreatedStagedTifosList", 1);
	}

	/// <summary>Only for a test: a new run whose stand-in store sells, where the player buys the pack.</summary>
	protected void BuyPack()
	{
		NewRun();
		UnityEngine.Purchasing.UnityPurchasing.TestStoreSells("$1.99");
		StartServices();
		IAPManager.Instance();
		Player.Frame();
		IAPManager.Instance().BeginPurchase(IAPManager.PackId);
	}

	/// <summary>Starts the services that the Splash scene holds, without leaving the current scene.</summary>
	protected static void StartServices()
	{
		Player.Build(StartScenes.BuildServices);
		Player.Frame();
	}

	/// <summary>Opens the stand editor on a stand, coming from the main menu, and runs its Start.</summary>
	protected StandEditor OpenStandEditor(StandSize size)
	{
		StandEditor.SetStandSize(size);
		StandEditor.SetPreviousScreen(Scenes.MainMenu);
		Scenes.LoadScene(Scenes.StandEditor);
		Player.Frame(2);
		return Editor;
	}

	/// <summary>Loads a scene through the loading screen, as the game does, and runs frames.</summary>
	protected static void LoadThroughLoadingScreen(int scene, int frames = 2)
	{
		LoadingScreen.SetSceneToLoad(scene);
		Scenes.LoadScene(Scenes.LoadingScreen);
		Player.Frame(frames);
	}

	/// <summary>Opens the tifo view for a stand through the loading screen and runs until the crowd is ready.</summary>
	protected TifoView OpenView(StandSize size)
	{
		View = null;
		LoadThroughLoadingScreen(size == StandSize.X90 ? Scenes.TifoViewX90 : Scenes.TifoViewX162, 0);
		Assert.True(Player.RunUntil(() => View != null && View.canvas.activeSelf, 100));
		return View;
	}

	/// <summary>The item at an index of a menu column, as StandEditor counts them.</summary>
	protected static T Item<T>(GameObject column, int index)
	{
		return StandEditor.GetColumnChild(column, index).GetComponent<T>();
	}

	/// <summary>The colour button of that colour in a colour column.</summary>
	protected static ColorButton ColorIn(ColorColumns columns, int column, Color color)
	{
		return Array.Find(columns.transform.GetChild(column).GetComponentsInChildren<ColorButton>(), b => b.GetColor() == color);
	}

	/// <summary>A component on an inactive object, for calling a handler outside its scene.</summary>
	protected static T Inactive<T>() where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	protected static int ActiveScene
	{
		get { return SceneManager.GetActiveScene().buildIndex; }
	}

	void BuildLoadingScreen()
	{
		LoadingScreen loadingScreen = new GameObject("Loading Screen").AddComponent<LoadingScreen>();
		LoadingText = StartScenes.Child(loadingScreen.gameObject, "Progress", typeof(Text)).GetComponent<Text>();
		loadingScreen.loadingProgressText = LoadingText;
	}

	public void Dispose()
	{
		List<Exception> errors = new List<Exception>(Player.Errors);
		Player.Reset();
		Directory.Delete(DataPath, true);
		Assert.Empty(errors);
	}
}
