/*
 * Covers the online features: uploading through GameSparksManager, searching, filtering and
 * sorting in the TifoSearch scene, the update pop-up, opening from a notification, and
 * downloading, rating and sharing. The constructor runs LaterLaunch and StartServices before every
 * test. Upload signs in, uploads, and waits until its completion callback sets done. Find calls
 * SearchTifo and returns the result list, or null if nothing arrives within its RunUntil limit of
 * 5. Row reloads the search scene and picks a result row by caption text, so every call rebuilds
 * the list.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TifosTVTests : GameTest
{
	public TifosTVTests()
	{
		LaterLaunch();
		StartServices();
	}

	static void SignIn()
	{
		GameSparksManager.AuthenticateDevice();
		Player.Frame();
	}

	static TifoData Tifo(int fans)
	{
		TifoData tifo = new TifoData(StandSize.X162);
		// Fans fill row 0 from column 0, with character numbers cycling 1 to 4.
		for (int i = 0; i < fans; i++)
		{
			tifo.GetSeatData()[0, i].SetCharacter(new CharacterData(1 + i % 4));
		}
		return tifo;
	}

	/// <summary>Signs in, uploads through GameSparksManager, as the upload form does, and waits for the server.</summary>
	static void Upload(TifoData tifo, string league, string caption, int week)
	{
		SignIn();
		bool done = false;
		GameSparksManager.Instance.UploadTifo(new Texture2D(32, 18), new TifoUploadData(tifo, league, caption, week), () => done = true, null);
		Assert.True(Player.RunUntil(() => done, 20));
	}

	static List<TifoSearchResultData> Find(string text = "", string league = "", int week = 0, int sortRatings = 0, int sortViews = 0)
	{
		List<TifoSearchResultData> found = null;
		// Only the results callback is kept; the leagues callback is ignored.
		GameSparksManager.SearchTifo(text, league, week, sortRatings, sortViews, 0, results => found = results, leagues => { }, null);
		Player.RunUntil(() => found != null, 5);
		return found;
	}

	[Fact]
	public void UploadFromTheViewNeedsTheWholeFormAndReachesTheServer()
	{
		new TifoDataManager(false).SaveEditingTifo(Tifo(3));
		TifoView.Setup(Scenes.StandEditor);
		// The upload button shows for a tifo opened from the stand editor; the downloaded view
		// later hides it.
		Assert.True(OpenView(StandSize.X162).uploadButton.activeSelf);
		View.UploadTifo();
		Player.RunFor(2.2f);
		TifoUpload form = View.tifoUpload;
		Assert.True(form.uploadScreen.activeSelf);
		// The form's preview image is 256 wide.
		Assert.Equal(256, ((Texture2D)form.tifoImage.texture).width);

		form.leagueDropdown.value = 3;
		form.weekDropdown.value = 7;
		// With no caption, Upload leaves the form open; once a caption is set, it closes the form
		// and shows "Uploading...".
		form.Upload();
		Assert.True(form.uploadScreen.activeSelf);
		form.captionInput.text = "#derby day";
		form.Upload();
		Text result = View.saveResultPanel.transform.GetChild(0).GetComponent<Text>();
		Assert.Equal("Uploading...", result.text);
		Assert.False(form.uploadScreen.activeSelf);
		// The device is not signed in yet, so this attempt ends in the error text; after SignIn
		// the retry succeeds.
		Assert.True(Player.RunUntil(() => result.text == "An error occured. Please try again", 20));
		SignIn();
		form.Upload();
		Assert.True(Player.RunUntil(() => result.text == "Tifo uploaded!", 20));
		// The test expects league dropdown value 3 to upload as "EN" and week value 7 as week 7.
		List<TifoSearchResultData> found = Find("derby", "EN", 7);
		Assert.Single(found);
		Assert.Equal("#derby day", found[0].Caption);
	}

	[Fact]
	public void TifosTVSearchesFiltersAndSorts()
	{
		Upload(Tifo(1), "ES", "El #clasico", 5);
		Upload(Tifo(2), "IT", "Curva #sud", 5);
		Upload(Tifo(3), "ES", "Grada joven", 6);
		// Ratings of 4 and 2 go to two tifos, and 1234 views to the third.
		GameSparksManager.RateTifo(Find("grada")[0].TifoId, 4);
		GameSparksManager.RateTifo(Find("sud")[0].TifoId, 2);
		string clasicoId = Find("clasico")[0].TifoId;
		for (int i = 0; i < 1234; i++)
		{
			GameSparksManager.RegisterTifoView(clasicoId);
		}
		Player.Frame();

		Scenes.LoadScene(Scenes.TifoSearch);
		Player.Frame(2);
		// The list shows "Loading..." at first, and the league dropdown starts with 11 options.
		Assert.Equal("Loading...", Search.infoText.text);
		Assert.Equal(11, Search.leagueDropdown.options.Count);
		Player.Frame(3);
		TifoSearchResult[] rows = Search.scrollRect.content.GetComponentsInChildren<TifoSearchResult>();
		Assert.Equal(3, rows.Length);
		// Once results arrive, the dropdown lists "All Leagues" plus only the leagues that have
		// uploads.
		Assert.Equal(new[] { "All Leagues", "Spain", "Italy" }, Search.leagueDropdown.options.ConvertAll(o => o.text));
		Player.Frame(3);
		TifoSearchResult clasico = System.Array.Find(Search.scrollRect.content.GetComponentsInChildren<TifoSearchResult>(), r => r.caption.text.Contains("clasico"));
		// Hashtags are bolded and a trailing space is kept. Views use a thousands separator, 1234
		// → "1,234", and an unrated tifo shows "0.00".
		Assert.Equal("El <b>#clasico</b> ", clasico.caption.text);
		Assert.Equal("1,234", clasico.views.text);
		Assert.Equal("0.00", clasico.rating.text);
		Assert.Equal("Flag Images/es", clasico.flagImage.sprite.name);
		Assert.Equal(32, ((Texture2D)clasico.tifoImage.texture).width);

		Search.SortRatingsButton();
		Player.Frame(4);
		TifoSearchResult[] sorted = Search.scrollRect.content.GetComponentsInChildren<TifoSearchResult>();
		// The first press sorts ratings 4, 2, 0; a second press reverses the order; sorting by
		// views puts 1,234 first.
		Assert.Equal(new[] { "4.00", "2.00", "0.00" }, System.Array.ConvertAll(sorted, r => r.rating.text));
		Search.SortRatingsButton();
		Player.Frame(4);
		Assert.Equal("0.00", Search.scrollRect.content.GetComponentsInChildren<TifoSearchResult>()[0].rating.text);
		Search.SortViewsButton();
		Player.Frame(4);
		Assert.Equal("1,234", Search.scrollRect.content.GetComponentsInChildren<TifoSearchResult>()[0].views.text);

		// Index 1 (Spain) keeps the two ES uploads, "joven" narrows them to one, and unmatched
		// text shows the sorry message.
		Search.leagueDropdown.value = 1;
		Player.Frame(4);
		Assert.Equal(2, Search.scrollRect.content.GetComponentsInChildren<TifoSearchResult>().Length);
		Search.searchField.Type("joven");
		Search.OnSearchFieldEndEdit();
		Player.Frame(4);
		Assert.Single(Search.scrollRect.content.GetComponentsInChildren<TifoSearchResult>());
		Search.searchField.Type("nothing like it");
		Search.OnSearchFieldEndEdit();
		Player.Frame(4);
		Assert.Equal("Sorry, no tifos were found.", Search.infoText.text);
	}

	[Fact]
	public void ANewerVersionInTheStoreShowsTheUpdatePopUpInsteadOfTifosTV()
	{
		string web = Path.Combine(DataPath, "web");
		string page = Path.Combine(web, "play.google.com", "store", "apps", "details");
		Directory.CreateDirectory(Path.GetDirectoryName(page));
		// The page advertises Application.version plus one, for example 1.3 becomes 2.3, so the
		// store holds a newer version.
		File.WriteAllText(page, "<div class=\"content\" itemprop=\"softwareVersion\">" + (float.Parse(Application.version) + 1) + "</div>");
		// The web folder is set inside Launch, so the version check reads this page.
		Launch(() => Player.WebFolder = web).TifosTVButton();
		Player.Frame(2);
		Assert.True(Search.updatePopUp.gameObject.activeSelf);
		// With the pop-up up, no search starts and the info text stays empty.
		Assert.Equal("", Search.infoText.text);
		Search.updatePopUp.UpdateButton();
		Assert.Contains("market://details?id=" + Application.bundleIdentifier, Player.OpenedUrls);
		Search.updatePopUp.BackButton();
		Player.Frame();
		Assert.Equal(Scenes.MainMenu, ActiveScene);
	}

	[Fact]
	public void ALaterLaunchFromANotificationListsThisWeeksTifos()
	{
		Scenes.LoadScene(Scenes.TifoSearch);
		Player.Frame(2);
		// The newest week the search offers ("All weeks" comes first); 0 in the days of week 1
		// before it shows, when the game lists every week.
		int thisWeek = Search.weekDropdown.options.Count - 1;
		Upload(Tifo(1), "ES", "This week", thisWeek);
		Upload(Tifo(2), "IT", "Another week", thisWeek - 1);

		NewRun();
		// After a fresh run starts from the splash scene, an opened notification lands on
		// TifoSearch.
		Player.Build(StartScenes.BuildSplash);
		Player.Frame();
		OneSignal.DeliverOpenedNotification(new OSNotificationOpenedResult());
		Player.Frame(4);
		Assert.Equal(Scenes.TifoSearch, ActiveScene);
		TifoSearchResult[] rows = Search.scrollRect.content.GetComponentsInChildren<TifoSearchResult>();
		// A week of 0 lists every week, so both uploads appear; otherwise only this week's upload
		// appears.
		string[] listed = thisWeek == 0 ? new[] { "This week", "Another week" } : new[] { "This week" };
		Assert.Equal(listed, System.Array.ConvertAll(rows, r => r.caption.text.Trim()));
		Search.Back();
		Player.Frame();
		Assert.Equal(Scenes.MainMenu, ActiveScene);
	}

	TifoSearchResult Row(string caption)
	{
		Scenes.LoadScene(Scenes.TifoSearch);
		Player.Frame(6);
		return System.Array.Find(Search.scrollRect.content.GetComponentsInChildren<TifoSearchResult>(), r => r.caption.text.Contains(caption));
	}

	int DownloadedCount
	{
		get
		{
			string file = Path.Combine(DataPath, FileManager.FILENAME_DOWNLOADED_TIFO_DATA);
			// Returns 0 when nothing has been downloaded yet and the file is absent.
			return File.Exists(file) ? ((List<TifoData>)FileManager.LoadData(FileManager.FILENAME_DOWNLOADED_TIFO_DATA)).Count : 0;
		}
	}

	[Fact]
	public void ADownloadedTifoIsViewedCountedRatedAndShared()
	{
		Upload(Tifo(5), "DE", "Gelbe #wand", 3);
		// On the first viewing the view shows 5 fans in row 0 with save/edit and upload hidden. It
		// stores one download and counts one view.
		Row("wand").Click();
		Player.Frame();
		Assert.Equal(Scenes.TifoDownload, ActiveScene);
		Assert.True(Player.RunUntil(() => View != null && View.canvas.activeSelf, 100));
		Assert.Equal(5, View.rows[0].GetComponentsInChildren<Character>().Length);
		Assert.False(View.saveEditButton.gameObject.activeSelf);
		Assert.False(View.uploadButton.activeSelf);
		Assert.Equal(1, DownloadedCount);
		Assert.Equal("1", Row("wand").views.text);

		Row("wand").Click();
		Assert.True(Player.RunUntil(() => View != null && View.canvas.activeSelf, 100));
		// Viewing the same tifo again adds no stored copy.
		Assert.Equal(1, DownloadedCount);
		TifoRate rate = View.tifoRate;
		// The close button appears between 7.5 s and 8.1 s.
		Player.RunFor(7.5f);
		Assert.False(rate.closeTifoButton.gameObject.activeSelf);
		Player.RunFor(0.6f);
		Assert.True(rate.closeTifoButton.gameObject.activeSelf);
		rate.CloseTifo();
		Assert.True(rate.rateMenu.activeSelf);
		// Confirm stays disabled until a rating is chosen; Rate(2) lights button 2 but not 3 and
		// later lists as "3.00".
		Assert.False(rate.confirmButton.interactable);
		rate.Rate(2);
		Assert.Same(rate.goldenBallSprite, rate.rateButtons[2].image.sprite);
		Assert.NotSame(rate.goldenBallSprite, rate.rateButtons[3].image.sprite);
		Assert.True(rate.confirmButton.interactable);
		rate.Confirm();
		Assert.False(rate.rateMenu.activeSelf);
		Assert.True(View.tifoShare.shareMenu.activeSelf);
		View.tifoShare.Close();
		Player.Frame(2);
		Assert.Equal(Scenes.TifoSearch, ActiveScene);
		Assert.Equal("3.00", Row("wand").rating.text);

		Row("wand").Click();
		Assert.True(Player.RunUntil(() => View != null && View.canvas.activeSelf, 100));
		// On the third viewing, after a confirmed rating, CloseTifo skips the rate menu and opens
		// sharing.
		Player.RunFor(8.1f);
		View.tifoRate.CloseTifo();
		Assert.False(View.tifoRate.rateMenu.activeSelf);
		Assert.True(View.tifoShare.shareMenu.activeSelf);
		View.tifoShare.Share();
		Player.RunFor(2.2f);
		Assert.Contains(" TV ", View.nativeShare.LastMessage);
		// No ad is shown across these three viewings.
		Assert.Equal(0, UnityEngine.Advertisements.Advertisement.ShownCount);
	}

	[Fact]
	public void DownloadsKeepTheFiveNewestAndAMissingTifoIsAnError()
	{
		for (int i = 0; i < 6; i++)
		{
			Upload(Tifo(1), "FR", "Virage " + i, 1);
		}
		for (int i = 0; i < 6; i++)
		{
			Row("Virage " + i).Click();
			Assert.True(Player.RunUntil(() => View != null && View.canvas.activeSelf, 100));
			// An ad is shown only on the fourth viewing (i = 3), and the count stays at 1 after
			// that.
			Assert.Equal(i == 3 ? 1 : 0, UnityEngine.Advertisements.Advertisement.ShownCount - (i > 3 ? 1 : 0));
		}
		Assert.Equal(5, DownloadedCount);
		// Only the five newest downloads are kept, so Virage 0 has been dropped.
		Assert.False(new TifoDataManager(true).HasTifoBeenDownloaded(Find("Virage 0")[0].TifoId));

		TifoDownload.Setup("no-such-tifo", null);
		Scenes.LoadScene(Scenes.TifoDownload);
		Player.Frame(4);
		Assert.Equal("DOWNLOAD ERROR", Download.downloadText.text);
		// After the error, the scene returns to TifoSearch between 1.4 s and 1.6 s.
		Player.RunFor(1.4f);
		Assert.Equal(Scenes.TifoDownload, ActiveScene);
		Player.RunFor(0.2f);
		Assert.Equal(Scenes.TifoSearch, ActiveScene);
	}
}
