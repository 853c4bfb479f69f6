using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ColorColumns : MonoBehaviour {

	public ColorPurpose colorPurpose;

	public AdvancedColorPicker.ColorPicker colorPicker;

	public GameObject colorButtonPrefab;

	private int numberOfColorColumns = 5;

	private int numberOfColumnSeparators;

	private bool initialised;

	private StandEditor standEditor;

	private FanEditor fanEditor;

	private BannerEditor bannerEditor;

	private int editingRowIndex;

	private int editingColumnIndex;

	private ColorDataManager colorDataManager;

	private bool isEditingColor;

	private bool isAddingColor;

	private int customColorLimit = 4;

	private float verticalOffset = 70f;

	void Init()
	{
		numberOfColumnSeparators = numberOfColorColumns - 1;
		colorDataManager = new ColorDataManager();
		LoadColorColumns();
		initialised = true;
		// Only the editor for this colorPurpose is looked up. The other editors stay null.
		switch (colorPurpose) {
		case ColorPurpose.Material:
			standEditor = Camera.main.GetComponent<StandEditor>();
			break;

		case ColorPurpose.Garment:
			fanEditor = Camera.main.GetComponent<FanEditor>();
			break;

		case ColorPurpose.Banner:
			bannerEditor = Camera.main.GetComponent<BannerEditor>();
			break;
		}
		isEditingColor = false;
		isAddingColor = false;
	}

	private void LoadColorColumns(bool clearChildren = false)
	{
		for (int columnIndex = 0; columnIndex < numberOfColorColumns; columnIndex++) {
			Transform column = transform.GetChild(columnIndex);
			if (clearChildren) {
				// Old buttons are removed before rebuilding, otherwise each reload would append a
				// second set; the first child, the colour picker icon with its edit button, stays.
				StandEditor.ClearTransformChildren(column.GetChild(0), 0, false);
			}
			LoadColorButtons(column, columnIndex);
		}
	}

	private void LoadColorButtons(Transform column, int columnIndex)
	{
		Transform buttonContainer = column.GetChild(0);

		List<Color> colors = colorDataManager.GetColors();

		// Toggle edit button visibility
		Transform editButton = GetEditButton(columnIndex);
		// Hidden while editing, and when there are no saved colours to edit.
		editButton.gameObject.SetActive(colors.Count > 0 && !isEditingColor);

		int numberOfButtons = colors.Count;
		if (colors.Count < customColorLimit) {
			numberOfButtons ++;
		}
		// Every column gets the saved colours, an Add slot if there is room, then all default
		// colours.
		int numberOfColorButtons = numberOfButtons + ColorDataManager.DEFAULT_COLORS.Length;
		for (int i = 0; i < numberOfColorButtons; i ++) {
			GameObject instance = (GameObject) Instantiate(colorButtonPrefab);
			instance.transform.SetParent(buttonContainer, false);
			ColorButton colorButton = instance.GetComponent<ColorButton>();
			colorButton.SetPosition(i, verticalOffset);
			if (i == 0 && colors.Count < customColorLimit) {
				colorButton.Init(columnIndex, i, ColorButtonType.Add, this);
			} else if (i < numberOfButtons) {
				// The Add button takes row 0 while fewer than customColorLimit colours are saved,
				// so rows shift down by one. With 2 saved colours, numberOfButtons is 3 and row 1
				// maps to colour 0. With 4 saved, there is no shift.
				int colorIndex = i - (numberOfButtons - colors.Count);
				Color color = colors[colorIndex];
				if (isEditingColor) {
					colorButton.InitEditing(columnIndex, i, color, this);
				} else {
					colorButton.Init(columnIndex, i, ColorButtonType.Custom, color, this);
				}
			} else {
				int colorIndex = i - numberOfButtons;
				colorButton.Init(columnIndex, i, ColorButtonType.Default, ColorDataManager.DEFAULT_COLORS[colorIndex], this);
			}
		}
		AdjustColumnHeight(column, 0);
	}

	public static void AdjustColumnHeight(Transform column, int numFromLast = 0)
	{
		Transform buttonContainer = column.GetChild(0);
		Transform lastButton = buttonContainer.GetChild(buttonContainer.childCount - numFromLast - 1);
		RectTransform lastRectTransform = lastButton.GetComponent<RectTransform>();
		// The needed height is the last button's distance below the container top plus 1.5 button
		// heights. A button at y -400 with height 60 gives 490.
		float top = -lastRectTransform.anchoredPosition.y + lastRectTransform.sizeDelta.y * 1.5f;
		RectTransform buttonRectTransform = buttonContainer.GetComponent<RectTransform>();
		Vector2 size = buttonRectTransform.sizeDelta;
		ScrollRect scrollRect = column.GetComponent<ScrollRect>();
		// The container only ever grows, so after colours are removed it keeps its larger height.
		if (top >= size.y) {
			size.y = top;
			buttonRectTransform.sizeDelta = size;
			scrollRect.vertical = true;
		} else {
			// Content that fits needs no scrolling, so the column is pinned to the top.
			scrollRect.vertical = false;
			scrollRect.verticalNormalizedPosition = 1;
		}
	}

	/// <summary>
	/// Show color UI
	/// </summary>
	/// <param name="numberOfColors">Number of color columns to show</param>
	/// <param name="showTextColumns">True to show text columns, False to hide</param>
	public void Show(int numberOfColors, bool showTextColumns = true, bool showTextEffectColumn = true)
	{
		// numberOfColumnSeparators and the editor references are set only in Init. Show must run
		// before SetColor or the loops here.
		if (!initialised) {
			Init();
		}
		gameObject.SetActive(true);

		// Show / hide columns and separators
		for (int i = 0; i < numberOfColorColumns + numberOfColumnSeparators; i ++) {
			if (i < numberOfColorColumns) {
				bool show = i < numberOfColors;
				GameObject child = transform.GetChild(i).gameObject;
				child.SetActive(show);

				// Reset scroll rects
				if (show) {
					child.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
				}
			} else {
				bool show = i - numberOfColorColumns < numberOfColors - 1;
				transform.GetChild(i).gameObject.SetActive(show);
			}
		}

		// Show / hide text columns
		if (colorPurpose == ColorPurpose.Banner) {
			if (showTextColumns) {
				// Banner text columns reuse the first hidden colour columns. The effect column
				// needs numberOfColors + 1 below numberOfColorColumns.
				GameObject textColumn = transform.GetChild(numberOfColors).gameObject;
				textColumn.SetActive(true);
				textColumn.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Text";
				transform.GetChild(numberOfColorColumns + numberOfColors - 1).gameObject.SetActive(true);

				if (showTextEffectColumn) {
					GameObject textEffectColumn = transform.GetChild(numberOfColors + 1).gameObject;
					textEffectColumn.SetActive(true);
					textEffectColumn.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Text Effect";
					transform.GetChild(numberOfColorColumns + numberOfColors).gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Hide color UI
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	// Search for button inside active scroll rect game object
	private Transform GetEditButton(int columnIndex)
	{
		return transform.GetChild(columnIndex).FindChild("Content/Color Picker Icon/Button");
	}

	/// <summary>
	/// Edit colors
	/// </summary>
	public void EditColors()
	{
		// Ignore button clicks if the tutorial is still active
		if (TutorialManager.IsButtonDisabled()) {
			return;
		}

		AudioManager.PlayButtonSound();

		ToggleEditingColors();
	}

	// Toggle editing colors mode
	private void ToggleEditingColors()
	{
		isEditingColor = !isEditingColor;
		LoadColorColumns(true);
	}

	/// <summary>
	/// Edit color for row and column
	/// </summary>
	/// <param name="rowIndex">Row index</param>
	/// <param name="columnIndex">Column index</param>
	/// <param name="color">Color</param>
	private void EditColor(int rowIndex, int columnIndex, Color color)
	{
		List<Color> colors = colorDataManager.GetColors();
		if (colors.Count < customColorLimit) {
			// Undoes the Add button's row 0 offset so that rowIndex indexes the saved colour list,
			// matching the mapping used in LoadColorButtons.
			rowIndex --;
		}
		editingRowIndex = rowIndex;
		editingColumnIndex = columnIndex;
		colorPicker.CurrentColor = color;
		colorPicker.gameObject.SetActive(true);
	}

	/// <summary>
	/// Add color to column
	/// </summary>
	/// <param name="columnIndex">Column index</param>
	public void AddColor(int columnIndex)
	{
		isAddingColor = true;
		editingColumnIndex = columnIndex;
		colorPicker.CurrentColor = ColorData.CreateRandomColor(true);
		colorPicker.gameObject.SetActive(true);
	}

	/// <summary>
	/// Handle color button click
	/// </summary>
	/// <param name="rowIndex">Row index</param>
	/// <param name="columnIndex">Column index</param>
	/// <param name="color">Color</param>
	public void CustomColorClicked(int rowIndex, int columnIndex, Color color)
	{
		if (isEditingColor) {
			EditColor(rowIndex, columnIndex, color);
		} else {
			SetColor(columnIndex, color);
		}
	}

	/// <summary>
	/// Handle picker color changed
	/// </summary>
	public void OnPickerColorChanged()
	{
		Color color = colorPicker.CurrentColor;
		// Previews live on the editor while the picker is open, for both adding and editing.
		SetColor(editingColumnIndex, color);
	}

	/// <summary>
	/// Handle picked color in picker UI
	/// </summary>
	public void ColorPicked()
	{
		// Ignore button clicks if the tutorial is still active
		if (TutorialManager.IsButtonDisabled()) {
			return;
		}

		AudioManager.PlayButtonSound();

		Color color = colorPicker.CurrentColor;
		colorPicker.gameObject.SetActive(false);
		if (isAddingColor) {
			colorDataManager.AddColor(color);
			isAddingColor = false;
		} else {
			// Finishing an edit also leaves edit mode. Adding keeps the current mode.
			colorDataManager.EditColor(editingRowIndex, color);
			ToggleEditingColors();
		}
		LoadColorColumns(true);
	}

	/// <summary>
	/// Set editor color
	/// </summary>
	/// <param name="columnIndex">Column index</param>
	/// <param name="color">Color</param>
	public void SetColor(int columnIndex, Color color)
	{
		switch (colorPurpose) {
		case ColorPurpose.Garment:
			fanEditor.SetColor(columnIndex, color);
			break;
		case ColorPurpose.Material:
			standEditor.SetColor(columnIndex, color);
			break;
		case ColorPurpose.Banner:
			bannerEditor.SetColor(columnIndex, color);
			break;
		}
	}
}
