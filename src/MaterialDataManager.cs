/*
 * Holds the list of material colour settings, each identified by type, sub-index and custom index.
 * The list is loaded from file, or built from defaults during the tutorial or when nothing is
 * saved. A loaded list gets any missing coloured-flare, smoke-can and hand-banner defaults
 * appended. Lookups scan the list in order, SetMaterialData updates or appends an entry and marks
 * the list changed, and SaveChanges writes the whole list only when that flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialDataManager {

	private bool changed;
	private List<MaterialData> materialDataList;

	public MaterialDataManager () {
		materialDataList = LoadDataList ();
		changed = false;
	}

	/// <summary>
	/// Default order is scarves, plastic scarves, cardboard, small flags, orange flare, coloured
	/// flare, smoke can, then hand banners. One colors list is extended or cleared between entries.
	/// </summary>
	private static List<MaterialData> CreateDataList () {

		List<MaterialData> materialDataList = new List<MaterialData> ();

		List<Color> colors = new List<Color> ();
		colors.Add (ColorDataManager.BLUE);
		materialDataList.Add (new MaterialData (MaterialType.Scarf, 0, colors, 0));

		colors.Add (ColorDataManager.YELLOW);
		materialDataList.Add (new MaterialData (MaterialType.Scarf, 1, colors, 0));
		materialDataList.Add (new MaterialData (MaterialType.Scarf, 2, colors, 0));

		colors.Add (ColorDataManager.WHITE);
		materialDataList.Add (new MaterialData (MaterialType.Scarf, 3, colors, 0));

		colors.Clear ();
		colors.Add (ColorDataManager.BLUE);
		materialDataList.Add (new MaterialData (MaterialType.PlasticScarf, 0, colors, 0));

		colors.Add (ColorDataManager.YELLOW);
		materialDataList.Add (new MaterialData (MaterialType.PlasticScarf, 1, colors, 0));
		materialDataList.Add (new MaterialData (MaterialType.PlasticScarf, 2, colors, 0));

		colors.Add (ColorDataManager.WHITE);
		materialDataList.Add (new MaterialData (MaterialType.PlasticScarf, 3, colors, 0));

		colors.Clear ();
		// Cardboard sub-index 0 starts white before the edit-material tutorial step and blue
		// afterwards.
		Color cardboardColor = TutorialManager.IsBeforeEditMaterial () ? ColorDataManager.WHITE : ColorDataManager.BLUE;
		colors.Add (cardboardColor);
		materialDataList.Add (new MaterialData (MaterialType.Cardboard, 0, colors, 0));

		colors.Clear ();
		colors.Add (ColorDataManager.BLUE);
		colors.Add (ColorDataManager.YELLOW);
		materialDataList.Add (new MaterialData (MaterialType.Cardboard, 1, colors, 0));

		colors.Clear ();
		colors.Add (ColorDataManager.BLUE);
		materialDataList.Add (new MaterialData (MaterialType.SmallFlag, 0, colors, 0));

		colors.Add (ColorDataManager.YELLOW);
		materialDataList.Add (new MaterialData (MaterialType.SmallFlag, 1, colors, 0));
		materialDataList.Add (new MaterialData (MaterialType.SmallFlag, 2, colors, 0));
		materialDataList.Add (new MaterialData (MaterialType.SmallFlag, 3, colors, 0));

		colors.Add (ColorDataManager.WHITE);
		materialDataList.Add (new MaterialData (MaterialType.SmallFlag, 4, colors, 0));
		materialDataList.Add (new MaterialData (MaterialType.SmallFlag, 5, colors, 0));

		// The orange flare carries no colours; SeatData reports a stored orange flare as a
		// coloured flare in orange and red.
		materialDataList.Add (new MaterialData (MaterialType.FlareOrange, 0, new List<Color>(), 0));

		materialDataList.Add (CreateDefaultFlareColor ());
		materialDataList.Add (CreateDefaultSmokeCan ());
		materialDataList.AddRange (CreateDefaultHandBannersList ());

		return materialDataList;
	}

	private static List<MaterialData> CreateDefaultHandBannersList () {

		List<MaterialData> defaultHandBannersList = new List<MaterialData> ();

		List<Color> colors = new List<Color> ();
		colors.Add (ColorDataManager.BLUE);
		defaultHandBannersList.Add (new MaterialData (MaterialType.HandBanner, 0, colors, 0));

		// Each hand banner gets its own new colors list instead of a shared one.
		colors = new List<Color> ();
		colors.Add (ColorDataManager.BLUE);
		colors.Add (ColorDataManager.YELLOW);
		defaultHandBannersList.Add (new MaterialData (MaterialType.HandBanner, 1, colors, 0));

		colors = new List<Color> ();
		colors.Add (ColorDataManager.BLUE);
		colors.Add (ColorDataManager.YELLOW);
		colors.Add (ColorDataManager.GREEN);
		colors.Add (ColorDataManager.WHITE);
		defaultHandBannersList.Add (new MaterialData (MaterialType.HandBanner, 2, colors, 0));

		return defaultHandBannersList;
	}

	private static MaterialData CreateDefaultSmokeCan () {
        return new MaterialData(MaterialType.SmokeCan,0, new List<Color>(new [] { ColorDataManager.ORANGE }),0);
	}

	private static MaterialData CreateDefaultFlareColor () {
        return new MaterialData(MaterialType.FlareColor, 0, new List<Color>(new[] { ColorDataManager.YELLOW, ColorDataManager.BLUE }),0);
	}

	/// <summary>
	/// Appends defaults for the coloured flare, the smoke can and the three hand banners, so a
	/// saved list without them gains them on load.
	/// </summary>
	private static void AddNewMaterialsIfNeeded (ref List<MaterialData> dataList) {
		AddNewMaterialIfNeeded (CreateDefaultFlareColor (), ref dataList);
		AddNewMaterialIfNeeded (CreateDefaultSmokeCan (), ref dataList);
		List<MaterialData> defaultHandBannersList = CreateDefaultHandBannersList ();
		for (int i = 0; i < defaultHandBannersList.Count; i++) {
			AddNewMaterialIfNeeded (defaultHandBannersList [i], ref dataList);
		}
	}

	/// <summary>
	/// Appends only when no existing entry compares Equal to the candidate, so repeated loads add
	/// each default only once.
	/// </summary>
	private static void AddNewMaterialIfNeeded (MaterialData materialData, ref List<MaterialData> dataList) {
		bool existsAlready = false;
		for (int i = 0; i < dataList.Count; i++) {
			if (dataList [i].Equal (materialData)) {
				existsAlready = true;
				break;
			}
		}
		if (!existsAlready) {
			dataList.Add (materialData);
		}
	}

	private List<MaterialData> LoadDataList () {
		if (TutorialManager.IsActive ()) {
			return CreateDataList ();
		}
		string filename = FileManager.FILENAME_MATERIAL_DATA;
		List<MaterialData> materialDataList = (List<MaterialData>)FileManager.LoadData (filename);

		// Defaults appended here do not set changed, so they reach the file only after some other
		// change causes a save.
		if (materialDataList != null) {
			AddNewMaterialsIfNeeded (ref materialDataList);
			return materialDataList;
		}
		return CreateDataList ();
	}

	public void SaveChanges () {
		if (changed) {
			string filename = FileManager.FILENAME_MATERIAL_DATA;
			FileManager.SaveData (filename, materialDataList);
		}
	}

	private List<MaterialData> GetMaterialDataSubList (MaterialType materialType, bool includeTricolorMaterials) {
		List<MaterialData> materialDataSubList = new List<MaterialData> ();
		for (int i = 0; i < materialDataList.Count; i++) {
			MaterialData materialData = materialDataList [i];
			// Entries with exactly three colours are skipped unless requested; entries with two or
			// four colours always pass this check.
			if (materialData.GetColors ().Count == 3 && !includeTricolorMaterials) {
				continue;
			}
			if (materialData.GetMaterialType () == materialType) {
				materialDataSubList.Add (materialData);
			}
		}
		return materialDataSubList;
	}

	public MaterialData GetMaterialData (MaterialType materialType, int subMaterialIndex, int customMaterialIndex) {
		for (int i = 0; i < materialDataList.Count; i++) {
			MaterialData materialData = materialDataList [i];
			if (materialData.Equal (materialType, subMaterialIndex, customMaterialIndex)) {
				return materialData;
			}
		}
		// A miss returns a new default MaterialData instead of null.
		return new MaterialData ();
	}

	public MaterialData GetRandomMaterialData (MaterialType materialType, bool includeTricolorMaterials) {
		List<MaterialData> materialDataSubList = GetMaterialDataSubList (materialType, includeTricolorMaterials);
		// Random.Range with ints excludes the upper bound, so the index stays within the sub-list.
		int randomIndex = Random.Range (0, materialDataSubList.Count);
		return materialDataSubList [randomIndex];
	}

	public void SetMaterialData (MaterialType materialType, int subMaterialIndex, List<Color> colors, int customMaterialIndex) {
		bool newMaterial = true;
		// Every matching entry is recoloured, not only the first; a new entry is appended only
		// when none matched.
		for (int i = 0; i < materialDataList.Count; i++) {
			MaterialData materialData = materialDataList [i];
			if (materialData.Equal (materialType, subMaterialIndex, customMaterialIndex)) {
				materialData.SetColors (colors);
				newMaterial = false;
			}
		}
		if (newMaterial) {
            MaterialData newMaterialData = new MaterialData (materialType, subMaterialIndex, colors,customMaterialIndex);
			materialDataList.Add (newMaterialData);
		}
		// Marks the list for the next SaveChanges; nothing is written here.
		changed = true;
	}
}
