/*
 * One seat in the editor grid. It shows either an assigned material, as a small non-interactive
 * copy of that material's button, or the assigned character's letter; it tracks its selection
 * colour and reports clicks to the StandEditor. Init must run before any other call, because it
 * caches the Image and the text of child 0. Material changes adjust the editor's per-type limits,
 * removing the old type and adding the new. Pyro banners count as smoke cans or coloured flares,
 * depending on seat position.
 */
using UnityEngine;
using UnityEngine.UI;

public class Seat : MonoBehaviour {

	private Image buttonImage;
	private StandEditor standEditor;
	private SeatData seatData;
	private Text text;
	private bool selected;

	public void Init (StandEditor standEditor) {
		buttonImage = GetComponent<Image> ();
		buttonImage.sprite = null;
		buttonImage.color = ColorDataManager.SEAT_DEFAULT_COLOR;
		this.standEditor = standEditor;
		text = transform.GetChild (0).GetComponent<Text> ();
		selected = false;
	}

	public void SetSeatData (SeatData seatData) {
		this.seatData = seatData;
		MaterialType materialType = seatData.GetMaterial ().GetMaterialType ();
		// A material hides the character letter; the letter is shown only when no material is set.
		if (materialType != MaterialType.None) {
			ShowMaterialImage (seatData.GetMaterial ());
			AssignMaterialForLimit (materialType);
		} else if (seatData.GetCharacter ().IsAssigned()) {
			ShowCharacterText (seatData.GetCharacter ().GetCharacterNumber ());
		}
	}

	public SeatData GetSeatData () {
		return seatData;
	}

	private void ClearCharacterText () {
		text.text = string.Empty;
	}

	private void ShowCharacterText (int characterNumber) {
		text.text = Character.GetCharacterLetter (characterNumber);
	}

	private void ShowMaterialImage (MaterialData materialData) {
		// Child 0 is the letter text, so a child at index 1 is the previous material image and is
		// destroyed first.
		if (transform.childCount > 1) {
			Destroy (transform.GetChild (1).gameObject);
		}

		MaterialType materialType = materialData.GetMaterialType();
		// With no material, the seat falls back to showing the character letter.
		if (materialType == MaterialType.None) {
			ShowCharacterText (seatData.GetCharacter ().GetCharacterNumber());
			return;
		}

		ClearCharacterText ();

		GameObject materialButton = StandEditor.GetMaterialButtonPrefabs (materialType, materialData.GetSubIndex()) [0];
		GameObject materialButtonInSeat = Instantiate (materialButton) as GameObject;
		materialButtonInSeat.transform.SetParent (transform,false);
		materialButtonInSeat.transform.SetAsLastSibling ();
		RectTransform rectTransform = materialButtonInSeat.GetComponent<RectTransform> ();
		rectTransform.anchoredPosition = Vector2.zero;
		rectTransform.anchorMin = new Vector2 (0.5f, 0.5f);
		rectTransform.anchorMax = new Vector2 (0.5f, 0.5f);
		rectTransform.pivot = new Vector2 (0.5f, 0.5f);
		// Base scale is 0.4. Hand and pyro banners are multiplied by 0.7 to 0.28, and an X162
		// stand multiplies by 0.7 again, so a banner there ends at 0.196.
		rectTransform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);

        if (materialData.GetMaterialType() == MaterialType.HandBanner || materialData.GetMaterialType() == MaterialType.PyroBanner)
            rectTransform.localScale *= 0.7f;

		if (standEditor.standManager.StandSize == StandSize.X162) {
            rectTransform.localScale *= 0.7f;
		}

		// The button, its Text child and its Edit child are removed so that the copy is
		// display-only.
		Destroy (materialButtonInSeat.GetComponent<Button> ());

		Transform text = materialButtonInSeat.transform.FindChild ("Text");
		if (text != null) {
			Destroy (text.gameObject);
		}

		// Pyro banners keep the prefab's own colours.
		if (materialType != MaterialType.PyroBanner) {
			MaterialButton materialButtonScript = materialButtonInSeat.GetComponent<MaterialButton> ();
			materialButtonScript.SetColors (materialData.GetColors ());
		}

