/*
 * Drives one swatch in a colour picker grid. It remembers its column and row in a ColorColumns
 * owner, shows a sprite chosen by its button type and tints its Image with a colour. Init must run
 * before Click, because Click forwards to the stored ColorColumns. In editing mode the button
 * becomes a border around a child Image that holds the real colour, and Click reads that child
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorButton : MonoBehaviour {

	public Image image;

	public Sprite defaultColorSprite;
	public Sprite customColorSprite;
	public Sprite addColorSprite;

	private ColorColumns colorColumns;
	private int columnIndex;
	private int rowIndex;
	private ColorButtonType colorButtonType;

	public void Init(int columnIndex, int rowIndex, ColorButtonType colorButtonType, Color color, ColorColumns colorColumns) {
		this.columnIndex = columnIndex;
		this.colorColumns = colorColumns;
		this.rowIndex = rowIndex;
		SetColorButtonType(colorButtonType);
		SetColor(color);
	}

	public void Init(int columnIndex, int rowIndex, ColorButtonType colorButtonType, ColorColumns colorColumns) {
		Init(columnIndex, rowIndex, colorButtonType, Color.white, colorColumns);
	}

	/// <summary>
	/// Grows the button by the border thickness in both dimensions, using its width for both, so
	/// the result is square: width 60 becomes 65 by 65. The outer image then gets a fixed highlight
	/// colour and the Custom type. A child stretched to the parent, minus 5 units on each side,
	/// carries the real colour.
	/// </summary>
	public void InitEditing(int columnIndex, int rowIndex, Color color, ColorColumns colorColumns) {
		float borderThickness = 5f;
		// Make the container ColorButton bigger so the inner image leaves a border around it
		RectTransform rectTransform = GetComponent<RectTransform>();
		float sizeDelta = rectTransform.sizeDelta.x;
		rectTransform.sizeDelta = new Vector2(sizeDelta + borderThickness, sizeDelta + borderThickness);
		Color alternativeColor = new Color(1, 1, 0.5294118f, 1);
		Init(columnIndex, rowIndex, ColorButtonType.Custom, alternativeColor, colorColumns);

		// Make the inner color image smaller, so there is a border of the colored ColorButton
		GameObject inner = new GameObject("Inner");
		RectTransform innerRectTransform = inner.AddComponent<RectTransform>();
		innerRectTransform.anchorMin = Vector2.zero;
		innerRectTransform.anchorMax = Vector2.one;
		innerRectTransform.pivot = new Vector2(0.5f, 0.5f);
		innerRectTransform.offsetMin = new Vector2(borderThickness, borderThickness);
		innerRectTransform.offsetMax = new Vector2(-borderThickness, -borderThickness);
		inner.transform.SetParent(transform, false);

        Image rawImage = inner.AddComponent<Image>();
        rawImage.color = color;
	}

	public int GetRowIndex() {
		return rowIndex;
	}

	public void SetColorButtonType(ColorButtonType colorButtonType) {
		this.colorButtonType = colorButtonType;
		SetSprite();
	}

	private void SetSprite() {
		switch (colorButtonType) {
		case ColorButtonType.Default:
			image.sprite = defaultColorSprite;
			break;
		case ColorButtonType.Custom:
			image.sprite = customColorSprite;
			break;
		case ColorButtonType.Add:
			image.sprite = addColorSprite;
			break;
		}
	}

	public void SetColor(Color color) {
		image.color = color;
	}

	public Color GetColor() {
		return image.color;
	}

	/// <summary>
	/// Moves the button relative to its current anchored position, so repeated calls add up; index
	/// 3 with offset 40 lowers it by 120 units.
	/// </summary>
	public void SetPosition(int index, float offset) {
		RectTransform rt = GetComponent<RectTransform>();

		// Using .anchoredPosition to make position relative to parent
		Vector2 pos = rt.anchoredPosition;
		pos.y -= (offset * index);
		rt.anchoredPosition = pos;
	}

	public void Click() {
		// While the tutorial disables buttons, the click is dropped before any sound plays.
		if (TutorialManager.IsButtonDisabled()) {
			return;
		}

		AudioManager.PlayButtonSound();

		switch (colorButtonType) {
		case ColorButtonType.Add:
			colorColumns.AddColor(columnIndex);
			break;
		case ColorButtonType.Custom:
			Color color = image.color;
			// For editing mode we actually need to use the inner button that has the actual colour
			// The outer button acts as a border
			if (transform.childCount > 0) {
				color = transform.GetChild(0).GetComponent<Image>().color;
			}

			colorColumns.CustomColorClicked(rowIndex, columnIndex, color);
			break;
		case ColorButtonType.Default:
			// Default swatches apply their own tint directly to the column.
			colorColumns.SetColor(columnIndex, image.color);
			break;
		}
	}
}
