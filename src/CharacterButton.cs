/*
 * Character-list button that shows the character's letter and, when clicked, passes the choice to
 * the stand editor as either a category pick or a pick of one custom variant.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterButton : MonoBehaviour {

	public Text textName;

	private StandEditor standEditor;
	private int characterNumber;
	private int customCharacterIndex;
	private ItemLevel itemLevel;

	public void Init (int characterNumber, int customCharacterIndex, int columnIndex, StandEditor standEditor) {

		this.characterNumber = characterNumber;
		this.customCharacterIndex = customCharacterIndex;
		this.standEditor = standEditor;

		SetText ();
		SetItemLevel (columnIndex);
	}

	private void SetItemLevel (int columnIndex) {
		// Buttons in the first column act as categories, and every other column lists custom
		// variants.
		itemLevel = columnIndex == 0 ? ItemLevel.Category : ItemLevel.Custom;
	}

	private void SetText () {
		if (textName != null) {
			textName.text = Character.GetCharacterLetter (characterNumber);
		}
	}

	public void CharacterClicked () {

		if (TutorialManager.IsButtonDisabled ()) {
			return;
		}

		AudioManager.PlayButtonSound ();

		switch (itemLevel) {
			case ItemLevel.Category:
				// Character number 0 in the category column clears the character instead of
				// picking one.
				if (characterNumber == 0) {
					standEditor.ClearCharacter ();
				} else {
					standEditor.CharacterClicked (characterNumber);
				}
				break;
			case ItemLevel.Custom:
				standEditor.CustomCharacterClicked (characterNumber, customCharacterIndex);
				break;
		}
	}
}
