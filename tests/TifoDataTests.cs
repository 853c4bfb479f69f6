/*
 * Checks that a tifo keeps its seats, materials, banners, speed and size through the upload and
 * download JSON forms, and through saving in My Tifos. MakeTifo builds an X162 tifo with fans in
 * the two corner seats, a two-colour scarf, and two bottom banners. The second test saves through
 * separate TifoDataManager instances, so every read depends on data persisted by an earlier
 * instance, and it fills the slots until a save is refused.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TifoDataTests : GameTest
{
	static TifoData MakeTifo()
	{
		TifoData blank = new TifoData(StandSize.X162);
		SeatData[,] seats = blank.GetSeatData();
		seats[0, 0].SetCharacter(new CharacterData(2));
		seats[8, 17].SetCharacter(new CharacterData(4));
		seats[8, 17].SetMaterial(new MaterialData(MaterialType.Scarf, 1, new List<Color> { ColorDataManager.RED, ColorDataManager.GREEN }));
		RailingData bottom = new RailingData();
		// The test later expects this banner first, at position 0, and the X9 banner at position
		// 4.
		bottom.AddBanner(new BannerData(BannerType.X4, 1, new List<Color> { ColorDataManager.BLUE }, "ULTRAS"), StandSize.X162);
		bottom.AddBanner(new BannerData(BannerType.X9, 0, new List<Color> { ColorDataManager.YELLOW }), StandSize.X162);
		return new TifoData(seats, bottom, new RailingData(), AnimationSpeed.X1_25, StandSize.X162);
	}

	[Fact]
	public void SeatsSurviveTheUploadAndDownloadForm()
	{
		TifoUploadData upload = new TifoUploadData(MakeTifo(), "ES", "#derby day", 3);
		// The download form is built only from an id and the upload's JSON string, so anything
		// that must survive has to be inside TifoDataJson.
		TifoData downloaded = new TifoDownloadData("tifo-1", upload.TifoDataJson).TifoData;

		SeatData[,] seats = downloaded.GetSeatData();
		// The X162 seat grid is 9 by 18, so [8, 17] is the last seat.
		Assert.Equal(9, seats.GetLength(0));
		Assert.Equal(18, seats.GetLength(1));
		Assert.Equal(2, seats[0, 0].GetCharacter().GetCharacterNumber());
		// A seat that never got a character reads as unassigned after the round trip.
		Assert.False(seats[0, 1].GetCharacter().IsAssigned());
		Assert.Equal(4, seats[8, 17].GetCharacter().GetCharacterNumber());
		MaterialData material = seats[8, 17].GetMaterial();
		Assert.Equal(MaterialType.Scarf, material.GetMaterialType());
		Assert.Equal(1, material.GetSubIndex());
		Assert.Equal(new List<Color> { ColorDataManager.RED, ColorDataManager.GREEN }, material.GetColors());
		List<Banner> banners = downloaded.GetRailingData(false).GetBanners();
		Assert.Equal(new[] { 0, 4 }, banners.ConvertAll(b => b.GetPosition()));
		Assert.Equal("ULTRAS", banners[0].GetBannerData().GetText());
		// The empty top railing passed to the constructor stays empty.
		Assert.Empty(downloaded.GetRailingData(true).GetBanners());
		Assert.Equal(AnimationSpeed.X1_25, downloaded.GetAnimSpeed());
		Assert.Equal(StandSize.X162, downloaded.GetStandSize());
		Assert.Equal("tifo-1", downloaded.GetTifoId());
	}

	[Fact]
	public void SavedTifosPersistUntilTheSlotsAreFull()
	{
		TifoDataManager editor = new TifoDataManager(false);
		// A staged tifo of the requested size exists even before anything has been saved.
		Assert.Equal(StandSize.X162, editor.GetStagedTifo(StandSize.X162).GetStandSize());
		editor.SaveEditingTifo(MakeTifo());
		Assert.Equal("Tifo saved!", editor.SaveNewTifo("first.png", StandSize.X162));

		TifoData saved = new TifoDataManager(false).GetTifo(0);
		Assert.Equal("first.png", saved.GetImageName());
		Assert.Equal(4, saved.GetSeatData()[8, 17].GetCharacter().GetCharacterNumber());
		Assert.Equal(MaterialType.Scarf, saved.GetSeatData()[8, 17].GetMaterial().GetMaterialType());

		// Together with first.png, eight more saves fill nine slots, so the tenth returns the
		// slots-full message and the count stays at 9.
		for (int i = 2; i <= 9; i++)
		{
			Assert.Equal("Tifo saved!", new TifoDataManager(false).SaveNewTifo(i + ".png", StandSize.X90));
		}
		Assert.Equal("No tifo slots left! Delete a tifo to save!", new TifoDataManager(false).SaveNewTifo("10.png", StandSize.X90));
		Assert.Equal(9, new TifoDataManager(false).GetImageNames().Count);
	}
}
