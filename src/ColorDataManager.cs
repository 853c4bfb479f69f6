/*
 * Keeps the user's saved colours in memory. It loads them from the colour data file when
 * constructed and writes the whole list back after every change. It also holds shared colour
 * constants and a random pick from the default palette.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorDataManager {

	private List<ColorData> colorDataList;

	public ColorDataManager() {
		colorDataList = LoadDataList();
	}

	// You should always edit any of the arrays of colours so they are in sync
	public static readonly Color BLACK = Color.black;
	public static readonly Color RED = Color.red;
	public static readonly Color BLUE = new Color(0f, 0.37254903f, 0.73333335f);
	public static readonly Color GREEN = new Color(0.09019608f, 0.75686276f, 0.12156863f);
	public static readonly Color YELLOW = new Color(0.93333334f, 0.69411767f, 0f);
	public static readonly Color ORANGE = new Color(1f, 0.27058825f, 0f);
	public static readonly Color WHITE = Color.white;

	public static readonly Color[] DEFAULT_COLORS = { BLUE, YELLOW, RED, GREEN, WHITE, BLACK };
	public static readonly Color SEAT_DEFAULT_COLOR = new Color(0.18039216f, 0.18039216f, 0.18039216f);
	public static readonly Color SEAT_SELECTED_COLOR = new Color(0f, 0.39607844f, 1f, 1f);
	public static readonly Color BANNER_DEFAULT_COLOR = new Color(0.3529412f, 0.45882353f, 0.5176471f, 1f);
	public static readonly Color BANNER_SELECTED_COLOR = new Color(0f, 0.64705884f, 1f, 1f);

	public static Color GetRandomDefaultColor() {
		// The integer form of Random.Range excludes its upper bound, so the index runs from 0 to 5
		// over the six defaults.
		int index = Random.Range(0, DEFAULT_COLORS.Length);
		return DEFAULT_COLORS[index];
	}

	public void AddColor(Color color) {
		ColorData colorData = new ColorData(color);
		// New colours go to the front, so the list runs newest first and every existing index
		// shifts up by one.
		colorDataList.Insert(0, colorData);
		Save();
	}

	public void EditColor(int index, Color color) {
		ColorData colorData = new ColorData(color);
		// The index must already exist in the list; the colour at it is replaced, not inserted.
		colorDataList[index] = colorData;
		Save();
	}

	public List<Color> GetColors() {
		// Builds a new list on each call, so changes to the result do not alter the saved data.
		return ColorData.ColorDataToColors(colorDataList);
	}

	private List<ColorData> LoadDataList() {
		string filename = FileManager.FILENAME_COLOR_DATA;
		List<ColorData> data = (List<ColorData>)FileManager.LoadData(filename);
		// A null load result starts an empty list.
		if (data != null) {
			return data;
		}
		else {
			return new List<ColorData>();
		}
	}

	public void Save() {
		FileManager.SaveData(FileManager.FILENAME_COLOR_DATA, this.colorDataList);
	}
}
