/*
 * Drives the banner editor end to end. It opens the editor either from a stand editor's variant
 * Edit button or after BannerEditor.SetBannerParameters. It then changes colours, text, font and
 * text effect through the editor's own controls and checks the preview, the saved BannerData and
 * the stand editor it returns to. The helpers reach into the built hierarchy by child index, so
 * they depend on the layout EditorScenes gives the preview area and the colour columns. The first
 * test's steps share saved state in order: the later Cancel check reads the text that the earlier
 * Save stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BannerEditorTests : GameTest
{
	/// <summary>
	/// Loads the banner editor scene and waits two frames before handing back the editor, so its
	/// start-up has run before the preview or controls are read.
	/// </summary>
	BannerEditor OpenBannerEditor()
	{
		Scenes.LoadScene(Scenes.BannerEditor);
		Player.Frame(2);
		return BannerEditor;
	}

	/// <summary>
	/// The built preview is expected as the first child of the preview area. Its children are the
	/// coloured stripes, and its Text component carries the lettering.
	/// </summary>
	static GameObject Preview(BannerEditor editor)
	{
		return editor.bannerPreviewArea.transform.GetChild(0).gameObject;
	}

	/// <summary>
	/// Colour buttons of one column. The ColorColumns root holds its five columns before the
	/// separators, so index 3 is the fourth column, not a separator.
	/// </summary>
	static ColorButton[] Buttons(ColorColumns columns, int column)
	{
		return columns.transform.GetChild(column).GetComponentsInChildren<ColorButton>();
	}

	[Fact]
	public void ABannerIsColouredWrittenStyledAndSaved()
	{
		BannerEditor editor = OpenBannerEditor();
		// With no parameters set, the editor opens on the prefab named X9 Banner 3, with a
		// 17-character text limit.
		Assert.Equal("X9 Banner 3(Clone)", Preview(editor).name);
		Assert.Equal(17, editor.inputField.characterLimit);

		StandEditor stand = OpenStandEditor(StandSize.X162);
		stand.BannerButtonUI();
		Player.Frame();
		Array.Find(stand.leftColumnBanners.GetComponentsInChildren<BannerButton>(), b => b.bannerType == BannerType.X17).BannerClicked();
		Player.Frame();
		// Edit on the middle-column X17 variant 1 sets up the banner editor for that banner before
		// the scene is loaded.
		Array.Find(stand.middleColumnBanners.GetComponentsInChildren<BannerButton>(), b => b.subBannerIndex == 1).transform.Find("Edit").GetComponent<EditButton>().Clicked();
		editor = OpenBannerEditor();
		Assert.Equal("X17 Banner(Clone)", Preview(editor).name);
		ColorColumns columns = editor.colorColumns;
		// That variant starts on text effect 1, which shows the fourth colour column; effect 0
		// hides it.
		Assert.Equal(1, editor.textEffectDropdown.value);
		Assert.True(columns.transform.GetChild(3).gameObject.activeSelf);
		editor.textEffectDropdown.value = 0;
		Assert.False(columns.transform.GetChild(3).gameObject.activeSelf);
		// Column 0 feeds the preview's second stripe and column 1 its first, as the asserts below
		// show; column 2 colours the text.
		ColorIn(columns, 0, ColorDataManager.RED).Click();
		ColorIn(columns, 1, ColorDataManager.GREEN).Click();
		ColorIn(columns, 2, ColorDataManager.BLACK).Click();
		Assert.Equal(ColorDataManager.GREEN, Preview(editor).transform.GetChild(0).GetComponent<SpriteRenderer>().color);
		Assert.Equal(ColorDataManager.RED, Preview(editor).transform.GetChild(1).GetComponent<SpriteRenderer>().color);

		// The 36-character input is cut to its first 26 characters, which is as much as this X17
		// banner keeps.
		editor.inputField.Type("CURVA NORD FOREVER AND EVER AND EVER");
		Text text = Preview(editor).GetComponentInChildren<Text>();
		Assert.Equal("CURVA NORD FOREVER AND EVE", text.text);
		Assert.Equal(ColorDataManager.BLACK, text.color);
		// Font option 2 maps to JFRockSolid. Effect 1 adds an Outline to the text and shows the
		// fourth column again.
		editor.fontDropdown.value = 2;
		Assert.Equal("Banner Fonts/JFRockSolid", text.font.name);
		editor.textEffectDropdown.value = 1;
		Assert.NotNull(text.GetComponent<Outline>());
		Assert.True(columns.transform.GetChild(3).gameObject.activeSelf);
		// Effect 3 swaps the Outline for a "Text Fill" child and is saved as HorizontalStripes.
		editor.textEffectDropdown.value = 3;
		Assert.Null(text.GetComponent<Outline>());
		Assert.NotNull(text.transform.Find("Text Fill"));
		// Save writes the banner and returns to the stand editor; two frames let the scene switch
		// finish before data is read.
		editor.Save();
		Player.Frame(2);

		BannerData saved = new BannerDataManager().GetBannerData(BannerType.X17, 1, 0);
		Assert.Equal("CURVA NORD FOREVER AND EVE", saved.GetText());
		Assert.Equal(BannerFont.JFRockSolid, saved.GetBannerFont());
		Assert.Equal(BannerTextEffect.HorizontalStripes, saved.GetBannerTextEffect());
		// Colours are saved in stripe order: green, red, then the black text colour. The list
		// holds four entries, one more than were picked here.
		Assert.Equal(new[] { ColorDataManager.GREEN, ColorDataManager.RED, ColorDataManager.BLACK }, saved.GetColors().GetRange(0, 3));
		Assert.Equal(4, saved.GetColors().Count);
		Assert.Equal(Scenes.StandEditor, ActiveScene);
		Player.Frame();
		// Back in the stand editor, the variant's button shows the first saved colour and its Text
		// child.
		BannerButton button = Array.Find(Editor.middleColumnBanners.GetComponentsInChildren<BannerButton>(), b => b.subBannerIndex == 1);
		Assert.Equal(ColorDataManager.GREEN, button.GetComponent<Image>().color);
		Assert.True(button.transform.Find("Text").gameObject.activeSelf);

		// Reopening the same banner, typing and changing the effect, then cancelling, leaves the
		// saved text untouched.
		BannerEditor.SetBannerParameters(BannerType.X17, 1);
		editor = OpenBannerEditor();
		editor.inputField.Type("OTHER");
		editor.textEffectDropdown.value = 0;
		editor.Cancel();
		Player.Frame();
		Assert.Equal("CURVA NORD FOREVER AND EVE", new BannerDataManager().GetBannerData(BannerType.X17, 1, 0).GetText());

		// Controls differ per type: X1 hides text input and font, Pyro takes 22 characters but has
		// no text effect dropdown, and X4 allows 6 characters.
		BannerEditor.SetBannerParameters(BannerType.X1, 2);
		editor = OpenBannerEditor();
		Assert.False(editor.inputField.gameObject.activeSelf);
		Assert.False(editor.fontDropdown.gameObject.activeSelf);
		BannerEditor.SetBannerParameters(BannerType.Pyro, 0);
		editor = OpenBannerEditor();
		Assert.True(editor.inputField.gameObject.activeSelf);
		Assert.Equal(22, editor.inputField.characterLimit);
		Assert.False(editor.textEffectDropdown.gameObject.activeSelf);
		BannerEditor.SetBannerParameters(BannerType.X4, 0);
		Assert.Equal(6, OpenBannerEditor().inputField.characterLimit);
	}

	[Fact]
	public void ThePaletteAddsEditsAndAppliesColours()
	{
		// Opening on X9 variant 0 gives column 0 its seven initial buttons, the first of which
		// opens the picker.
		BannerEditor.SetBannerParameters(BannerType.X9, 0);
		BannerEditor editor = OpenBannerEditor();
		ColorColumns columns = editor.colorColumns;
		Assert.Equal(7, Buttons(columns, 0).Length);
		Buttons(columns, 0)[0].Click();
		Color offered = columns.colorPicker.CurrentColor;
		Assert.True(columns.colorPicker.gameObject.activeSelf);
		// Mathf.Clamp(r, g, 1) is r raised to at least g, so this holds when red, green or blue
		// reaches 0.5. For example, r = 0.2 and g = 0.7 give 0.7 and pass.
		Assert.True(Mathf.Clamp(offered.r, offered.g, 1f) >= 0.5f || offered.b >= 0.5f);
		Color mine = new Color(0.2f, 0.6f, 0.9f);
		// OnPickerColorChanged is called directly to push the picker's colour into the first
		// stripe while the picker is still open.
		columns.colorPicker.CurrentColor = mine;
		columns.OnPickerColorChanged();
		SpriteRenderer stripe = Preview(editor).transform.GetChild(0).GetComponent<SpriteRenderer>();
		Assert.Equal(mine, stripe.color);
		// Confirming closes the picker and stores the colour first in ColorDataManager's list.
		// Column 0 grows to eight buttons, and the colour appears at index 1 of column 1.
		columns.ColorPicked();
		Assert.False(columns.colorPicker.gameObject.activeSelf);
		Assert.Equal(mine, new ColorDataManager().GetColors()[0]);
		Assert.Equal(8, Buttons(columns, 0).Length);
		Assert.Equal(mine, Buttons(columns, 1)[1].GetColor());

		// Three more adds are expected to leave 10 buttons, with the first custom colour pushed
		// back to index 3.
		for (int i = 0; i < 3; i++)
		{
			Buttons(columns, 0)[0].Click();
			columns.ColorPicked();
		}
		Assert.Equal(10, Buttons(columns, 0).Length);
		Assert.Equal(mine, Buttons(columns, 0)[3].GetColor());

		// In edit mode, a click on a custom colour opens the picker on that colour. Confirming
		// overwrites it both in storage and on the button at the same index.
		columns.EditColors();
		Buttons(columns, 0)[3].Click();
		Assert.Equal(mine, columns.colorPicker.CurrentColor);
		Color changed = new Color(0.9f, 0.1f, 0.4f);
		columns.colorPicker.CurrentColor = changed;
		columns.ColorPicked();
		Assert.Equal(changed, new ColorDataManager().GetColors()[3]);
		Assert.Equal(changed, Buttons(columns, 0)[3].GetColor());

		// A plain click on the edited button applies its new colour, replacing the yellow on the
		// stripe.
		ColorIn(columns, 0, ColorDataManager.YELLOW).Click();
		Assert.Equal(ColorDataManager.YELLOW, stripe.color);
		Buttons(columns, 0)[3].Click();
		Assert.Equal(changed, stripe.color);
	}
}
