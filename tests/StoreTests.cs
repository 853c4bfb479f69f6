/*
 * Exercises the store scene, the tricolor pack purchase and how ads are shown around the stand
 * editor's Play. The constructor registers a builder for the store scene, so each load through
 * OpenStore creates a Store with a Buy text child. The first test drives Store and IAPManager and
 * checks ownership both through IAPManager and through the saved non-consumable file. The second
 * test checks AdManager and UnityAdsInitializer through the counters on Advertisement.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
	Store store;

	public StoreTests()
	{
		// The builder runs on every store load, so the store field always points at the latest
		// Store instance.
		SceneBuilders[Scenes.Store] = () =>
		{
			store = new GameObject("Store").AddComponent<Store>();
			store.buyButtonText = StartScenes.Child(store.gameObject, "Buy", typeof(Text)).GetComponent<Text>();
			store.buyButtonText.text = "Buy";
		};
	}

	void OpenStore(int from)
	{
		// The scene recorded here is where Back returns; the first test relies on Back landing on
		// the main menu.
		Store.SetPreviousScene(from);
		Scenes.LoadScene(Scenes.Store);
		Player.Frame(2);
	}

	bool PackSaved
	{
		// Only the file's presence is checked, not its contents.
		get { return File.Exists(Path.Combine(DataPath, FileManager.FILENAME_NON_CONSUMABLE_DATA)); }
	}

	[Fact]
	public void TheStoreAnswersUnpaidAndOnlyATestCanMakeItSell()
	{
		LaterLaunch();
		StartServices();
		IAPManager.Instance();
		Player.Frame();
		OpenStore(Scenes.MainMenu);
		Assert.Equal("Buy", store.buyButtonText.text);
		// Before any purchase, Buy and RestorePurchases leave the pack unowned and write no file.
		store.Buy();
		store.RestorePurchases();
		Player.Frame();
		Assert.False(IAPManager.Instance().IsTricolorPackOwned());
		Assert.False(PackSaved);
		// The preference is set before Back so the test can check that leaving the store keeps it
		// at 1.
		PlayerPrefs.SetInt("App Opens", 1);
		store.Back();
		Player.Frame(2);
		Assert.Equal(Scenes.MainMenu, ActiveScene);
		Assert.Equal(1, PlayerPrefs.GetInt("App Opens"));

		BuyPack();
		Assert.True(IAPManager.Instance().IsTricolorPackOwned());
		Assert.True(PackSaved);
		OpenStore(Scenes.MainMenu);
		Assert.Equal("Buy for $1.99", store.buyButtonText.text);
		Assert.Equal("18", FlareStock());

		// After NewRun the pack still reads as owned, and one frame later it reads as unowned.
		NewRun();
		Assert.True(IAPManager.Instance().IsTricolorPackOwned());
		Player.Frame();
		Assert.False(IAPManager.Instance().IsTricolorPackOwned());
	}

	string FlareStock()
	{
		StandEditor editor = OpenStandEditor(StandSize.X162);
		editor.MaterialButtonUI();
		// The flare entry is located by its index in availableMaterials, so reordering that array
		// still finds it.
		int flare = System.Array.IndexOf(StandEditor.availableMaterials, MaterialType.FlareColor);
		return StandEditor.GetColumnChild(editor.leftColumnMaterials, flare).GetComponentInChildren<Text>().text;
	}

	[Fact]
	public void AdsShowOnlyWhenTheServiceIsReadyAndTheScreenGoesOnEitherWay()
	{
		AdManager ads = new GameObject("Ads").AddComponent<AdManager>();
		// Starting from Skipped means the Failed result proves the callback ran even though no
		// initializer exists yet.
		ShowResult result = ShowResult.Skipped;
		ads.ShowAd(r => result = r);
		Assert.Equal(ShowResult.Failed, result);

		PlayerPrefs.SetInt("TifosViewed", 3);
		StandEditor editor = OpenStandEditor(StandSize.X162);
		SceneLoads.Clear();
		editor.Play();
		Player.Frame(2);
		Assert.Equal(new[] { Scenes.LoadingScreen + " Single", Scenes.TifoViewX162 + " Additive" }, SceneLoads);
		Assert.Equal(0, Advertisement.ShownCount);

		// Two initializers exist, yet Initialize is expected to run once.
		new GameObject("Ads 1", typeof(UnityAdsInitializer));
		new GameObject("Ads 2", typeof(UnityAdsInitializer));
		Player.Frame();
		Assert.Equal(1, Advertisement.InitializeCount);
		ads = new GameObject("Ads").AddComponent<AdManager>();
		ads.ShowAd(r => result = r);
		Assert.Equal(ShowResult.Finished, result);
		Assert.Equal(1, Advertisement.ShownCount);
		// Three more plays raise the count from 1 to 2.
		for (int i = 0; i < 3; i++)
		{
			OpenStandEditor(StandSize.X162).Play();
			Player.Frame(2);
		}
		Assert.Equal(2, Advertisement.ShownCount);

		BuyPack();
		PlayerPrefs.SetInt("TifosViewed", 3);
		OpenStandEditor(StandSize.X162).Play();
		Player.Frame(2);
		Assert.Equal(0, Advertisement.ShownCount);
		Assert.Equal(3, PlayerPrefs.GetInt("TifosViewed"));
	}
}