		Transform edit = materialButtonInSeat.transform.FindChild ("Edit");
		if (edit != null) {
			Destroy (edit.gameObject);
		}
	}

	public void AssignCharacter (CharacterData characterData) {
		seatData.SetCharacter (characterData);
		if (seatData.GetMaterial().GetMaterialType() == MaterialType.None) {
			ShowCharacterText (characterData.GetCharacterNumber ());
		}
		UnselectSeat ();
	}

	public static bool IsPyroBannerSmokeCanSeat (StandSize standSize, int seatIndex) {
		int standHeight = (int)TifoData.GetStandDimensions (standSize).y;
		// The first two and last two seat indices count as smoke-can seats; with a height of 10
		// these are 0, 1, 8 and 9.
		return (seatIndex <= 1 || seatIndex >= standHeight - 2);
	}

	private void AssignMaterialForLimit (MaterialType materialType, int incrementBy = 1) {
		if (materialType == MaterialType.PyroBanner) {
			// Pyro banner seats count as smoke cans or flares, chosen by the seat's position.
			bool isSmokeCanSeat = IsPyroBannerSmokeCanSeat (standEditor.standManager.StandSize, transform.GetSiblingIndex ());
			materialType = isSmokeCanSeat ? MaterialType.SmokeCan : MaterialType.FlareColor;
		}
		standEditor.AssignMaterialForLimit (materialType, incrementBy);
	}

	public void AssignMaterial (MaterialData materialData) {
		MaterialType seatMaterialType = seatData.GetMaterial().GetMaterialType();
		// Releases the old material's count before taking one for the new material, so replacing a
		// material keeps the totals balanced.
		AssignMaterialForLimit (seatMaterialType, -1);

		MaterialType materialType = materialData.GetMaterialType ();
		AssignMaterialForLimit (materialType);

		seatData.SetMaterial (materialData);
		ShowMaterialImage (materialData);
		UnselectSeat ();
	}

	public void Clear () {
		AssignMaterialForLimit (seatData.GetMaterial().GetMaterialType(), -1);
		// A fresh SeatData drops both material and character; ClearCharacterText then blanks any
		// letter that ShowMaterialImage may have written.
		seatData = new SeatData ();
		ShowMaterialImage (new MaterialData ());
		ClearCharacterText ();
	}

	public bool IsCharacterAssigned () {
		return seatData.GetCharacter ().IsAssigned();
	}

	public void UnselectSeat () {
		SetSelected (false);
	}

	public void ToggleState() {
		SetSelected (!selected);
	}

	public void ToggleControlState () {
		ToggleState ();
		// The control seat's label names the action of the next click: NONE while selected, ALL
		// otherwise.
		text.text = selected ? "NONE" : "ALL";
	}

	public void ControlSeatClicked () {

		if (standEditor.IsMenuOpen() || TutorialManager.IsButtonDisabled ()) {
			return;
		}

		AudioManager.PlayButtonSound ();

		ToggleControlState ();

		if (selected) {
			standEditor.SelectAllSeats ();
		} else {
			standEditor.UnselectAllSeats ();
		}
	}

	private void SetSelected (bool select) {
		selected = select;
		if (selected) {
			// Pyro banner seats use the banner highlight colour instead of the seat colour.
			buttonImage.color = IsPyroBannerSeat ? ColorDataManager.BANNER_SELECTED_COLOR : ColorDataManager.SEAT_SELECTED_COLOR;
		} else {
			buttonImage.color = ColorDataManager.SEAT_DEFAULT_COLOR;
		}
	}

	public void SeatClicked () {

		if (standEditor.IsMenuOpen() || TutorialManager.IsButtonDisabled ()) {
			return;
		}

		AudioManager.PlayButtonSound ();
		ToggleState ();

		// Pyro banner seats send their new state to PyroBannerSlotClicked; other seats report
		// selection and deselection separately.
		if (IsPyroBannerSeat) {
			standEditor.PyroBannerSlotClicked (this, selected);
		} else {
			if (selected) {
				standEditor.SeatSelected (this);
			} else {
				standEditor.SeatUnselected (this);
			}
		}
	}

	public bool IsPyroBannerSeat {
		get {
			// The null check lets this run before SetSeatData has been called.
			return seatData != null && seatData.GetMaterial().GetMaterialType() == MaterialType.PyroBanner;
		}
	}
}
