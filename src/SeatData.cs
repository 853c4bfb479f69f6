/*
 * Per-seat record of the assigned character and material, both starting as new default instances.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SeatData {

	[SerializeField]
	private CharacterData characterData;
	[SerializeField]
	private MaterialData materialData;

	public SeatData () {
		materialData = new MaterialData();
		characterData = new CharacterData ();
	}

	public CharacterData GetCharacter () {
		return characterData;
	}

	public MaterialData GetMaterial () {
        // A stored orange flare is reported as a coloured flare in orange and red, built anew on
        // each call.
        if (materialData.GetMaterialType() == MaterialType.FlareOrange)
        {
            return new MaterialData(MaterialType.FlareColor, 0,new List<Color>(new Color[] { ColorDataManager.ORANGE, ColorDataManager.RED }), 0);
        }
		return materialData;
	}

	public void SetCharacter (CharacterData characterData) {
		this.characterData = characterData;
	}

	public void SetMaterial (MaterialData materialData) {
		// Stores a new MaterialData built from the argument, not the caller's own object.
		this.materialData = new MaterialData (materialData);
	}
}
