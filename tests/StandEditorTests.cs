/*
 * Covers seat selection, fan assignment, stand tabs, clearing, play and navigation in the stand
 * editor. Each test checks both the seats on screen and the staged tifo that TifoDataManager reads
 * back. A seat's letter is the visible trace of its fan: character 1 shows A, 2 shows B, 3 shows
 * C, and no fan shows an empty text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StandEditorTests : GameTest
{
	static string Letter(Seat seat)
	{
		return seat.transform.GetChild(0).GetComponent<Text>().text;
	}

	[Fact]
	public void FansGoOnTheSelectedSeats()
	{
		StandEditor editor = OpenStandEditor(StandSize.X162);
		Seat[,] seats = editor.standManager.GetSeats();
		Seat control = editor.standManager.ControlSeat;
		// The control seat names the next action. It shows "NONE" while a seat is selected, and
		// "ALL" when none is, where a tap selects every seat, as corner seat [8,17] shows.
		seats[0, 0].SeatClicked();
		Assert.Equal(ColorDataManager.SEAT_SELECTED_COLOR, seats[0, 0].GetComponent<Image>().color);
		Assert.Equal("NONE", Letter(control));
		Assert.True(editor.characterButton.interactable);
		seats[0, 0].SeatClicked();
		Assert.Equal(ColorDataManager.SEAT_DEFAULT_COLOR, seats[0, 0].GetComponent<Image>().color);
		Assert.Equal("ALL", Letter(control));
		Assert.False(editor.characterButton.interactable);

		control.ControlSeatClicked();
		Assert.Equal(ColorDataManager.SEAT_SELECTED_COLOR, seats[8, 17].GetComponent<Image>().color);
		control.ControlSeatClicked();
		Assert.Equal(ColorDataManager.SEAT_DEFAULT_COLOR, seats[8, 17].GetComponent<Image>().color);

		seats[0, 0].SeatClicked();
		seats[1, 2].SeatClicked();
		// CharacterButtonUI opens the left column, and choosing a character opens the right one. A
		// variant then fills both selected seats with B, clears the selection and closes the menu.
		editor.CharacterButtonUI();
		Assert.True(editor.leftColumnCharacters.activeSelf);
		Item<CharacterButton>(editor.leftColumnCharacters, 2).CharacterClicked();
		Assert.True(editor.rightColumnCharacters.activeSelf);
		Item<CharacterButton>(editor.rightColumnCharacters, 0).CharacterClicked();
		Assert.Equal("B", Letter(seats[0, 0]));
		Assert.Equal("B", Letter(seats[1, 2]));
		Assert.Equal(ColorDataManager.SEAT_DEFAULT_COLOR, seats[1, 2].GetComponent<Image>().color);
		Assert.False(editor.leftColumnCharacters.activeSelf);
		Assert.Equal("ALL", Letter(control));

		seats[4, 4].SeatClicked();
		editor.CharacterButtonUI();
		// The random button picks one of the four fans. Character 0 removes the fan and empties
		// the letter.
		editor.RandomCharacterButton();
		Assert.Contains(Letter(seats[4, 4]), new[] { "A", "B", "C", "D" });
		seats[0, 0].SeatClicked();
		editor.CharacterButtonUI();
		Item<CharacterButton>(editor.leftColumnCharacters, 0).CharacterClicked();
		Assert.Equal("", Letter(seats[0, 0]));

		seats[3, 3].SeatClicked();
		editor.CharacterButtonUI();
		Item<CharacterButton>(editor.leftColumnCharacters, 1).CharacterClicked();
		// Four additions give character 1 five variants, and the add button is gone at that count.
		for (int i = 0; i < 4; i++)
		{
			editor.rightColumnCharacters.GetComponentInChildren<AddCharacterButton>().AddCharacter();
			Player.Frame();
		}
		Assert.Equal(5, editor.rightColumnCharacters.GetComponentsInChildren<CharacterButton>().Length);
		Assert.Null(editor.rightColumnCharacters.GetComponentInChildren<AddCharacterButton>());

		// Back saves the stand: seat [1,2] keeps character 2, seat [0,0] has no fan, and character
		// 1 keeps its five variants.
		editor.Back();
		TifoData staged = new TifoDataManager(false).GetStagedTifo(StandSize.X162);
		Assert.Equal(2, staged.GetSeatData()[1, 2].GetCharacter().GetCharacterNumber());
		Assert.False(staged.GetSeatData()[0, 0].GetCharacter().IsAssigned());
		Assert.Equal(5, new CharacterDataManager().GetCharacterDataList(1).Count);
	}

	void PlaceFan(StandEditor editor, Seat seat, int character)
	{
		// Selects one seat and gives it the character at that left index with its first variant.
		seat.SeatClicked();
		editor.CharacterButtonUI();
		Item<CharacterButton>(editor.leftColumnCharacters, character).CharacterClicked();
		Item<CharacterButton>(editor.rightColumnCharacters, 0).CharacterClicked();
	}

	[Fact]
	public void TheStandClearsSwitchesPlaysAndKeepsItsState()
	{
		LaterLaunch();
		StartServices();
		StandEditor editor = OpenStandEditor(StandSize.X162);
		PlaceFan(editor, editor.standManager.GetSeats()[2, 5], 3);
		// The fan, a banner and speed index 2 are set; the chosen speed shows yellow and the
		// others white. Changing to tab 0 stages the 162 stand with character 3, X1_50 and one
		// banner, and shows the 6 by 15 stand with no top railing.
		editor.CustomBannerClicked(BannerType.X4, 1, 0);
		editor.AnimSpeedButtonUI();
		editor.SetAnimationSpeed(2);
		Transform speeds = editor.leftColumnAnimSpeed.transform.GetChild(0);
		Assert.Equal(ColorDataManager.YELLOW, speeds.GetChild(2).GetComponentInChildren<Text>().color);
		Assert.Equal(ColorDataManager.WHITE, speeds.GetChild(0).GetComponentInChildren<Text>().color);

		editor.standTabs.StandTabButtonTapped(0);
		Assert.Equal(6, editor.standManager.GetSeats().GetLength(0));
		Assert.Equal(15, editor.standManager.GetSeats().GetLength(1));
		Assert.Null(editor.standManager.transform.GetChild(editor.standManager.transform.childCount - 1).Find("Railing Top"));
		TifoData staged = new TifoDataManager(false).GetStagedTifo(StandSize.X162);
		Assert.Equal(3, staged.GetSeatData()[2, 5].GetCharacter().GetCharacterNumber());
		Assert.Equal(AnimationSpeed.X1_50, staged.GetAnimSpeed());
		Assert.Single(staged.GetRailingData(false).GetBanners());
		Player.Frame();
		// Going back to tab 1 rebuilds the seats, so they are fetched again.
		editor.standTabs.StandTabButtonTapped(1);
		Player.Frame();
		Seat[,] seats = editor.standManager.GetSeats();
		Assert.Equal("C", Letter(seats[2, 5]));

		// Clear asks first: cancel keeps the fan and confirm empties the seat. Back then stages
		// the stand with no banner and speed back to X1.
		editor.Clear();
		Assert.True(editor.confirmPopUp.activeSelf);
		editor.CancelClear();
		Assert.Equal("C", Letter(seats[2, 5]));
		editor.Clear();
		editor.ConfirmClear();
		Assert.False(editor.confirmPopUp.activeSelf);
		Assert.Equal("", Letter(seats[2, 5]));
		editor.Back();
		Player.Frame();
		Assert.Equal(Scenes.MainMenu, ActiveScene);
		staged = new TifoDataManager(false).GetStagedTifo(StandSize.X162);
		Assert.False(staged.GetSeatData()[2, 5].GetCharacter().IsAssigned());
		Assert.Empty(staged.GetRailingData(false).GetBanners());
		Assert.Equal(AnimationSpeed.X1, staged.GetAnimSpeed());

		// Play goes through the loading screen to the view for that stand, loaded additively. An
		// ad shows on the third preview and not again on the fourth.
		for (int preview = 1; preview <= 4; preview++)
		{
			StandEditor previewEditor = OpenStandEditor(preview == 2 ? StandSize.X90 : StandSize.X162);
			SceneLoads.Clear();
			previewEditor.Play();
			Player.Frame(2);
			Assert.Equal(new[] { Scenes.LoadingScreen + " Single", (preview == 2 ? Scenes.TifoViewX90 : Scenes.TifoViewX162) + " Additive" }, SceneLoads);
			Assert.Equal(preview >= 3 ? 1 : 0, UnityEngine.Advertisements.Advertisement.ShownCount);
		}

		// Back from the search returns to the editor it came from. Inactive runs the handler
		// without building the search scene.
		OpenStandEditor(StandSize.X162).TifosTVButton();
		Player.Frame();
		Assert.Equal(Scenes.TifoSearch, ActiveScene);
		Inactive<TifoSearch>().Back();
		Player.Frame(2);
		Assert.Equal(Scenes.StandEditor, ActiveScene);
	}

	[Fact]
	public void ComingBackFromTheStoreRestoresTheSelectionAndMenu()
	{
		// UnavailableItemClicked opens the store. Coming back builds a new editor, so the Editor
		// field is read instead of the old local. The selection and the open variant column are
		// restored, and one tap fills both seats.
		StandEditor editor = OpenStandEditor(StandSize.X162);
		Seat[,] seats = editor.standManager.GetSeats();
		seats[1, 1].SeatClicked();
		seats[3, 4].SeatClicked();
		editor.CharacterButtonUI();
		Item<CharacterButton>(editor.leftColumnCharacters, 2).CharacterClicked();
		editor.UnavailableItemClicked();
		Player.Frame();
		Assert.Equal(Scenes.Store, ActiveScene);
		Inactive<Store>().Back();
		Player.Frame(2);
		seats = Editor.standManager.GetSeats();
		Assert.Equal(ColorDataManager.SEAT_SELECTED_COLOR, seats[3, 4].GetComponent<Image>().color);
		Assert.True(Editor.rightColumnCharacters.activeSelf);
		Item<CharacterButton>(Editor.rightColumnCharacters, 0).CharacterClicked();
		Assert.Equal("B", Letter(seats[1, 1]));
		Assert.Equal("B", Letter(seats[3, 4]));

		// Reopening the editor directly, not from the store, keeps no selection and leaves the
		// menu closed.
		seats[0, 0].SeatClicked();
		Editor.UnavailableItemClicked();
		Player.Frame();
		seats = OpenStandEditor(StandSize.X162).standManager.GetSeats();
		Assert.Equal(ColorDataManager.SEAT_DEFAULT_COLOR, seats[0, 0].GetComponent<Image>().color);
		Assert.False(Editor.leftColumnCharacters.activeSelf);
	}
}
