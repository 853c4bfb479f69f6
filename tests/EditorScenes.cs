/*
 * Builds the stand, fan and banner editor screens in code and registers factories for the prefabs
 * their scripts load by resource path. Each object gets the name, children, components and fields
 * that the scripts look up. UI and UIChild make every RectTransform object at a fixed 100 by 100
 * size, Column wraps a ScrollRect around a Content child, and the Build methods wire these into
 * the screen scripts' public fields. Prefab factories go through Player.Prefab keyed by path, so
 * the paths formed here must match the ones requested. Child order matters too, since the tests
 * reach many objects by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the stand editor's scene and the prefabs its code loads, with the names, children and
/// fields that the code looks up.
/// </summary>
public static class EditorScenes
{
	/// <summary>
	/// Creates a parentless RectTransform object, adds each listed component in order and sets a
	/// 100 by 100 size.
	/// </summary>
	public static GameObject UI(string name, params Type[] components)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		go.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
		return go;
	}

	/// <summary>
	/// Parenting with worldPositionStays false keeps the child's local 100 by 100 layout instead of
	/// adjusting it to hold its world position.
	/// </summary>
	public static GameObject UIChild(GameObject parent, string name, params Type[] components)
	{
		GameObject go = UI(name, components);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>A scrolling column: its "Content" holds the items, then the given trailing children.</summary>
	public static GameObject Column(GameObject parent, string name, params string[] trailing)
	{
		// Content is always child 0 of the column, which the builders below and the tests rely on
		// when they call GetChild(0). The trailing children, such as "Arrow", go inside Content
		// after any items as Image and Button objects.
		GameObject column = UIChild(parent, name, typeof(ScrollRect));
		GameObject content = UIChild(column, "Content");
		column.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
		foreach (string child in trailing)
		{
			UIChild(content, child, typeof(Image), typeof(Button));
		}
		return column;
	}

	/// <summary>
	/// Registers each stand size, then one button prefab per material and banner variant, the
	/// banner tabs, the shadow, and both forms of every body part for every character.
	/// </summary>
	public static void RegisterStandEditorPrefabs()
	{
		// X90 gets a 17-space bottom railing only; X162 gets 20 spaces on both railings.
		RegisterStand(StandSize.X90, 17, false);
		RegisterStand(StandSize.X162, 20, true);
		Dictionary<string, int> materials = new Dictionary<string, int>
		{
			["None"] = 1, ["Scarf"] = 4, ["PlasticScarf"] = 4, ["Cardboard"] = 2, ["SmallFlag"] = 6,
			["HandBanner"] = 3, ["FlareColor"] = 1, ["SmokeCan"] = 1, ["PyroBanner"] = 1
		};
		foreach (KeyValuePair<string, int> material in materials)
		{
			for (int i = 0; i < material.Value; i++)
			{
				// Paths pluralise the type and number the variant. For example, Scarf with count 4
				// gives "Material Buttons/Scarfs/Scarf Button 00" through "Scarf Button 03".
				string path = "Material Buttons/" + material.Key + "s/" + material.Key + " Button 0" + i;
				// Every dictionary key must be a MaterialType name, since Enum.Parse throws on any
				// other string.
				MaterialType type = (MaterialType)Enum.Parse(typeof(MaterialType), material.Key);
				Player.Prefab(path, () => MaterialButtonPrefab(type, i));
			}
		}
		Dictionary<string, int> banners = new Dictionary<string, int> { ["None"] = 1, ["X1"] = 7, ["X4"] = 7, ["X9"] = 7, ["X17"] = 7, ["Pyro"] = 1 };
		foreach (KeyValuePair<string, int> banner in banners)
		{
			for (int i = 0; i < banner.Value; i++)
			{
				BannerType type = (BannerType)Enum.Parse(typeof(BannerType), banner.Key);
				// Banner buttons follow the same pattern without the plural; X1 with count 7 ends
				// at "Banners/Banner Buttons/X1/X1 Button 06".
				Player.Prefab("Banners/Banner Buttons/" + banner.Key + "/" + banner.Key + " Button 0" + i, () => BannerButtonPrefab(type, i));
			}
		}
		// Tabs are made in Bottom, Top order, each with a Text child holding its name.
		Player.Prefab("Banners/Banner Buttons/Banner Tabs", () =>
		{
			GameObject tabs = UI("Banner Tabs");
			foreach (string tab in new[] { "Bottom", "Top" })
			{
				UIChild(UIChild(tabs, tab, typeof(Image), typeof(Button)), "Text", typeof(Text)).GetComponent<Text>().text = tab;
			}
			return tabs;
		});
		Player.Prefab("shadow/Shadow", () => new GameObject("Shadow", typeof(SpriteRenderer)));
		// Characters are numbered from 1 up to StandEditor.numCharacters inclusive. Each
		// BodyPartType gets two prefabs per character, at the full and non-full paths from
		// CharacterBody.GetBodyPartPath.
		for (int character = 1; character <= StandEditor.numCharacters; character++)
		{
			foreach (BodyPartType part in Enum.GetValues(typeof(BodyPartType)))
			foreach (bool full in new[] { true, false })
			{
				string path = CharacterBody.GetBodyPartPath(character, part.ToString(), full);
				Player.Prefab(path, () =>
				{
					GameObject go = UI(part.ToString(), typeof(Image));
					// The sprite is loaded from the part's path plus " Sprite" when the factory
					// runs.
					go.GetComponent<Image>().sprite = Resources.Load<Sprite>(path + " Sprite");
					return go;
				});
			}
		}
	}

	static void RegisterStand(StandSize size, int railingSpaces, bool hasTopRailing)
	{
		// Seats holds one "Row r" child per unit of dimensions.x, each with dimensions.y seats,
		// and each seat has its own Text child. The control seat, the railings and a Text follow,
		// so Seats is always child 0 of the stand.
		Player.Prefab("Editor Stands/" + size + " Stand", () =>
		{
			GameObject stand = UI(size + " Stand");
			GameObject seats = UIChild(stand, "Seats");
			Vector2 dimensions = TifoData.GetStandDimensions(size);
			for (int row = 0; row < dimensions.x; row++)
			{
				GameObject column = UIChild(seats, "Row " + row);
				for (int seat = 0; seat < dimensions.y; seat++)
				{
					UIChild(UIChild(column, "Seat " + seat, typeof(Image), typeof(Button), typeof(Seat)), "Text", typeof(Text));
				}
			}
			UIChild(UIChild(stand, "Control Seat", typeof(Image), typeof(Button), typeof(Seat)), "Text", typeof(Text));
			Railing(stand, "Railing Bottom", railingSpaces);
			if (hasTopRailing)
			{
				Railing(stand, "Railing Top", railingSpaces);
			}
			UIChild(stand, "Text", typeof(Text));
			return stand;
		});
	}

	/// <summary>
	/// Spaces are added in index order as "Space i", so a space's child index equals its railing
	/// position, which the tests click by.
	/// </summary>
	static void Railing(GameObject stand, string name, int spaces)
	{
		GameObject railing = UIChild(stand, name);
		for (int i = 0; i < spaces; i++)
		{
			UIChild(railing, "Space " + i, typeof(Image), typeof(Button), typeof(BannerSlot));
		}
	}

	/// <summary>
	/// Builds the shared children of material and banner buttons: images "Color 1" up to "Color n",
	/// the named texts, an Edit button carrying the purpose, and a Buy image that starts hidden.
	/// </summary>
	static void ItemChildren(GameObject button, int colorChildren, EditPurpose editPurpose, params string[] texts)
	{
		for (int i = 1; i <= colorChildren; i++)
		{
			UIChild(button, "Color " + i, typeof(Image));
		}
		foreach (string text in texts)
		{
			UIChild(button, text, typeof(Text));
		}
		UIChild(button, "Edit", typeof(Image), typeof(Button), typeof(EditButton)).GetComponent<EditButton>().editPurpose = editPurpose;
		UIChild(button, "Buy", typeof(Image)).SetActive(false);
	}

	/// <summary>
	/// Material buttons carry three colour children and one Text.
	/// </summary>
	static GameObject MaterialButtonPrefab(MaterialType type, int subIndex)
	{
		GameObject button = UI(type + " Button 0" + subIndex, typeof(Image), typeof(Button), typeof(MaterialButton));
		MaterialButton materialButton = button.GetComponent<MaterialButton>();
		materialButton.materialType = type;
		materialButton.subMaterialIndex = subIndex;
		ItemChildren(button, 3, EditPurpose.Material, "Text");
		return button;
	}

	/// <summary>
	/// Banner buttons carry five colour children plus Text and Text Outline.
	/// </summary>
	static GameObject BannerButtonPrefab(BannerType type, int subIndex)
	{
		GameObject button = UI(type + " Button 0" + subIndex, typeof(Image), typeof(Button), typeof(BannerButton));
		BannerButton bannerButton = button.GetComponent<BannerButton>();
		bannerButton.bannerType = type;
		bannerButton.subBannerIndex = subIndex;
		ItemChildren(button, 5, EditPurpose.Banner, "Text", "Text Outline");
		return button;
	}

	static Button MenuButton(GameObject parent, string name)
	{
		GameObject go = UIChild(parent, name, typeof(Image), typeof(Button));
		// The sprite is loaded from "Stand Editor/" plus the button's name, so each name doubles
		// as its sprite key.
		go.GetComponent<Image>().sprite = Resources.Load<Sprite>("Stand Editor/" + name);
		return go.GetComponent<Button>();
	}

	/// <summary>The scene's main camera, carrying the screen's script.</summary>
	public static T MainCamera<T>() where T : Component
	{
		// The MainCamera tag lets Camera.main find this object; the screen script T is added to
		// it.
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
		return camera.AddComponent<T>();
	}

	/// <summary>The colour columns: five columns of colour buttons and four separators, and the picker.</summary>
	public static ColorColumns BuildColorColumns(GameObject canvas, ColorPurpose purpose)
	{
		// The root holds the five columns first, then the four separators, so GetChild(0) to
		// GetChild(4) are columns. Each column's Content starts with a Color Picker Icon holding a
		// Button.
		GameObject root = UIChild(canvas, "Color Columns");
		for (int i = 0; i < 5; i++)
		{
			GameObject column = Column(root, "Color Column " + i);
			GameObject icon = UIChild(column.transform.GetChild(0).gameObject, "Color Picker Icon", typeof(Text));
			UIChild(icon, "Button", typeof(Image), typeof(Button));
		}
		for (int i = 0; i < 4; i++)
		{
			UIChild(root, "Separator " + i, typeof(Image));
		}
		// ColorColumns is added only after its children exist. It receives its purpose, picker and
		// button prefab before the root is deactivated.
		ColorColumns columns = root.AddComponent<ColorColumns>();
		columns.colorPurpose = purpose;
		// The picker sits on the canvas beside the columns, not under them, and starts hidden.
		columns.colorPicker = UIChild(canvas, "Color Picker").AddComponent<AdvancedColorPicker.ColorPicker>();
		columns.colorPicker.gameObject.SetActive(false);
		// The colour button prefab gets its own Image plus the default, custom and add sprites.
		columns.colorButtonPrefab = Player.Prefab("Color Button", () =>
		{
			GameObject button = UI("Color Button", typeof(Image), typeof(Button));
			ColorButton colorButton = button.AddComponent<ColorButton>();
			colorButton.image = button.GetComponent<Image>();
			colorButton.defaultColorSprite = Resources.Load<Sprite>("Color Buttons/Default");
			colorButton.customColorSprite = Resources.Load<Sprite>("Color Buttons/Custom");
			colorButton.addColorSprite = Resources.Load<Sprite>("Color Buttons/Add");
			return button;
		});
		root.SetActive(false);
		return columns;
	}

	public static StandEditor BuildStandEditor()
	{
		// Wires every public field the stand editor reads. The menu buttons get sprites by name,
		// and the selected sprites are loaded separately.
		StandEditor editor = MainCamera<StandEditor>();
		GameObject canvas = UI("Canvas", typeof(Canvas));
		editor.characterButton = MenuButton(canvas, "Fans");
		editor.materialButton = MenuButton(canvas, "Materials");
		editor.bannerButton = MenuButton(canvas, "Banners");
		editor.animSpeedButton = MenuButton(canvas, "Speed");
		MenuButton(canvas, "Play");
		editor.characterButtonSpriteSelected = Resources.Load<Sprite>("Stand Editor/Fans Selected");
		editor.materialButtonSpriteSelected = Resources.Load<Sprite>("Stand Editor/Materials Selected");
		editor.bannerButtonSpriteSelected = Resources.Load<Sprite>("Stand Editor/Banners Selected");
		editor.animSpeedButtonSpriteSelected = Resources.Load<Sprite>("Stand Editor/Speed Selected");
		// The characters' and materials' left columns also get a Random child directly on the
		// column, beside Content rather than inside it.
		editor.leftColumnCharacters = Column(canvas, "Fans Left", "Arrow");
		UIChild(editor.leftColumnCharacters, "Random", typeof(Image), typeof(Button));
		editor.rightColumnCharacters = Column(canvas, "Fans Right", "End");
		editor.leftColumnMaterials = Column(canvas, "Materials Left", "Random", "Arrow");
		UIChild(editor.leftColumnMaterials, "Random", typeof(Image), typeof(Button));
		editor.middleColumnMaterials = Column(canvas, "Materials Middle", "Random", "Arrow");
		editor.rightColumnMaterials = Column(canvas, "Materials Right", "Random", "Arrow");
		editor.leftColumnBanners = Column(canvas, "Banners Left", "End", "Arrow");
		editor.middleColumnBanners = Column(canvas, "Banners Middle", "Arrow");
		editor.rightColumnBanners = Column(canvas, "Banners Right", "Arrow");
		editor.leftColumnAnimSpeed = Column(canvas, "Speed Left");
		// The speed options x1, x1.25 and x1.5 go straight into the speed column's Content, each
		// with a Text child.
		foreach (string speed in new[] { "x1", "x1.25", "x1.5" })
		{
			UIChild(UIChild(editor.leftColumnAnimSpeed.transform.GetChild(0).gameObject, speed, typeof(Image), typeof(Button)), "Text", typeof(Text));
		}
		// All nine columns start inactive.
		foreach (GameObject column in new[] { editor.leftColumnCharacters, editor.rightColumnCharacters, editor.leftColumnMaterials, editor.middleColumnMaterials, editor.rightColumnMaterials, editor.leftColumnBanners, editor.middleColumnBanners, editor.rightColumnBanners, editor.leftColumnAnimSpeed })
		{
			column.SetActive(false);
		}
		editor.colorColumns = BuildColorColumns(canvas, ColorPurpose.Material);
		editor.addBannerResultPanel = UIChild(canvas, "No Room", typeof(Image));
		editor.addBannerResultPanel.SetActive(false);
		editor.confirmPopUp = UIChild(canvas, "Confirm Clear", typeof(Image));
		editor.confirmPopUp.SetActive(false);
		editor.maxSeatsInput = UIChild(canvas, "Max Seats", typeof(InputField)).GetComponent<InputField>();
		// The input field's textComponent is set to its own Text child.
		editor.maxSeatsInput.textComponent = UIChild(editor.maxSeatsInput.gameObject, "Text", typeof(Text)).GetComponent<Text>();
		editor.adManager = new GameObject("Ads").AddComponent<AdManager>();
		// The character button prefab has a Name text assigned to textName and an Edit button. The
		// add button prefab gets four sprites, loaded as Add Character 1 to 4.
		editor.characterButtonPrefab = Player.Prefab("Stand Editor/Character Button", () =>
		{
			GameObject button = UI("Character Button", typeof(Image), typeof(Button), typeof(CharacterButton), typeof(CharacterBody));
			button.GetComponent<CharacterButton>().textName = UIChild(button, "Name", typeof(Text)).GetComponent<Text>();
			UIChild(button, "Edit", typeof(Image), typeof(Button), typeof(EditButton));
			return button;
		});
		editor.addCharacterButtonPrefab = Player.Prefab("Stand Editor/Add Character Button", () =>
		{
			AddCharacterButton add = UI("Add Character Button", typeof(Image), typeof(Button)).AddComponent<AddCharacterButton>();
			add.sprites = new Sprite[4];
			for (int i = 0; i < 4; i++)
			{
				add.sprites[i] = Resources.Load<Sprite>("Stand Editor/Add Character " + (i + 1));
			}
			return add.gameObject;
		});

		// The stand manager lives on a scroll area whose standRT starts as an empty Placeholder
		// Stand.
		GameObject standArea = UIChild(canvas, "Stand Area", typeof(ScrollRect));
		StandManager standManager = standArea.AddComponent<StandManager>();
		standManager.standEditor = editor;
		standManager.scrollRect = standArea.GetComponent<ScrollRect>();
		standManager.standRT = UIChild(standArea, "Placeholder Stand").GetComponent<RectTransform>();
		editor.standManager = standManager;
		StandTabs tabs = UIChild(canvas, "Stand Tabs").AddComponent<StandTabs>();
		tabs.standEditor = editor;
		// Tabs are listed X90 first, then X162.
		tabs.standTabButtons = new List<Button> { MenuButton(tabs.gameObject, "X90 Tab"), MenuButton(tabs.gameObject, "X162 Tab") };
		tabs.tabLeftSprite = Resources.Load<Sprite>("Stand Editor/Tab Left");
		tabs.tabRightSprite = Resources.Load<Sprite>("Stand Editor/Tab Right");
		editor.standTabs = tabs;
		return editor;
	}

	/// <summary>The fan editor: a left column item per garment type, the right column and the colour columns.</summary>
	public static FanEditor BuildFanEditor()
	{
		FanEditor editor = MainCamera<FanEditor>();
		GameObject canvas = UI("Canvas", typeof(Canvas));
		editor.leftColumn = Column(canvas, "Garments", "Arrow");
		BodyPartType[] garments = { BodyPartType.Hat, BodyPartType.Glasses, BodyPartType.Jacket, BodyPartType.Scarf, BodyPartType.Shirt, BodyPartType.Trouser };
		for (int i = 0; i < garments.Length; i++)
		{
			// Garments are inserted into Content with SetSiblingIndex(i), so they stay ahead of
			// the trailing Arrow. Each one gets SetButtonType(true, i) with its position.
			GameObject item = UI(garments[i].ToString(), typeof(Image), typeof(Button));
			item.transform.SetParent(editor.leftColumn.transform.GetChild(0), false);
			item.transform.SetSiblingIndex(i);
			GarmentButton button = item.AddComponent<GarmentButton>();
			button.garmentType = garments[i];
			button.SetButtonType(true, i);
		}
		editor.rightColumn = Column(canvas, "Variants", "End", "Arrow");
		// The variant column starts inactive.
		editor.rightColumn.SetActive(false);
		editor.colorColumns = BuildColorColumns(canvas, ColorPurpose.Garment);
		foreach (string name in new[] { "Save", "Cancel", "Delete", "Play" })
		{
			MenuButton(canvas, name);
		}
		return editor;
	}

	static Dropdown OptionsDropdown(GameObject parent, string name, int count, UnityAction changed)
	{
		// Adds count options named after the dropdown, for example "Font 0" to "Font 8". Every
		// value change calls changed, and the new value is dropped.
		Dropdown dropdown = UIChild(parent, name, typeof(Dropdown)).GetComponent<Dropdown>();
		dropdown.captionText = UIChild(dropdown.gameObject, "Label", typeof(Text)).GetComponent<Text>();
		for (int i = 0; i < count; i++)
		{
			dropdown.options.Add(new Dropdown.OptionData(name + " " + i));
		}
		dropdown.onValueChanged.AddListener(value => changed());
		return dropdown;
	}

	/// <summary>The banner editor: the preview area, the colour columns, the text field and the two dropdowns.</summary>
	public static BannerEditor BuildBannerEditor()
	{
		BannerEditor editor = MainCamera<BannerEditor>();
		GameObject canvas = UI("Canvas", typeof(Canvas));
		// The preview area is a plain GameObject, not a UI object.
		editor.bannerPreviewArea = new GameObject("Banner Preview");
		editor.colorColumns = BuildColorColumns(canvas, ColorPurpose.Banner);
		// The dropdowns get nine fonts and five text effects; the tests pick font 2 and effects 0,
		// 1 and 3.
		editor.fontDropdown = OptionsDropdown(canvas, "Font", 9, editor.OnFontDropdownValueChanged);
		editor.textEffectDropdown = OptionsDropdown(canvas, "Text Effect", 5, editor.OnTextEffectDropdownValueChanged);
		editor.inputField = UIChild(UIChild(canvas, "Text Area"), "Input", typeof(InputField)).GetComponent<InputField>();
		// Typed text reaches the editor only through onEndEdit.
		editor.inputField.onEndEdit.AddListener(text => editor.OnInputFieldEndEdit());
		MenuButton(canvas, "Save");
		MenuButton(canvas, "Cancel");
		return editor;
	}
}
