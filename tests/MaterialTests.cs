/*
 * Drives the stand editor's material menus the way a player taps them, and checks which seats take
 * materials, the stock count for each material, colour editing, and how buying the pack unlocks
 * variants and raises stock. Fans go on seats first. A generic material is then chosen in the left
 * column and a variant in the middle column, and both are given to the selected seats. The helpers
 * run a frame between taps, so each menu change has been processed before the next button is
 * looked up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MaterialTests : GameTest
{
	static MaterialButton Generic(StandEditor editor, MaterialType type)
	{
		// Finds the button by its index in StandEditor.availableMaterials, so it relies on the
		// left column listing materials in that array's order.
		return Item<MaterialButton>(editor.leftColumnMaterials, Array.IndexOf(StandEditor.availableMaterials, type));
	}

	/// <summary>Puts fan 1 on the seats of a row, from the first to the count-th.</summary>
	static List<Seat> Fans(StandEditor editor, int row, int count)
	{
		List<Seat> seats = new List<Seat>();
		for (int i = 0; i < count; i++)
		{
			Seat seat = editor.standManager.GetSeats()[row, i];
			seat.SeatClicked();
			seats.Add(seat);
		}
		// Choosing left entry 1 and then right entry 0 gives every selected seat the same fan,
		// which shows the letter "A".
		editor.CharacterButtonUI();
		StandEditor.GetColumnChild(editor.leftColumnCharacters, 1).GetComponent<CharacterButton>().CharacterClicked();
		StandEditor.GetColumnChild(editor.rightColumnCharacters, 0).GetComponent<CharacterButton>().CharacterClicked();
		return seats;
	}

	static void Give(StandEditor editor, List<Seat> seats, MaterialType type, int variant)
	{
		// Each seat is clicked again to select it. The material menu is then opened, and the
		// generic type and the middle-column variant at that index are chosen.
		seats.ForEach(seat => seat.SeatClicked());
		editor.MaterialButtonUI();
		Player.Frame();
		Generic(editor, type).MaterialClicked();
		Player.Frame();
		Item<MaterialButton>(editor.middleColumnMaterials, variant).MaterialClicked();
	}

	static MaterialType Shown(Seat seat)
	{
		// Child 0 of a seat holds its letter Text. A given material appears as child 1 carrying a
		// MaterialButton, so a seat with one child reports None.
		return seat.transform.childCount > 1 ? seat.transform.GetChild(1).GetComponent<MaterialButton>().materialType : MaterialType.None;
	}

	static string Stock(StandEditor editor, MaterialType type)
	{
		editor.MaterialButtonUI();
		Player.Frame();
		string stock = Generic(editor, type).GetComponentInChildren<Text>().text;
		// The second MaterialButtonUI call closes the menu again, so the next helper starts from a
		// closed menu.
		editor.MaterialButtonUI();
		Player.Frame();
		return stock;
	}

	[Fact]
	public void MaterialsGoOnSeatsWithFans()
	{
		StandEditor editor = OpenStandEditor(StandSize.X162);
		List<Seat> seats = Fans(editor, 0, 3);
		Seat empty = editor.standManager.GetSeats()[1, 0];
		// With a fan seat selected the material button is enabled. Adding the empty seat [1,0]
		// disables it. The next two clicks undo this trial selection.
		seats[0].SeatClicked();
		Assert.True(editor.materialButton.interactable);
		empty.SeatClicked();
		Assert.False(editor.materialButton.interactable);
		empty.SeatClicked();
		seats[0].SeatClicked();

		// Only the first two seats get scarf variant 1. A seat showing a material has an empty
		// letter text, and seat 2 stays without a material.
		seats.GetRange(0, 2).ForEach(seat => seat.SeatClicked());
		editor.MaterialButtonUI();
		Player.Frame();
		Generic(editor, MaterialType.Scarf).MaterialClicked();
		Player.Frame();
		Assert.True(editor.middleColumnMaterials.activeSelf);
		Assert.Equal(4, editor.middleColumnMaterials.GetComponentsInChildren<MaterialButton>().Length);
		Item<MaterialButton>(editor.middleColumnMaterials, 1).MaterialClicked();
		Player.Frame();
		Assert.Equal(MaterialType.Scarf, Shown(seats[0]));
		Assert.Equal("", seats[1].transform.GetChild(0).GetComponent<Text>().text);
		Assert.Equal(MaterialType.None, Shown(seats[2]));

		seats[0].SeatClicked();
		editor.MaterialButtonUI();
		Player.Frame();
		// Picking None in the generic column removes the scarf, and the letter "A" comes back.
		Generic(editor, MaterialType.None).MaterialClicked();
		Player.Frame();
		Player.Frame();
		Assert.Equal(MaterialType.None, Shown(seats[0]));
		Assert.Equal("A", seats[0].transform.GetChild(0).GetComponent<Text>().text);

		seats[2].SeatClicked();
		editor.MaterialButtonUI();
		Player.Frame();
		// The random button gives seat 2 some material. After Cardboard is chosen, the random
		// variant button keeps the type as Cardboard.
		editor.RandomMaterialButton();
		Player.Frame();
		Assert.NotEqual(MaterialType.None, Shown(seats[2]));
		seats[2].SeatClicked();
		editor.MaterialButtonUI();
		Player.Frame();
		Generic(editor, MaterialType.Cardboard).MaterialClicked();
		Player.Frame();
		editor.RandomSubMaterialButton();
		Player.Frame();
		Assert.Equal(MaterialType.Cardboard, Shown(seats[2]));

		seats[2].SeatClicked();
		editor.MaterialButtonUI();
		Player.Frame();
		Generic(editor, MaterialType.Scarf).MaterialClicked();
		Player.Frame();
		// Scarf variant 3 is locked before the pack is bought: it shows Buy instead of Edit, and
		// tapping it opens the store.
		MaterialButton tricolor = Item<MaterialButton>(editor.middleColumnMaterials, 3);
		Assert.True(tricolor.transform.Find("Buy").gameObject.activeSelf);
		Assert.False(tricolor.transform.Find("Edit").gameObject.activeSelf);
		tricolor.MaterialClicked();
		Player.Frame();
		Assert.Equal(Scenes.Store, ActiveScene);

		// BuyPack starts a new run, so the editor is reopened and the menu rebuilt before variant
		// 3 is checked again.
		BuyPack();
		editor = OpenStandEditor(StandSize.X162);
		editor.MaterialButtonUI();
		Player.Frame();
		Generic(editor, MaterialType.Scarf).MaterialClicked();
		Player.Frame();
		tricolor = Item<MaterialButton>(editor.middleColumnMaterials, 3);
		Assert.False(tricolor.transform.Find("Buy").gameObject.activeSelf);
		Assert.True(tricolor.transform.Find("Edit").gameObject.activeSelf);
	}

	[Fact]
	public void StockLimitsFlaresSmokeCansFlagsAndHandBanners()
	{
		StandEditor editor = OpenStandEditor(StandSize.X162);
		// On the 162 stand the starting stock is 10 flares, 10 smoke cans, 100 small flags and 18
		// hand banners.
		Assert.Equal("10", Stock(editor, MaterialType.FlareColor));
		Assert.Equal("10", Stock(editor, MaterialType.SmokeCan));
		Assert.Equal("100", Stock(editor, MaterialType.SmallFlag));
		Assert.Equal("18", Stock(editor, MaterialType.HandBanner));

		List<Seat> seats = Fans(editor, 0, 12);
		// Twelve fans ask for flares but only ten are in stock. Seats 0–9 take one, seat 10 gets
		// none, seat 11 is left unselected, the stock reads 0 and the flare button shows Buy.
		Give(editor, seats, MaterialType.FlareColor, 0);
		Player.Frame();
		Assert.Equal(MaterialType.FlareColor, Shown(seats[9]));
		Assert.Equal(MaterialType.None, Shown(seats[10]));
		Assert.Equal(ColorDataManager.SEAT_DEFAULT_COLOR, seats[11].GetComponent<Image>().color);
		Assert.Equal("0", Stock(editor, MaterialType.FlareColor));
		editor.MaterialButtonUI();
		Player.Frame();
		Assert.True(Generic(editor, MaterialType.FlareColor).transform.Find("Buy").gameObject.activeSelf);
		editor.MaterialButtonUI();
		Player.Frame();

		// Swapping seat 0's flare for a scarf returns one flare. Giving seat 1 character 0, which
		// removes its fan, returns another, so the stock reads 2.
		Give(editor, seats.GetRange(0, 1), MaterialType.Scarf, 0);
		Assert.Equal("1", Stock(editor, MaterialType.FlareColor));
		seats[1].SeatClicked();
		editor.CharacterButtonUI();
		Item<CharacterButton>(editor.leftColumnCharacters, 0).CharacterClicked();
		Assert.Equal("2", Stock(editor, MaterialType.FlareColor));

		// Each seat spends one unit: 3 smoke cans leave 7, 2 flags leave 98 and 2 hand banners
		// leave 16.
		Give(editor, Fans(editor, 1, 3), MaterialType.SmokeCan, 0);
		Assert.Equal("7", Stock(editor, MaterialType.SmokeCan));
		Give(editor, Fans(editor, 2, 2), MaterialType.SmallFlag, 1);
		Assert.Equal("98", Stock(editor, MaterialType.SmallFlag));
		Give(editor, Fans(editor, 3, 2), MaterialType.HandBanner, 0);
		Assert.Equal("16", Stock(editor, MaterialType.HandBanner));
		editor.standTabs.StandTabButtonTapped(1);
		Assert.Equal("2", Stock(editor, MaterialType.FlareColor));
		// With two flares in stock, seats 10 and 11 come first in the list and take them, so seat
		// 0 keeps its scarf.
		Give(editor, new List<Seat> { seats[10], seats[11], seats[0] }, MaterialType.FlareColor, 0);
		Assert.Equal(MaterialType.Scarf, Shown(seats[0]));

		// On tab 0 the small flag button shows no count text, while the flare button still does.
		editor.standTabs.StandTabButtonTapped(0);
		editor.MaterialButtonUI();
		Player.Frame();
		Assert.False(Generic(editor, MaterialType.SmallFlag).GetComponentInChildren<Text>().enabled);
		Assert.True(Generic(editor, MaterialType.FlareColor).GetComponentInChildren<Text>().enabled);

		BuyPack();
		editor = OpenStandEditor(StandSize.X162);
		// After the pack is bought, the reopened editor reports the raised counts of 8 flares and
		// 15 smoke cans.
		Assert.Equal("8", Stock(editor, MaterialType.FlareColor));
		Assert.Equal("15", Stock(editor, MaterialType.SmokeCan));
	}

	[Fact]
	public void MaterialColoursAreEditedAndKept()
	{
		StandEditor editor = OpenStandEditor(StandSize.X162);
		List<Seat> seats = Fans(editor, 0, 1);
		seats[0].SeatClicked();
		editor.MaterialButtonUI();
		Player.Frame();
		ColorColumns columns = editor.colorColumns;
		Generic(editor, MaterialType.FlareColor).MaterialClicked();
		Player.Frame();
		// Edit on flare variant 0 opens the colour columns. Picking red and then tapping the
		// variant stores yellow, red as that flare's colours.
		Item<MaterialButton>(editor.middleColumnMaterials, 0).transform.Find("Edit").GetComponent<EditButton>().Clicked();
		ColorIn(columns, 0, ColorDataManager.RED).Click();
		Item<MaterialButton>(editor.middleColumnMaterials, 0).MaterialClicked();
		Assert.Equal(new List<Color> { ColorDataManager.YELLOW, ColorDataManager.RED }, new MaterialDataManager().GetMaterialData(MaterialType.FlareColor, 0, 0).GetColors());

		Generic(editor, MaterialType.Scarf).MaterialClicked();
		Player.Frame();
		Item<MaterialButton>(editor.middleColumnMaterials, 1).transform.Find("Edit").GetComponent<EditButton>().Clicked();
		// Scarf variant 1 has two colours, so only columns 0 and 1 are shown. The picks preview on
		// the button at once, but the stored colours stay blue, yellow until the variant is
		// tapped. That tap saves red, green and closes the columns.
		Player.Frame();
		Assert.True(columns.gameObject.activeSelf);
		Assert.True(columns.transform.GetChild(1).gameObject.activeSelf);
		Assert.False(columns.transform.GetChild(2).gameObject.activeSelf);
		ColorIn(columns, 0, ColorDataManager.RED).Click();
		ColorIn(columns, 1, ColorDataManager.GREEN).Click();
		Assert.Equal(ColorDataManager.RED, Item<Image>(editor.middleColumnMaterials, 1).color);
		Assert.Equal(new List<Color> { ColorDataManager.BLUE, ColorDataManager.YELLOW }, new MaterialDataManager().GetMaterialData(MaterialType.Scarf, 1, 0).GetColors());
		Item<MaterialButton>(editor.middleColumnMaterials, 1).MaterialClicked();
		Assert.False(columns.gameObject.activeSelf);
		Assert.Equal(new List<Color> { ColorDataManager.RED, ColorDataManager.GREEN }, new MaterialDataManager().GetMaterialData(MaterialType.Scarf, 1, 0).GetColors());
		Item<MaterialButton>(editor.middleColumnMaterials, 1).transform.Find("Edit").GetComponent<EditButton>().Clicked();
		// With the scarf's Edit still open, switching to the flare and pressing its Edit still
		// shows the columns.
		Generic(editor, MaterialType.FlareColor).MaterialClicked();
		Player.Frame();
		Item<MaterialButton>(editor.middleColumnMaterials, 0).transform.Find("Edit").GetComponent<EditButton>().Clicked();
		Assert.True(columns.gameObject.activeSelf);

		Generic(editor, MaterialType.Scarf).MaterialClicked();
		Player.Frame();
		Item<MaterialButton>(editor.middleColumnMaterials, 1).MaterialClicked();
		// Giving scarf variant 1 to the fan and leaving stages that seat's material with the saved
		// red and green.
		editor.Back();
		MaterialData material = new TifoDataManager(false).GetStagedTifo(StandSize.X162).GetSeatData()[0, 0].GetMaterial();
		Assert.Equal(new List<Color> { ColorDataManager.RED, ColorDataManager.GREEN }, material.GetColors());
	}
}
