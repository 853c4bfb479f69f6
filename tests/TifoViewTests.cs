/*
 * Drives the tifo view scene. Each test stages or saves a tifo, calls TifoView.Setup with the
 * scene to return to (plus an index for My Tifos), loads the view, and then checks the seat
 * layout, banners, effects, audio and buttons. MakeTifo places a flare, a smoke can and a scarf.
 * For X162 only, it also adds a full pyro row and a pyro banner. Fans reads the characters under
 * one view row. The remaining tests cover saving, sharing, deleting and editing from the view and
 * from the My Tifos list. They rely on image files written by SaveWithImage and on the same
 * nine-slot limit.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TifoViewTests : GameTest
{
	static TifoData MakeTifo(StandSize size)
	{
		TifoData tifo = new TifoData(size);
		SeatData[,] seats = tifo.GetSeatData();
		seats[0, 0].SetCharacter(new CharacterData(1));
		seats[2, 3].SetCharacter(new CharacterData(2));
		seats[2, 3].SetMaterial(new MaterialData(MaterialType.FlareColor, 0, new List<Color> { ColorDataManager.YELLOW, ColorDataManager.BLUE }));
		seats[4, 5].SetCharacter(new CharacterData(3));
		seats[4, 5].SetMaterial(new MaterialData(MaterialType.SmokeCan, 0, new List<Color> { ColorDataManager.GREEN }));
		seats[5, 1].SetCharacter(new CharacterData(4));
		seats[5, 1].SetMaterial(new MaterialData(MaterialType.Scarf, 1, new List<Color> { ColorDataManager.BLUE, ColorDataManager.YELLOW }));
		RailingData bottom = tifo.GetRailingData(false);
		bottom.AddBanner(new BannerData(BannerType.X4, 1, new List<Color> { ColorDataManager.BLUE, ColorDataManager.WHITE, ColorDataManager.BLACK, ColorDataManager.WHITE }, "ULTRAS"), size);
		bottom.AddBanner(new BannerData(BannerType.X9, 2, new List<Color> { ColorDataManager.RED, ColorDataManager.BLUE, ColorDataManager.WHITE, ColorDataManager.BLACK, ColorDataManager.WHITE }), size);
		tifo.GetRailingData(true).AddBanner(new BannerData(BannerType.X1, 0, new List<Color> { ColorDataManager.RED, ColorDataManager.BLACK, ColorDataManager.WHITE }), size);
		// The pyro row and banner are added only for X162; the X90 view has rows 0 to 5 only.
		if (size == StandSize.X162)
		{
			bottom.AddBanner(new BannerData(BannerType.Pyro, 0, new List<Color>(), "PYRO"), size);
			for (int i = 0; i < 18; i++)
			{
				// Character numbers cycle 1 to 4 along the row: i = 5 gives 1 + 1 = 2.
				seats[6, i].SetCharacter(new CharacterData(1 + i % 4));
				seats[6, i].SetMaterial(new MaterialData(MaterialType.PyroBanner, 0, new List<Color>()));
			}
		}
		// A new TifoData is built from the edited seats and the railings taken from the blank
		// tifo, with the speed fixed at 1.25.
		return new TifoData(seats, bottom, tifo.GetRailingData(true), AnimationSpeed.X1_25, size);
	}

	static Character[] Fans(TifoView view, int row)
	{
		return view.rows[row].GetComponentsInChildren<Character>();
	}

	[Fact]
	public void TheViewPlaysTheStagedTifoAsACrowd()
	{
		StartServices();
		new TifoDataManager(false).SaveEditingTifo(MakeTifo(StandSize.X162));
		TifoView.Setup(Scenes.StandEditor);
		LoadThroughLoadingScreen(Scenes.TifoViewX162, 4);
		Text progress = LoadingText;
		// The view canvas stays hidden until loading finishes. Afterwards the progress text reads
		// 100% and the Text compares equal to null, which is Unity's equality for a destroyed
		// object.
		Assert.False(View.canvas.activeSelf);
		Assert.True(Player.RunUntil(() => View.canvas.activeSelf, 100));
		Assert.Equal("100%", progress.text);
		Assert.True(progress == null);

		Assert.Single(Fans(View, 0));
		// The seat in column 0 sits at -17.4.
		Assert.Equal(-17.4f * 1f, Fans(View, 0)[0].transform.position.x, 3);
		Assert.Equal(2, Fans(View, 2)[0].GetCharacterNumber());
		// Column 3 of row 2 sits at -17.4 + 3 × 2.05 + 0.1 = -11.15; row 0 has no 0.1 offset.
		Assert.Equal(-17.4f + 3 * 2.05f + 0.1f, Fans(View, 2)[0].transform.position.x, 3);
		Assert.Equal(18, Fans(View, 6).Length);
		Assert.NotNull(View.rows[6].GetComponentInChildren<PyroBanner>());
		// The pyro banner appears on row 6 rather than in the bottom area, which holds only the
		// two ordinary banners.
		Assert.Equal(2, View.bottomFanBannerAreaTransform.childCount);
		Assert.Equal(1, View.topFanBannerAreaTransform.childCount);
		// The second bottom banner is at -13.5 + 4 × 2.45 = -3.7.
		Assert.Equal(-13.5f + 4 * 2.45f, View.bottomFanBannerAreaTransform.GetChild(1).position.x, 3);
		Assert.Equal("ULTRAS", View.bottomFanBannerAreaTransform.GetChild(0).GetComponentInChildren<Text>().text);

		// Opened from the stand editor, the view shows the save sprite and hides delete; opened
		// from My Tifos it shows the edit sprite and delete.
		Assert.Same(View.saveSprite, View.saveEditButton.image.sprite);
		Assert.False(View.deleteButton.activeSelf);
		// The crowd clip plays on the second AudioSource; after Back the first source plays
		// instead.
		AudioSource crowd = AudioManager.Instance().GetComponents<AudioSource>()[1];
		Assert.True(crowd.isPlaying);
		Assert.StartsWith("Stadium Audio/Stadium Audio ", crowd.clip.name);

		Transform flare = Fans(View, 2)[0].transform.Find("FlareOrange").GetChild(0);
		// At the start the flame renderer is hidden and only becomes visible after 6.1 s. The
		// flare's smoke follows after a further 2.1 s in its second colour, BLUE, while the smoke
		// can uses its only colour, GREEN.
		Assert.False(flare.Find("Flame").GetChild(0).GetComponent<Renderer>().enabled);
		// Animator speeds match AnimationSpeed.X1_25, which is 1.25.
		Assert.Equal(1.25f, flare.GetComponent<Animator>().speed);
		ParticleSystem smokeCan = Fans(View, 4)[0].transform.Find("Smoke Can").GetComponent<ParticleSystem>();
		Player.RunFor(6.1f);
		Assert.True(flare.Find("Flame").GetChild(0).GetComponent<Renderer>().enabled);
		Assert.True(smokeCan.isPlaying);
		Assert.Equal(ColorDataManager.GREEN, smokeCan.startColor);
		Player.RunFor(2.1f);
		Assert.True(flare.Find("Smoke").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(ColorDataManager.BLUE, flare.Find("Smoke").GetComponent<ParticleSystem>().startColor);
		Assert.Equal(1.25f, Fans(View, 0)[0].GetComponentInChildren<Animator>().speed);
		Assert.Equal(1.25f, TifoView.GetAnimSpeed());

		// Back returns to the stand editor with the staged X162 tifo restored, including the flare
		// at [2, 3].
		View.Back();
		Player.Frame(3);
		Assert.Equal(Scenes.StandEditor, ActiveScene);
		Assert.True(AudioManager.Instance().GetComponents<AudioSource>()[0].isPlaying);
		Assert.Equal(StandSize.X162, Editor.standManager.StandSize);
		Assert.Equal(MaterialType.FlareColor, Editor.standManager.GetSeats()[2, 3].GetSeatData().GetMaterial().GetMaterialType());
	}

	[Fact]
	public void ASmallStandSavedInMyTifosPlaysWithoutItsTopRailing()
	{
		TifoDataManager manager = new TifoDataManager(false);
		manager.SaveEditingTifo(MakeTifo(StandSize.X90));
		manager.SaveNewTifo("x90.png", StandSize.X90);
		TifoView.Setup(Scenes.MyTifos, 0);
		TifoView view = OpenView(StandSize.X90);
		Assert.Equal(6, view.rows.Count);
		Assert.Single(Fans(view, 5));
		// The X90 seat [5, 1] is at -16.7 + 2.4 - 0.1 = -14.4.
		Assert.Equal(-16.7f + 2.4f - 0.1f, Fans(view, 5)[0].transform.position.x, 3);
		// The X90 view shows no top banners, even though MakeTifo put an X1 banner on the top
		// railing.
		Assert.Equal(0, view.topFanBannerAreaTransform.childCount);
		Assert.Equal(2, view.bottomFanBannerAreaTransform.childCount);
		Assert.Same(view.editSprite, view.saveEditButton.image.sprite);
		Assert.True(view.deleteButton.activeSelf);
	}

	static string ImagePath(string name)
	{
		return FileManager.GetImagePath(name);
	}

	/// <summary>Saves the staged tifo of that size into My Tifos with a small image.</summary>
	static void SaveWithImage(StandSize size, string name)
	{
		// CreateDirectory does nothing when the folder already exists, so repeated calls are
		// harmless.
		Directory.CreateDirectory(Path.GetDirectoryName(ImagePath(name)));
		FileManager.SaveTextureAsPNG(new Texture2D(64, 36), ImagePath(name));
		new TifoDataManager(false).SaveNewTifo(name, size);
	}

	[Fact]
	public void ATifoIsSavedSharedDeletedAndEdited()
	{
		StartServices();
		new TifoDataManager(false).SaveEditingTifo(MakeTifo(StandSize.X162));
		TifoView.Setup(Scenes.StandEditor);
		TifoView view = OpenView(StandSize.X162);
		view.SaveTifo();
		// The result text is read after 2.2 s, and the panel is hidden about a second later.
		Player.RunFor(2.2f);
		Text result = view.saveResultPanel.transform.GetChild(0).GetComponent<Text>();
		Assert.Equal("Tifo saved!", result.text);
		Assert.True(view.saveResultPanel.activeSelf);
		Player.RunFor(1f);
		Assert.False(view.saveResultPanel.activeSelf);
		string image = new TifoDataManager(false).GetImageNames()[0];
		// An image saved from the view is 640 wide, unlike the 64-wide images that SaveWithImage
		// writes.
		Assert.Equal(640, FileManager.LoadPNGAsTexture(ImagePath(image)).width);

		// With the first save, these eight fill all nine slots, so the next SaveTifo reports that
		// no slots are left.
		for (int i = 2; i <= 9; i++)
		{
			SaveWithImage(StandSize.X90, i + ".png");
		}
		view.SaveTifo();
		Player.RunFor(2.2f);
		Assert.Equal("No tifo slots left! Delete a tifo to save!", result.text);

		view.ShareTifo();
		Player.RunFor(2.2f);
		Assert.StartsWith("I just made a tifo on ", view.nativeShare.LastMessage);
		Assert.True(File.Exists(view.nativeShare.LastFilePath));
		Assert.Contains("event: My Tifos Share", GoogleAnalyticsV4.Hits);

		// Index 0 is the first save, the X162 tifo. Deleting it removes its image, drops the count
		// to 8 and reloads My Tifos through the loading screen.
		TifoView.Setup(Scenes.MyTifos, 0);
		view = OpenView(StandSize.X162);
		Assert.Same(view.editSprite, view.saveEditButton.image.sprite);
		Assert.True(view.deleteButton.activeSelf);
		view.Delete();
		Assert.True(view.confirmPopUp.activeSelf);
		view.ConfirmDelete();
		Assert.False(File.Exists(ImagePath(image)));
		Assert.Equal(8, new TifoDataManager(false).GetImageNames().Count);
		SceneLoads.Clear();
		Player.Frame(2);
		Assert.Equal(new[] { Scenes.LoadingScreen + " Single", Scenes.MyTifos + " Additive" }, SceneLoads);

		// After the deletion, index 0 is 2.png, an X90 tifo. EditTifo opens the editor at X90 and
		// stages that tifo under its image name.
		TifoView.Setup(Scenes.MyTifos, 0);
		view = OpenView(StandSize.X90);
		view.EditTifo();
		Player.Frame(2);
		Assert.Equal(Scenes.StandEditor, ActiveScene);
		Assert.Equal(StandSize.X90, Editor.standManager.StandSize);
		Assert.Equal("2.png", new TifoDataManager(false).GetImageNames()[0]);
		Assert.Equal("2.png", new TifoDataManager(false).GetStagedTifo(StandSize.X90).GetImageName());
	}

	[Fact]
	public void MyTifosShowsTheSavedTifosAndOpensThem()
	{
		StartServices();
		LaterLaunch();
		// Three tifos are saved in this order, with images named 0.png to 2.png.
		StandSize[] sizes = { StandSize.X162, StandSize.X90, StandSize.X162 };
		for (int i = 0; i < sizes.Length; i++)
		{
			new TifoDataManager(false).SaveEditingTifo(MakeTifo(sizes[i]));
			SaveWithImage(sizes[i], i + ".png");
		}
		LoadThroughLoadingScreen(Scenes.MyTifos, 3);
		Text progress = LoadingText;
		Assert.False(MyTifos.canvas.activeSelf);
		Assert.True(Player.RunUntil(() => MyTifos.canvas.activeSelf, 20));
		Assert.Equal("100%", progress.text);
		Assert.True(progress == null);
		Button[] buttons = MyTifos.scrollRect.GetComponentsInChildren<Button>();
		Assert.Equal(64, buttons[1].image.sprite.texture.width);
		Assert.True(buttons[2].transform.GetChild(1).gameObject.activeSelf);
		Assert.True(buttons[2].interactable);
		Assert.False(buttons[3].interactable);
		Assert.False(buttons[3].transform.GetChild(1).gameObject.activeSelf);

		// The scroll position is set before a tifo is opened and checked after Back, showing that
		// My Tifos restores it.
		MyTifos.scrollRect.verticalNormalizedPosition = 0.3f;
		MyTifos.ViewTifo(1);
		// Under LaterLaunch, viewing a saved tifo shows one ad.
		Assert.Equal(1, UnityEngine.Advertisements.Advertisement.ShownCount);
		TifoView view = OpenView(StandSize.X90);
		Assert.Single(Fans(view, 0));
		view.Back();
		Assert.True(Player.RunUntil(() => MyTifos != null && MyTifos.canvas.activeSelf, 20));
		Assert.Equal(0.3f, MyTifos.scrollRect.verticalNormalizedPosition);
		MyTifos.Back();
		Player.Frame(2);
		Assert.Equal(Scenes.MainMenu, ActiveScene);
	}
}
