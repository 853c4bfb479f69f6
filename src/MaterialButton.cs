/*
 * Material button that shows availability, stock and colours for one material type and sub-index,
 * and routes clicks to the stand editor according to its item level. The editor is found on the
 * main camera in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MaterialButton : MonoBehaviour {

	public MaterialType materialType;
	public int subMaterialIndex;

	private ItemLevel itemLevel;
	private StandEditor standEditor;

	void Start () {
		standEditor = Camera.main.GetComponent<StandEditor> ();
	}

	public void SetItemLevel (ItemLevel itemLevel) {
		this.itemLevel = itemLevel;
	}

	/// <summary>
	/// An unavailable item shows its Buy child and becomes Unavailable, overriding the level passed
	/// in.
	/// </summary>
	public void SetItemAvailability (bool isAvailable, ItemLevel itemLevel = ItemLevel.Generic) {
		Transform buy = transform.FindChild ("Buy");
		if (buy != null) {
			buy.gameObject.SetActive (!isAvailable);
		}
		if (isAvailable) {
			SetItemLevel (itemLevel);
		} else {
			this.itemLevel = ItemLevel.Unavailable;
		}
	}

	public void SetItemStock (int stock) {
		Text text = transform.GetComponentInChildren<Text> ();
		text.text = stock.ToString ();
	}

	public void SetItemStockEnabled (bool enabled) {
		Text text = transform.GetComponentInChildren<Text> ();
		if ((text != null) && text.gameObject.name.Equals ("Text")) {
			text.enabled = enabled;
		}
	}

	public void SetColors(List<Color> colors) {
		// Works on a copy, so the padding added below never alters the caller's list.
		List<Color> colorsList = new List<Color> (colors);
		if (colorsList.Count == 0) {
			return;
		}

		if (materialType == MaterialType.SmallFlag) {
			// Sub-indices 1 and 2 repeat the second colour: [blue, yellow] becomes [blue, yellow,
			// yellow], which colours the button blue and children 0 and 1 yellow.
			if (subMaterialIndex == 1 || subMaterialIndex == 2) {
				colorsList.Add (colorsList [1]);
			}
		} else if (materialType == MaterialType.SmokeCan) {
			// Smoke cans tint only their first child and leave the button's own image unchanged.
			transform.GetChild (0).GetComponent<Image> ().color = colorsList [0];
			return;
		}

		GetComponent<Image> ().color = colorsList [0];

		// Colour i goes to child i - 1, because colour 0 belongs to the button itself.
		for (int i = 1; i < colorsList.Count; i++) {
			Color color = colorsList [i];
			transform.GetChild (i - 1).GetComponent<Image> ().color = color;
		}
	}

	public void MaterialClicked () {

		if (TutorialManager.IsButtonDisabled ()) {
			return;
		}

		AudioManager.PlayButtonSound ();

		switch (itemLevel) {
		case ItemLevel.Generic:
			standEditor.GenericMaterialClicked (materialType);
			break;
		case ItemLevel.Custom:
			standEditor.CustomMaterialClicked (materialType, subMaterialIndex);
			break;
		case ItemLevel.Unavailable:
			standEditor.UnavailableItemClicked ();
			break;
		}
	}
}
