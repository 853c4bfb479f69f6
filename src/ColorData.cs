/*
 * Stores a colour as plain red, green and blue floats for saving, converts lists of colours in
 * both directions, and makes random colours.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Colour data for serializing user colours
/// </summary>
[System.Serializable]
public class ColorData {

	[SerializeField]
	public float R;
	[SerializeField]
	public float G;
	[SerializeField]
	public float B;

	/// <summary>
	/// Alpha is not kept; GetColor rebuilds the colour with Unity's default alpha of 1.
	/// </summary>
	public ColorData(Color color) {
		this.R = color.r;
		this.G = color.g;
		this.B = color.b;
	}

	public Color GetColor() {
		return new Color(R, G, B);
	}

	/// <summary>
	/// Hue is unrestricted and saturation stays between 0.75 and 1. Light colours take a value from
	/// 0.5 to 1 and dark ones from 0.25 to 0.75, so the two ranges overlap between 0.5 and 0.75.
	/// </summary>
	public static Color CreateRandomColor(bool isLight) {
		float H = Random.Range(0f, 1f);
		float S = Random.Range(0.75f, 1f);
		float V;
		if (isLight) {
			V = Random.Range(0.5f, 1f);
		}
		else {
			V = Random.Range(0.25f, 0.75f);
		}

		Color color = Color.HSVToRGB(H, S, V);
		return color;
	}

	public static List<ColorData> ColorsToColorData(List<Color> colors) {
		List<ColorData> result = new List<ColorData>();
		for (int i = 0; i < colors.Count; i++) {
			ColorData item = new ColorData(colors[i]);
			result.Add(item);
		}
		return result;
	}

	public static List<Color> ColorDataToColors(List<ColorData> colorData) {
		List<Color> result = new List<Color>();
		for (int i = 0; i < colorData.Count; i++) {
			Color item = colorData[i].GetColor();
			result.Add(item);
		}
		return result;
	}
}
