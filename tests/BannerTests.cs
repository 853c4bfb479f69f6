/*
 * Exercises banner placement on the stand editor's railings. Banners are chosen through the banner
 * menu's type and variant columns and placed at the first run of free spaces long enough to hold
 * them. A banner is selected by clicking any of its spaces and removed by choosing the None type.
 * The tests also check that a locked top railing sends the player to the store with the current
 * layout staged, and that the pyro banner turns a whole seat row into pyro material. Helpers read
 * positions from the railing data and colours from the railing spaces' Images, so they rely on the
 * railing layout EditorScenes builds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BannerTests : GameTest
{
	/// <summary>
	/// Opens the banner menu, picks the type in the left column, then the variant in the middle
	/// column. A frame after each step lets the next column be built before it is searched.
	/// </summary>
	static void PickBanner(StandEditor editor, BannerType type, int variant)
	{
		editor.BannerButtonUI();
		Player.Frame();
		Array.Find(editor.leftColumnBanners.GetComponentsInChildren<BannerButton>(), b => b.bannerType == type).BannerClicked();
		Player.Frame();
		Array.Find(editor.middleColumnBanners.GetComponentsInChildren<BannerButton>(), b => b.subBannerIndex == variant).BannerClicked();
		Player.Frame();
	}

	/// <summary>
	/// Colour of one railing space's Image. The tests read a banner's first space to see whether it
	/// is selected.
	/// </summary>
	static Color Slot(StandEditor editor, string railing, int space)
	{
		return editor.standManager.standRT.Find(railing).GetChild(space).GetComponent<Image>().color;
	}

	/// <summary>
	/// Start positions of the banners on the top (true) or bottom (false) railing, in stored order.
	/// </summary>
	static List<int> Positions(StandEditor editor, bool top)
	{
		return editor.standManager.GetRailingData(top).GetBanners().ConvertAll(b => b.GetPosition());
	}

	/// <summary>
	/// Tab buttons are instantiated into the left column's Content; index 0 is Bottom and index 1
	/// is Top, matching the tabs prefab.
	/// </summary>
	static Button[] RailingTabs(StandEditor editor)
	{
		return editor.leftColumnBanners.transform.GetChild(0).Find("Banner Tabs(Clone)").GetComponentsInChildren<Button>();
	}

	[Fact]
	public void RailingBannersTakeTheLeftmostFreeRun()
	{
		LaterLaunch();
		StandEditor editor = OpenStandEditor(StandSize.X162);
		// On the 20-space X162 bottom railing, X17 takes spaces 0 to 16. X4 needs four spaces but
		// only 17 to 19 are free, so the no-room panel shows and is gone after about a second. X1
		// then fits at 17, leaving 18 empty.
		PickBanner(editor, BannerType.X17, 1);
		PickBanner(editor, BannerType.X4, 0);
		Assert.True(editor.addBannerResultPanel.activeSelf);
		Player.RunFor(1.05f);
		Assert.False(editor.addBannerResultPanel.activeSelf);
		PickBanner(editor, BannerType.X1, 0);
		Assert.Equal(new List<int> { 0, 17 }, Positions(editor, false));
		Assert.Equal(ColorDataManager.BANNER_DEFAULT_COLOR, Slot(editor, "Railing Bottom", 18));

		// Clicking space 5 selects the banner covering it, lit at its first space 0. Clicking
		// space 16 of the same banner deselects it, and clicking space 17 selects the X1.
		editor.standManager.standRT.Find("Railing Bottom").GetChild(5).GetComponent<BannerSlot>().Click();
		Assert.Equal(ColorDataManager.BANNER_SELECTED_COLOR, Slot(editor, "Railing Bottom", 0));
		editor.standManager.standRT.Find("Railing Bottom").GetChild(16).GetComponent<BannerSlot>().Click();
		Assert.NotEqual(ColorDataManager.BANNER_SELECTED_COLOR, Slot(editor, "Railing Bottom", 0));
		editor.standManager.standRT.Find("Railing Bottom").GetChild(17).GetComponent<BannerSlot>().Click();
		Assert.Equal(ColorDataManager.BANNER_SELECTED_COLOR, Slot(editor, "Railing Bottom", 17));
		editor.BannerButtonUI();
		Player.Frame();
		// Choosing None removes the selected banner and returns its space to the default colour.
		Array.Find(editor.leftColumnBanners.GetComponentsInChildren<BannerButton>(), b => b.bannerType == BannerType.None).BannerClicked();
		Assert.Equal(new List<int> { 0 }, Positions(editor, false));
		Assert.Equal(ColorDataManager.BANNER_DEFAULT_COLOR, Slot(editor, "Railing Bottom", 17));

		editor.BannerButtonUI();
		Player.Frame();
		// Before buying, the top railing's tab reads Buy Now and opens the store. The bottom
		// layout is staged first, so it survives the scene change.
		Assert.Equal("Buy Now", RailingTabs(editor)[1].GetComponentInChildren<Text>().text);
		RailingTabs(editor)[1].Click();
		Player.Frame();
		Assert.Equal(Scenes.Store, ActiveScene);
		TifoData staged = new TifoDataManager(false).GetStagedTifo(StandSize.X162);
		Assert.Equal(new List<int> { 0 }, staged.GetRailingData(false).GetBanners().ConvertAll(b => b.GetPosition()));

		BuyPack();
		editor = OpenStandEditor(StandSize.X162);
		editor.BannerButtonUI();
		Player.Frame();
		RailingTabs(editor)[1].Click();
		editor.BannerButtonUI();
		// After buying, the top railing fills in order: two X9s at 0 and 9, then X1 at 18, leaving
		// space 19 free. Back stages the same positions.
		PickBanner(editor, BannerType.X9, 0);
		PickBanner(editor, BannerType.X9, 1);
		PickBanner(editor, BannerType.X1, 6);
		Assert.Equal(new List<int> { 0, 9, 18 }, Positions(editor, true));
		editor.Back();
		staged = new TifoDataManager(false).GetStagedTifo(StandSize.X162);
		Assert.Equal(new List<int> { 0, 9, 18 }, staged.GetRailingData(true).GetBanners().ConvertAll(b => b.GetPosition()));

		// The X90 railing has 17 spaces, so X17 fills it and the X1 is refused with the panel.
		editor = OpenStandEditor(StandSize.X90);
		PickBanner(editor, BannerType.X17, 0);
		PickBanner(editor, BannerType.X1, 0);
		Assert.Equal(new List<int> { 0 }, Positions(editor, false));
		Assert.True(editor.addBannerResultPanel.activeSelf);
	}

	[Fact]
	public void ThePyroBannerFillsItsRowAndTakesItsFlaresAndSmokeCans()
	{
		StandEditor editor = OpenStandEditor(StandSize.X162);
		editor.BannerButtonUI();
		Player.Frame();
		BannerButton pyro = Array.Find(editor.leftColumnBanners.GetComponentsInChildren<BannerButton>(), b => b.bannerType == BannerType.Pyro);
		// Before buying, the Pyro button shows its Buy marker.
		Assert.True(pyro.transform.Find("Buy").gameObject.activeSelf);

		BuyPack();
		editor = OpenStandEditor(StandSize.X162);
		// Six seats in row 0 are selected, given character 1, selected again and given custom
		// flare colour 0. This puts a flare material in row 0 before the pyro banner arrives.
		Seat[,] seats = editor.standManager.GetSeats();
		for (int i = 0; i < 6; i++)
		{
			seats[0, i].SeatClicked();
		}
		editor.CharacterButtonUI();
		Player.Frame();
		StandEditor.GetColumnChild(editor.leftColumnCharacters, 1).GetComponent<CharacterButton>().CharacterClicked();
		StandEditor.GetColumnChild(editor.rightColumnCharacters, 0).GetComponent<CharacterButton>().CharacterClicked();
		for (int i = 0; i < 6; i++)
		{
			seats[0, i].SeatClicked();
		}
		editor.MaterialButtonUI();
		Player.Frame();
		editor.GenericMaterialClicked(MaterialType.FlareColor);
		editor.CustomMaterialClicked(MaterialType.FlareColor, 0);

		// Picking Pyro twice still leaves a single banner. It clears the flare from seat (0, 0)
		// and fills all 18 seats of row 6 with a character and PyroBanner material.
		PickBanner(editor, BannerType.Pyro, 0);
		PickBanner(editor, BannerType.Pyro, 0);
		Assert.Single(editor.standManager.GetRailingData(false).GetBanners());
		Assert.Equal(MaterialType.None, seats[0, 0].GetSeatData().GetMaterial().GetMaterialType());
		for (int i = 0; i < 18; i++)
		{
			Assert.True(seats[6, i].IsCharacterAssigned());
			Assert.Equal(MaterialType.PyroBanner, seats[6, i].GetSeatData().GetMaterial().GetMaterialType());
		}
		editor.MaterialButtonUI();
		Player.Frame();
		// With the pyro banner placed, the FlareColor and SmokeCan material buttons are expected
		// to read 4 and 14.
		Assert.Equal("4", Array.Find(editor.leftColumnMaterials.GetComponentsInChildren<MaterialButton>(), b => b.materialType == MaterialType.FlareColor).GetComponentInChildren<Text>().text);
		Assert.Equal("14", Array.Find(editor.leftColumnMaterials.GetComponentsInChildren<MaterialButton>(), b => b.materialType == MaterialType.SmokeCan).GetComponentInChildren<Text>().text);
		editor.MaterialButtonUI();

		editor.BannerButtonUI();
		Player.Frame();
		RailingTabs(editor)[1].Click();
		editor.BannerButtonUI();
		// With an X1 on the top railing, clicking seat (6, 3) selects the pyro banner and lights
		// the row through seat 17. Choosing None then removes only that bottom banner, freeing the
		// row's materials but keeping its fans.
		PickBanner(editor, BannerType.X1, 0);
		seats[6, 3].SeatClicked();
		Assert.Equal(ColorDataManager.BANNER_SELECTED_COLOR, seats[6, 17].GetComponent<Image>().color);
		editor.BannerButtonUI();
		Player.Frame();
		Array.Find(editor.leftColumnBanners.GetComponentsInChildren<BannerButton>(), b => b.bannerType == BannerType.None).BannerClicked();
		Assert.Empty(editor.standManager.GetRailingData(false).GetBanners());
		Assert.Single(editor.standManager.GetRailingData(true).GetBanners());
		Assert.Equal(MaterialType.None, seats[6, 8].GetSeatData().GetMaterial().GetMaterialType());
		Assert.True(seats[6, 8].IsCharacterAssigned());
	}
}
