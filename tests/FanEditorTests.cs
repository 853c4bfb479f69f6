/*
 * Checks the fan editor as reached from the stand editor. Choosing garments and variants changes
 * the character model, and colours apply to both the garment and its left-column item. Save writes
 * the CharacterData and returns with the seat selection kept, while Cancel leaves stored data
 * unchanged. The second test covers variant deletion, where removing the last variant restores the
 * character's preset. Each step reopens the editor through OpenFanEditor, so the stand editor's
 * seats, character list and variant Edit buttons are part of every path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FanEditorTests : GameTest
{
	/// <summary>From the stand editor, with two seats selected, opens the fan editor on a character's variant.</summary>
	FanEditor OpenFanEditor(int character, int variant)
	{
		// Seats (0, 0) and (1, 1) are selected first so the return to the stand editor can be
		// checked for a kept selection. Three frames let the scene switch finish.
		StandEditor editor = OpenStandEditor(StandSize.X162);
		editor.standManager.GetSeats()[0, 0].SeatClicked();
		editor.standManager.GetSeats()[1, 1].SeatClicked();
		editor.CharacterButtonUI();
		Player.Frame();
		StandEditor.GetColumnChild(editor.leftColumnCharacters, character).GetComponent<CharacterButton>().CharacterClicked();
		StandEditor.GetColumnChild(editor.rightColumnCharacters, variant).transform.Find("Edit").GetComponent<EditButton>().Clicked();
		Player.Frame(3);
		Assert.Equal(Scenes.FanEditor, ActiveScene);
		return FanEditor;
	}

	/// <summary>
	/// Finds a garment button by object name; returns null when none matches.
	/// </summary>
	static GarmentButton Garment(GameObject column, string name)
	{
		return Array.Find(column.GetComponentsInChildren<GarmentButton>(), b => b.name == name);
	}

	/// <summary>
	/// Names of the right column's variant buttons, in child order.
	/// </summary>
	static string[] Variants(FanEditor editor)
	{
		return Array.ConvertAll(editor.rightColumn.GetComponentsInChildren<GarmentButton>(), b => b.name);
	}

	/// <summary>
	/// Part types of a garment's layers, in stored order.
	/// </summary>
	static List<BodyPartType> Layers(CharacterData data, BodyPartType garment)
	{
		return data.GetGarment(garment).GetLayers().ConvertAll(l => l.GetPartType());
	}

	[Fact]
	public void AFanIsDressedColouredAndKept()
	{
		FanEditor editor = OpenFanEditor(2, 0);
		// The model is found by the name Character; character 2 starts with a shadow and
		// ScarfHorizontal.
		Character model = GameObject.Find("Character").GetComponent<Character>();
		Assert.Equal(2, model.GetCharacterNumber());
		Assert.NotNull(model.transform.Find("Shadow"));
		Assert.NotNull(model.transform.Find("ScarfHorizontal"));

		Garment(editor.leftColumn, "Scarf").GarmentClicked();
		// Scarf offers None and three Scarf variants. The fourth swaps ScarfHorizontal for
		// ScarfVertical and shows the colour columns with column 1 active.
		Assert.Equal(new[] { "None", "Scarf", "Scarf", "Scarf" }, Variants(editor));
		Player.Frame();
		editor.rightColumn.GetComponentsInChildren<GarmentButton>()[3].GarmentClicked();
		Player.Frame();
		Assert.NotNull(model.transform.Find("ScarfVertical"));
		Assert.Null(model.transform.Find("ScarfHorizontal"));
		Assert.True(editor.colorColumns.gameObject.activeSelf);
		Assert.True(editor.colorColumns.transform.GetChild(1).gameObject.activeSelf);
		// Green from column 0 tints both the model's Scarf sprite and the Scarf item in the left
		// column.
		Array.Find(editor.colorColumns.transform.GetChild(0).GetComponentsInChildren<ColorButton>(), b => b.GetColor() == ColorDataManager.GREEN).Click();
		Player.Frame();
		Assert.Equal(ColorDataManager.GREEN, model.transform.Find("Scarf").GetComponent<SpriteRenderer>().color);
		Assert.Equal(ColorDataManager.GREEN, Garment(editor.leftColumn, "Scarf").GetComponent<Image>().color);

		Garment(editor.leftColumn, "Shirt").GarmentClicked();
		Assert.Equal(new[] { "Shirt", "ShirtDetailPlain", "Shirt", "Shirt" }, Variants(editor));
		// Play runs the model's animator at speed 1.
		editor.Play();
		Assert.Equal(1f, model.GetComponentInChildren<Animator>().speed);
		editor.Save();
		Player.Frame(2);
		Assert.Equal(Scenes.StandEditor, ActiveScene);
		// After Save, seat (1, 1) is still selected and the character variants column is open.
		Assert.Equal(ColorDataManager.SEAT_SELECTED_COLOR, Editor.standManager.GetSeats()[1, 1].GetComponent<Image>().color);
		Assert.True(Editor.rightColumnCharacters.activeSelf);
		CharacterData saved = new CharacterDataManager().GetCharacterData(2, 0);
		// The saved scarf keeps three layers, Scarf, ScarfVertical and ScarfShadow, with green on
		// the first.
		Assert.Equal(new List<BodyPartType> { BodyPartType.Scarf, BodyPartType.ScarfVertical, BodyPartType.ScarfShadow }, Layers(saved, BodyPartType.Scarf));
		Assert.Equal(ColorDataManager.GREEN, saved.GetGarment(BodyPartType.Scarf).GetLayers()[0].GetColor());

		editor = OpenFanEditor(2, 0);
		Garment(editor.leftColumn, "Scarf").GarmentClicked();
		Player.Frame();
		// Choosing None and then cancelling leaves all three scarf layers stored.
		editor.rightColumn.GetComponentsInChildren<GarmentButton>()[0].GarmentClicked();
		editor.Cancel();
		Player.Frame();
		Assert.Equal(3, Layers(new CharacterDataManager().GetCharacterData(2, 0), BodyPartType.Scarf).Count);
	}

	[Fact]
	public void DeletingTheLastVariantPutsThePresetBack()
	{
		StandEditor stand = OpenStandEditor(StandSize.X162);
		// AddCharacter(3) gives character 3 a variant at index 1, which is then edited and saved
		// with an empty hat.
		stand.AddCharacter(3);
		FanEditor editor = OpenFanEditor(3, 1);
		Garment(editor.leftColumn, "Hat").GarmentClicked();
		Player.Frame();
		editor.rightColumn.GetComponentsInChildren<GarmentButton>()[0].GarmentClicked();
		editor.Save();
		Player.Frame();
		Assert.True(new CharacterDataManager().GetCharacterData(3, 1).GetGarment(BodyPartType.Hat).IsEmpty());

		// Deleting variant 1 leaves one variant. Deleting that last one still leaves one, holding
		// the preset Hat and HatShadow layers.
		OpenFanEditor(3, 1).Delete();
		Player.Frame();
		Assert.Single(new CharacterDataManager().GetCharacterDataList(3));
		OpenFanEditor(3, 0).Delete();
		Player.Frame();
		List<CharacterData> variants = new CharacterDataManager().GetCharacterDataList(3);
		Assert.Single(variants);
		Assert.Equal(new List<BodyPartType> { BodyPartType.Hat, BodyPartType.HatShadow }, Layers(variants[0], BodyPartType.Hat));
	}
}
