/*
 * Keeps, for each preset character, a list of its custom variants, loaded from file or built from
 * defaults. Character numbers are 1-based and map to list index characterNumber - 1. Edits set a
 * changed flag, and SaveChanges writes the whole structure through FileManager only when that flag
 * is set. AddCharacter and DeleteCharacter save at once, while SetCharacterData leaves saving to
 * the caller. During the tutorial the presets are used and no file is read.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDataManager {

	private bool changed;
	[SerializeField]
	private List<List<CharacterData>> characterDataLists;
	/// <summary>
	/// Upper bound checked by CharacterCanBeCreated; AddCharacter itself does not enforce it.
	/// </summary>
	private int characterLimit = 5;

	public CharacterDataManager () {
		characterDataLists = LoadDataLists ();
		changed = false;
	}

	/// <summary>
	/// Builds four lists, one for each of characters 1 to 4, each holding a single preset. One
	/// colors list is cleared and refilled between garments. Character 1's shirt depends on
	/// tutorial progress: plain white before the edit-character step, yellow and blue vertical
	/// otherwise.
	/// </summary>
	private static List<List<CharacterData>> CreateDataLists () {
		List<List<CharacterData>> characterDataLists = new List<List<CharacterData>> ();

		//Character 1
		CharacterData characterData = new CharacterData (1);
		List<CharacterData> characterDataList = new List<CharacterData> ();

		List<Color> colors = new List<Color> ();
		if (TutorialManager.IsBeforeEditCharacter ()) {
			colors.Add (ColorDataManager.WHITE);
			characterData.SetGarment (BodyPartType.Shirt, colors, BodyPartType.None);
		} else {
			colors.Add (ColorDataManager.YELLOW);
			colors.Add (ColorDataManager.BLUE);
			characterData.SetGarment (BodyPartType.Shirt, colors, BodyPartType.ShirtVertical);
		}
		characterDataList.Add (characterData);
		characterDataLists.Add (characterDataList);

		//Character 2
		characterData = new CharacterData (2);
		characterDataList = new List<CharacterData> ();
		colors.Clear ();
		colors.Add (ColorDataManager.BLUE);
		characterData.SetGarment (BodyPartType.Shirt, colors, BodyPartType.None);
		colors.Clear ();
		colors.Add (ColorDataManager.YELLOW);
		colors.Add (ColorDataManager.BLUE);
		characterData.SetGarment (BodyPartType.Scarf, colors, BodyPartType.ScarfHorizontal);
		characterData.SetGarment (BodyPartType.Glasses, null, BodyPartType.None);
		colors.Clear ();
		colors.Add (ColorDataManager.BLUE);
		colors.Add (ColorDataManager.YELLOW);
		characterData.SetGarment (BodyPartType.Hat, colors, BodyPartType.HatHorizontal);
		characterDataList.Add (characterData);
		characterDataLists.Add (characterDataList);

		//Character 3
		characterData = new CharacterData (3);
		characterDataList = new List<CharacterData> ();
		colors.Clear ();
		colors.Add (ColorDataManager.BLUE);
		characterData.SetGarment (BodyPartType.Shirt, colors, BodyPartType.None);
		colors.Clear ();
		colors.Add (ColorDataManager.BLUE);
		colors.Add (ColorDataManager.YELLOW);
		characterData.SetGarment (BodyPartType.Scarf, colors, BodyPartType.ScarfVertical);
		colors.Clear ();
		colors.Add (ColorDataManager.BLUE);
		characterData.SetGarment (BodyPartType.Jacket, colors, BodyPartType.None);
		colors.Clear ();
		colors.Add (ColorDataManager.YELLOW);
		characterData.SetGarment (BodyPartType.Hat, colors, BodyPartType.None);
		characterDataList.Add (characterData);
		characterDataLists.Add (characterDataList);

		//Character 4
		characterData = new CharacterData (4);
		characterDataList = new List<CharacterData> ();
		colors.Clear ();
		colors.Add (ColorDataManager.YELLOW);
		colors.Add (ColorDataManager.BLUE);
		characterData.SetGarment (BodyPartType.Shirt, colors, BodyPartType.ShirtHorizontal);
		colors.Clear ();
		colors.Add (ColorDataManager.BLUE);
		colors.Add (ColorDataManager.YELLOW);
		characterData.SetGarment (BodyPartType.Jacket, colors, BodyPartType.JacketDetail);
		characterData.SetGarment (BodyPartType.Trouser, colors, BodyPartType.None);
		characterData.SetGarment (BodyPartType.Glasses, null, BodyPartType.None);
		colors.Clear ();
		colors.Add (ColorDataManager.YELLOW);
		characterData.SetGarment (BodyPartType.Hat, colors, BodyPartType.None);
		characterDataList.Add (characterData);
		characterDataLists.Add (characterDataList);

		return characterDataLists;
	}

	/// <summary>
	/// Rebuilds all presets on each call, so the returned object is a fresh instance and not one
	/// already stored in characterDataLists.
	/// </summary>
	private CharacterData GetPresetCharacterData (int characterNumber) {
		List<List<CharacterData>> characterDataLists = CreateDataLists ();
		CharacterData characterData = characterDataLists [characterNumber - 1] [0];
		return characterData;
	}

	public void AddCharacter (int characterNumber) {
		CharacterData characterData = GetPresetCharacterData (characterNumber);
		characterDataLists [characterNumber - 1].Add (characterData);
		changed = true;
		SaveChanges ();
	}

	/// <summary>
	/// Removing the last variant re-adds the preset, so every list keeps at least one entry for
	/// GetMixedCharacterDataList and GetRandomCharacterData.
	/// </summary>
	public void DeleteCharacter (int characterNumber, int customCharacterIndex) {
		characterDataLists [characterNumber - 1].RemoveAt (customCharacterIndex);
		if (characterDataLists [characterNumber - 1].Count == 0) {
			AddCharacter (characterNumber);
		}
		changed = true;
		SaveChanges ();
	}

	public bool CharacterCanBeCreated (int characterNumber) {
		// With the limit of 5, a list of 4 entries allows one more and a list of 5 does not.
		return (GetCharacterDataList (characterNumber).Count < characterLimit);
	}

	public CharacterData GetRandomCharacterData (int characterNumber) {
		List<CharacterData> characterDataList = GetCharacterDataList (characterNumber);
		// The int overload of Random.Range excludes the upper bound, so the index falls between 0
		// and Count - 1.
		int randomIndex = Random.Range (0, characterDataList.Count);
		return characterDataList [randomIndex];
	}

	public CharacterData GetCharacterData (int characterNumber, int customCharacterIndex) {
		return GetCharacterDataList (characterNumber) [customCharacterIndex];
	}

	public void SetCharacterData (CharacterData characterData, int characterNumber, int customCharacterIndex) {
		characterDataLists [characterNumber - 1] [customCharacterIndex] = characterData;
		// Only marks the data as changed; nothing is written until SaveChanges runs.
		changed = true;
	}

	public List<CharacterData> GetMixedCharacterDataList () {
		List<CharacterData> characterDataList = new List<CharacterData> ();
		// Takes the first entry of each character's list, giving one representative per character.
		for (int i = 0; i < characterDataLists.Count; i++) {
			characterDataList.Add (characterDataLists [i] [0]);
		}
		return characterDataList;
	}

	public List<CharacterData> GetCharacterDataList (int characterNumber) {
		return characterDataLists [characterNumber - 1];
	}

	private List<List<CharacterData>> LoadDataLists () {
		// While the tutorial is active the presets are always used and no saved file is read.
		if (TutorialManager.IsActive ()) {
			return CreateDataLists ();
		}
		string filename = FileManager.FILENAME_CHARACTER_DATA;
		List<List<CharacterData>> characterDataLists = (List<List<CharacterData>>)FileManager.LoadData (filename);

		// A null result from FileManager.LoadData falls back to freshly built presets.
		if (characterDataLists != null) {
			return characterDataLists;
		}
		return CreateDataLists ();
	}

	public void SaveChanges () {
		// The flag is not reset after writing, so once it is set every later call writes again.
		if (changed) {
			string filename = FileManager.FILENAME_CHARACTER_DATA;
			FileManager.SaveData (filename, characterDataLists);
		}
	}
}
