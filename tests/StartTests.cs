/*
 * Follows the game from the splash to the main menu across repeated launches on one data folder.
 * It covers service start-up, the first-launch tutorial, moving an older install's saved tifo, the
 * rate pop-up and the menu buttons. Each Launch starts a fresh run, and the open counts kept in
 * PlayerPrefs carry from one launch to the next.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
	static object Static<T>(string name)
	{
		// Reads a private static field by reflection, here the stand size set on StandEditor.
		return typeof(T).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	[Fact]
	public void SplashStartsTheServicesThenTheMenu()
	{
		// The first frame starts the push service and sends a session hit. The menu loads after
		// about half a second: still on the splash at 0.45 s and on the menu by 0.55 s.
		Player.Build(StartScenes.BuildSplash);
		Player.Frame();
		Assert.True(OneSignal.Started);
		Assert.Equal(new[] { "session: start" }, GoogleAnalyticsV4.Hits);
		Player.RunFor(0.45f);
		Assert.Equal(Scenes.Splash, ActiveScene);
		Player.RunFor(0.1f);
		Assert.Equal(Scenes.MainMenu, ActiveScene);
		Assert.Contains("screen: Main Menu", GoogleAnalyticsV4.Hits);
	}

	[Fact]
	public void TheFirstLaunchStartsTheTutorial()
	{
		// On a first launch the tutorial sits under Canvas at step 1 with no close button, and the
		// staged list flag is already set. The stadium button moves it to step 2 and leaves
		// through the loading screen.
		Launch();
		TutorialManager tutorial = TutorialManager.Instance();
		Assert.Equal("Canvas", tutorial.transform.parent.name);
		Assert.Equal(1, tutorial.GetTutorialStep());
		Assert.StartsWith("Welcome to\n", tutorial.text.text);
		Assert.False(tutorial.closeButton.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("CreatedStagedTifosList", -1));

		GameObject.Find("Stadium Button").GetComponent<Button>().Click();
		Assert.Equal(2, tutorial.GetTutorialStep());
		Player.Frame();
		Assert.Equal(Scenes.LoadingScreen, ActiveScene);
	}

	[Fact]
	public void AnOlderInstallMovesItsFirstSavedTifoToTheStagedListOnce()
	{
		// An install opened before, without the staged list, moves its first saved tifo into the
		// X90 stage and drops first.png from the image names. A second launch moves nothing more.
		PlayerPrefs.SetInt("First Open", 1);
		TifoDataManager old = new TifoDataManager(false);
		TifoData first = new TifoData(StandSize.X90);
		first.GetSeatData()[2, 3].SetCharacter(new CharacterData(3));
		old.SaveEditingTifo(first);
		old.SaveNewTifo("first.png", StandSize.X90);
		old.SaveNewTifo("second.png", StandSize.X162);

		Launch();
		TifoDataManager moved = new TifoDataManager(false);
		Assert.Equal(new[] { "second.png" }, moved.GetImageNames());
		Assert.Equal(3, moved.GetStagedTifo(StandSize.X90).GetSeatData()[2, 3].GetCharacter().GetCharacterNumber());
		Launch();
		Assert.Single(new TifoDataManager(false).GetImageNames());
	}

	[Fact]
	public void TheRatePopUpShowsOnTheFourthLaunchAndEveryThirdUntilRated()
	{
		// Every launch counts an open. The pop-up appears 0.5 s after the fourth launch's menu and
		// again on the seventh. Once Rate is chosen, none of the next four launches shows it.
		Launch();
		Assert.False(Launch().ratePopUp.activeSelf);
		Assert.False(Launch().ratePopUp.activeSelf);
		MainMenu fourth = Launch();
		Assert.False(fourth.ratePopUp.activeSelf);
		Player.RunFor(0.5f);
		Assert.True(fourth.ratePopUp.activeSelf);
		fourth.CancelRate();
		Assert.False(fourth.ratePopUp.activeSelf);

		Launch();
		Launch();
		MainMenu seventh = Launch();
		Player.RunFor(0.5f);
		seventh.Rate();
		Assert.False(seventh.ratePopUp.activeSelf);
		Assert.Contains("market://details?id=com.example.fanchoreo", Player.OpenedUrls);
		for (int i = 0; i < 4; i++)
		{
			MainMenu later = Launch();
			Player.RunFor(0.5f);
			Assert.False(later.ratePopUp.activeSelf);
		}
	}

	[Fact]
	public void ComingBackToTheMenuIsNotALaunchAndDoesNotSignInAgain()
	{
		LaterLaunch();
		PlayerPrefs.SetInt("App Opens", 2);
		// Coming back from MyTifos leaves App Opens at 2, shows no pop-up and does not sign in.
		Launch(() => MainMenu.SetPreviousScreen(Scenes.MyTifos));
		Player.RunFor(1f);
		Assert.False(Menu.ratePopUp.activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("App Opens"));
		Assert.False(GameSparks.Core.GS.Authenticated);
	}

	[Fact]
	public void MenuButtonsOpenTheirScreens()
	{
		LaterLaunch();
		// A returning player is signed in. Mute swaps the sprite and stays set in IsMute and the
		// audio manager, and the stadium button opens the X162 editor.
		MainMenu menu = Launch();
		Assert.True(GameSparks.Core.GS.Authenticated);
		menu.ToggleMute();
		Assert.Same(menu.volumeOffSprite, menu.volumeButtonImage.sprite);

		menu.StadiumButton();
		Player.Frame(2);
		Assert.Equal(Scenes.StandEditor, ActiveScene);
		Assert.Equal(StandSize.X162, Static<StandEditor>("standSize"));
		Assert.Equal(1, PlayerPrefs.GetInt("IsMute"));
		Assert.True(AudioManager.Instance().IsMute());

		Launch().MyTifosButton();
		SceneLoads.Clear();
		Player.Frame(2);
		Assert.Equal(new[] { Scenes.LoadingScreen + " Single", Scenes.MyTifos + " Additive" }, SceneLoads);

		Launch().StoreButton();
		Player.Frame();
		Assert.Equal(Scenes.Store, ActiveScene);
		Inactive<Store>().Back();
		Player.Frame();
		Assert.Equal(Scenes.MainMenu, ActiveScene);
		Menu.TifosTVButton();
		Player.Frame();
		Assert.Equal(Scenes.TifoSearch, ActiveScene);
		Inactive<TifoSearch>().Back();
		Player.Frame();
		Assert.Equal(Scenes.MainMenu, ActiveScene);

		// Each social button opens one URL and sends one social hit, and Escape on the menu asks
		// to quit.
		Menu.FacebookButton();
		Menu.TwitterButton();
		Menu.InstagramButton();
		Menu.YouTubeButton();
		Assert.Equal(4, Player.OpenedUrls.Count);
		Assert.Contains("social: Facebook Follow https://www.facebook.com/examplestudio/", GoogleAnalyticsV4.Hits);
		Assert.Equal(4, GoogleAnalyticsV4.Hits.FindAll(h => h.StartsWith("social: ")).Count);

		Input.PressKey(KeyCode.Escape);
		Player.Frame();
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void MenuButtonsAreIgnoredDuringTheTutorial()
	{
		// During the first-launch tutorial no menu button changes the scene or opens a URL.
		MainMenu menu = Launch();
		menu.StadiumButton();
		menu.MyTifosButton();
		menu.StoreButton();
		menu.TifosTVButton();
		menu.FacebookButton();
		menu.TwitterButton();
		menu.InstagramButton();
		menu.YouTubeButton();
		Player.Frame();
		Assert.Equal(Scenes.MainMenu, ActiveScene);
		Assert.Empty(Player.OpenedUrls);
	}
}
