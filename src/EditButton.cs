/*
 * Edit button that, after the tutorial check and the click sound, opens the stand editor's
 * character, material or banner editor for its stored item index.
 */
using UnityEngine;

public class EditButton : MonoBehaviour {

	public EditPurpose editPurpose;

	private StandEditor standEditor;
	private int itemIndex;

	public void Init (int itemIndex, StandEditor standEditor) {
		this.itemIndex = itemIndex;
		this.standEditor = standEditor;
	}

	public void Clicked () {

		if (TutorialManager.IsButtonDisabled ()) {
			return;
		}

		AudioManager.PlayButtonSound ();

		// editPurpose is set in the Inspector; Init supplies only the index and the editor.
		switch (editPurpose) {
		case EditPurpose.Character:
			standEditor.EditCharacter (itemIndex);
			break;
		case EditPurpose.Material:
			standEditor.EditMaterial (itemIndex);
			break;
		case EditPurpose.Banner:
			standEditor.EditBanner (itemIndex);
			break;
		}
	}
}
