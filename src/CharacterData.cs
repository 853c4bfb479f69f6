/*
 * Models one character as a set of garment slots plus a body garment, and turns them into the flat
 * list of body parts to draw. The constructor fills every slot with an empty Garment and, for
 * character numbers above zero, builds the body layers. Garments arrive in one of two forms: a
 * ready Garment, which is copied into the matching slot, or a bottom layer type plus colours, from
 * which Garment.GetLayerTypes derives the layers for this character number. GetAllBodyParts walks
 * CharacterBody.bodyPartSubTypes and joins each slot's parts in that order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains info about a character, including their base body and garments
/// </summary>
[System.Serializable]
public class CharacterData {

	/// <summary>
	/// Zero means unassigned: no body layers are built and IsAssigned returns false. The number
	/// also decides the neck layer and the default hair below.
	/// </summary>
	[SerializeField]
	private int characterNumber;
	[SerializeField]
	private Garment body;
	[SerializeField]
	private Garment scarf;
	[SerializeField]
	private Garment glasses;
	[SerializeField]
	private Garment hat;
	[SerializeField]
	private Garment shirt;
	[SerializeField]
	private Garment jacket;
	[SerializeField]
	private Garment trouser;

	/// <summary>
	/// A parameterless construction yields an unassigned character with every slot holding an empty
	/// Garment.
	/// </summary>
	public CharacterData() : this(0) {
	}

	public CharacterData(int characterNumber) {
		this.characterNumber = characterNumber;
		CreateEmptyGarments();
		// Body layers are built only for assigned characters, so an unassigned one keeps an empty
		// body garment.
		if (characterNumber > 0) {
			CreateBody();
		}
	}

	public bool IsAssigned() {
		return characterNumber > 0;
	}

	public int GetCharacterNumber() {
		return characterNumber;
	}

	private void CreateEmptyGarments() {
		body = new Garment();
		scarf = new Garment();
		glasses = new Garment();
		hat = new Garment();
		shirt = new Garment();
		jacket = new Garment();
		trouser = new Garment();
	}

	/// <summary>
	/// Layers are added bottom to top and the head must come last, because GetTorsoBodyParts takes
	/// every layer but the last and GetHeadBodyParts takes the last one. Character 1 gets Torso,
	/// Neck, Head, so its torso parts are Torso and Neck; any other assigned character gets Torso,
	/// Head.
	/// </summary>
	private void CreateBody() {
		body.AddLayer(BodyPartType.Torso);
		if (characterNumber == 1) {
			// Some characters have necks
			body.AddLayer(BodyPartType.Neck);
		}
		body.AddLayer(BodyPartType.Head);
	}

	/// <summary>
	/// Removes a garment from this character
	/// If they are not wearing a garment of the specified type then nothing is removed
	/// Returns whether a garment was removed
	/// </summary>
	public bool RemoveGarment(BodyPartType bodyPartType) {
		// Only glasses, hat, jacket and scarf can be taken off; shirt, trousers and every other
		// type return false and are left as they are.
		switch (bodyPartType) {
		case BodyPartType.Glasses:
			return RemoveGarment(glasses);
		case BodyPartType.Hat:
			return RemoveGarment(hat);
		case BodyPartType.Jacket:
			return RemoveGarment(jacket);
		case BodyPartType.Scarf:
			return RemoveGarment(scarf);
		default:
			// Clothes that are being removed here are always singular layers
			// i.e. they are not layered with another article of clothing
			return false;
		}
	}

	/// <summary>
	/// Clears the existing slot object rather than assigning a new one.
	/// </summary>
	private bool RemoveGarment(Garment garment) {
		if (!garment.IsEmpty()) {
			garment.Clear();
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// The slot is passed by ref so the field itself is reassigned. The stored Garment is built
	/// from the new one's layers rather than being the caller's instance, and nothing is written
	/// when Garment.AreEqual finds the two equal.
	/// </summary>
	private bool SetGarment(ref Garment garment, Garment newGarment) {
		if (!Garment.AreEqual(garment, newGarment)) {
			garment = new Garment(newGarment.GetLayers());
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Returns whether the garment has changed.
	/// If false, it means the garment is already the same as this new garment
	/// </summary>
	public bool SetGarment(Garment garment) {
		switch (garment.GetGarmentType()) {
		case BodyPartType.Shirt:
		case BodyPartType.ShirtDetailPlain:
			// Shirt and vest (vest meaning shirt_plain + shirt_detail)
			// between them are used like layered jackets.
			return SetGarment(ref shirt, garment);
		case BodyPartType.Scarf:
			return SetGarment(ref scarf, garment);
		case BodyPartType.Hat:
			return SetGarment(ref hat, garment);
		case BodyPartType.Glasses:
			return SetGarment(ref glasses, garment);
		case BodyPartType.Jacket:
			return SetGarment(ref jacket, garment);
		case BodyPartType.Trouser:
			// Only using one layer for trousers at the moment:
			return SetGarment(ref trouser, garment);
		// Types with no slot store nothing but still report a change.
		default:
			return true;
		}
	}

	/// <summary>
	/// Builds a fresh garment from a bottom layer type instead of copying one, and unlike the
	/// Garment overload it reports nothing back. Bottom layer types not listed here are ignored.
	/// </summary>
	public void SetGarment(BodyPartType bottomLayerType, List<Color> colors = null, BodyPartType topLayerType = BodyPartType.None) {
		switch (bottomLayerType) {
		case BodyPartType.Shirt:
			SetShirt(colors, topLayerType);
			break;
		case BodyPartType.Scarf:
			SetScarf(colors, topLayerType);
			break;
		case BodyPartType.Hat:
			SetHat(colors, topLayerType);
			break;
		case BodyPartType.Glasses:
			// Glasses are one fixed layer, so the colours and top layer are not used.
			SetGlasses();
			break;
		case BodyPartType.Jacket:
			SetJacket(colors, topLayerType);
			break;
		case BodyPartType.Trouser:
			SetTrousers(colors);
			break;
		}
	}

	private void SetShirt(List<Color> colors, BodyPartType topLayerType) {
		List<BodyPartType> layers = Garment.GetLayerTypes(characterNumber, BodyPartType.Shirt, topLayerType);
		shirt = new Garment(layers, colors);
	}

	private void SetScarf(List<Color> colors, BodyPartType topLayerType) {
		List<BodyPartType> layers = Garment.GetLayerTypes(characterNumber, BodyPartType.Scarf, topLayerType);
		scarf = new Garment(layers, colors);
	}

	private void SetHat(List<Color> colors, BodyPartType topLayerType) {
		List<BodyPartType> layers = Garment.GetLayerTypes(characterNumber, BodyPartType.Hat, topLayerType);
		hat = new Garment(layers, colors);
	}

	private void SetGlasses() {
		glasses = new Garment(BodyPartType.Glasses);
	}

	private void SetJacket(List<Color> colors, BodyPartType topLayerType) {
		List<BodyPartType> layers = Garment.GetLayerTypes(characterNumber, BodyPartType.Jacket, topLayerType);
		jacket = new Garment(layers, colors);
	}

	private void SetTrousers(List<Color> colors) {
		// Trousers always take TrouserDetail as their top layer, whatever the caller passes.
		List<BodyPartType> layers = Garment.GetLayerTypes(characterNumber, BodyPartType.Trouser, BodyPartType.TrouserDetail);
		trouser = new Garment(layers, colors);
	}

	/// <summary>
	/// Returns the garment held in the matching slot; types with no slot get a new empty Garment
	/// that is not stored.
	/// </summary>
	public Garment GetGarment(BodyPartType garmentType) {
		switch (garmentType) {
		case BodyPartType.Glasses:
			return glasses;
		case BodyPartType.Hat:
			return hat;
		case BodyPartType.Shirt:
			return shirt;
		case BodyPartType.Scarf:
			return scarf;
		case BodyPartType.Jacket:
			return jacket;
		case BodyPartType.Trouser:
			return trouser;
		default:
			// Either NONE or it is a type that we don't have a garment type for:
			return new Garment();
		}
	}

	public List<BodyPart> GetAllBodyParts() {
		List<BodyPart> bodyParts = new List<BodyPart>();

		// Output order follows CharacterBody.bodyPartSubTypes, and sub types with no case in
		// GetBodyPart add nothing.
		for (int i = 0; i < CharacterBody.bodyPartSubTypes.Length; i++) {
			bodyParts.AddRange(GetBodyPart(CharacterBody.bodyPartSubTypes[i]));
		}

		return bodyParts;
	}

	public List<BodyPart> GetBodyPart(BodyPartType bodyPartSubType) {
		switch (bodyPartSubType) {
		case BodyPartType.Torso:
			return GetTorsoBodyParts();
		case BodyPartType.Hands:
			return GetHandsBodyParts();
		case BodyPartType.Head:
			return GetHeadBodyParts();
		case BodyPartType.Glasses:
			return GetGlassesBodyParts();
		case BodyPartType.Hat:
			return GetHatBodyParts();
		case BodyPartType.Shirt:
			return GetShirtBodyParts();
		case BodyPartType.Scarf:
			return GetScarfBodyParts();
		case BodyPartType.Jacket:
			return GetJacketBodyParts();
		case BodyPartType.Trouser:
			return GetTrousersBodyParts();
		default:
			return new List<BodyPart>();
		}
	}

	private List<BodyPart> GetHandsBodyParts() {
		List<BodyPart> bodyParts = new List<BodyPart>();
		// Hands are not kept in any slot and always come back as one new part.
		bodyParts.Add(new BodyPart(BodyPartType.Hands));
		return bodyParts;
	}

	private List<BodyPart> GetTorsoBodyParts() {
		return body.GetLayers().GetRange(0, body.GetLayers().Count - 1);
	}

	private List<BodyPart> GetHeadBodyParts() {
		List<BodyPart> layers = body.GetLayers();
		BodyPart bodyPart = layers[layers.Count - 1];
		List<BodyPart> bodyParts = new List<BodyPart>();
		bodyParts.Add(bodyPart);
		return bodyParts;
	}

	private List<BodyPart> GetGlassesBodyParts() {
		return glasses.GetLayers();
	}

	private List<BodyPart> GetHatBodyParts() {
		// An empty hat slot on characters numbered up to 2 yields a single Hair part, so those
		// characters show hair when hatless. Higher numbers get the empty hat list.
		if (hat.GetLayers().Count == 0 && characterNumber <= 2) { // Characters up to 2 have hair defined
			List<BodyPart> bodyParts = new List<BodyPart>();
			bodyParts.Add(new BodyPart(BodyPartType.Hair));
			return bodyParts;
		}

		return hat.GetLayers();
	}

	private List<BodyPart> GetShirtBodyParts() {
		return shirt.GetLayers();
	}

	private List<BodyPart> GetScarfBodyParts() {
		return scarf.GetLayers();
	}

	private List<BodyPart> GetJacketBodyParts() {
		return jacket.GetLayers();
	}

	private List<BodyPart> GetTrousersBodyParts() {
		return trouser.GetLayers();
	}
}
