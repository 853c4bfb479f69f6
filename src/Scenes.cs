/*
 * Names the app's scenes by build index and loads them. Each normal load is logged to Google
 * Analytics under a readable screen name, while additive loads and unloads skip the logging.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scenes
{
	/// <summary>
	/// These numbers are build indices, so they must match the scene order in the build settings.
	/// </summary>
	public static readonly int Splash = 0;
	public static readonly int MainMenu = 1;
	public static readonly int StandEditor = 2;
	public static readonly int FanEditor = 3;
	public static readonly int LoadingScreen = 4;
	public static readonly int MyTifos = 5;
	public static readonly int BannerEditor = 6;
	public static readonly int Store = 7;
	public static readonly int TifoViewX90 = 8;
	public static readonly int TifoViewX162 = 9;
	public static readonly int TifoSearch = 10;
	public static readonly int TifoDownload = 11;

	public static void LoadScene(int sceneIndex)
	{
		// When no analytics instance exists the logging is skipped, but the scene still loads.
		if (GoogleAnalyticsV4.instance)
		{
			GoogleAnalyticsV4.instance.LogScreen(GetSceneName(sceneIndex));
		}
		SceneManager.LoadScene(sceneIndex);
	}

	private static string GetSceneName(int sceneIndex)
	{
		if (sceneIndex == Splash)
		{
			return "Splash Screen";
		}
		else if (sceneIndex == MainMenu)
		{
			return "Main Menu";
		}
		else if (sceneIndex == StandEditor)
		{
			return "Crowd Editor";
		}
		else if (sceneIndex == FanEditor)
		{
			return "Fan Editor";
		}
		else if (sceneIndex == LoadingScreen)
		{
			return "Loading Screen";
		}
		else if (sceneIndex == MyTifos)
		{
			return "My Tifos";
		}
		else if (sceneIndex == BannerEditor)
		{
			return "Banner Editor";
		}
		else if (sceneIndex == Store)
		{
			return "Store";
		}
		else if (sceneIndex == TifoViewX90)
		{
			return "Tifo x90";
		}
		else if (sceneIndex == TifoViewX162)
		{
			return "Tifo x162";
		}
		else if (sceneIndex == TifoSearch)
		{
			return "Tifos TV";
		}
		else if (sceneIndex == TifoDownload)
		{
			return "Tifo Download";
		}
		else
		{
			// Any unknown index is logged as the main menu. The recursion stops after one call,
			// because MainMenu matches an earlier check.
			return GetSceneName(MainMenu);
		}
	}

	public static void LoadSceneAdditive(int sceneIndex)
	{
		// Keeps the scenes already loaded and adds this one alongside them.
		SceneManager.LoadScene(sceneIndex, LoadSceneMode.Additive);
	}

	public static void UnloadScene(int sceneIndex)
	{
		SceneManager.UnloadScene(sceneIndex);
	}
}
