/*
 * Represents a serializable garment as an ordered list of BodyPart layers: a bottom layer that
 * defines the garment type, an optional top layer, and a shadow last. Static helpers compute a
 * character's layer types for a garment and the top-layer variants offered per type.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Garment
{
	[SerializeField]
	private List<BodyPart>	layers; 		// Every garment can have 3 layers: bottom, top and shadow

	public Garment()
	{
		layers = new List<BodyPart>();
	}

	public Garment(BodyPartType bodyPartType)
	{
		layers = new List<BodyPart>();
		AddLayer(bodyPartType);
	}

	public Garment(List<BodyPart> layers)
	{
		SetLayers(layers);
	}

	/// <summary>
	/// Expects three layer types. A None second type drops the top layer, giving two layers, and
	/// colors[1] is read only when the top layer is kept. The shadow layer gets no color.
	/// </summary>
	public Garment(List<BodyPartType> layerTypes, List<Color> colors)
	{
		layers = new List<BodyPart>();
		layers.Add(new BodyPart(layerTypes[0], colors[0]));
		if (layerTypes[1] != BodyPartType.None)
			layers.Add(new BodyPart(layerTypes[1], colors[1]));
		layers.Add(new BodyPart(layerTypes[2]));
	}

	public void SetLayerColor(int layerIndex, Color color)
	{
		layers[layerIndex].SetColor(color);
	}

	public int ColorCount()
	{
		if (GetGarmentType() == BodyPartType.None || GetGarmentType() == BodyPartType.Glasses)
			return 0;
		// For example, Jacket, JacketDetail and JacketShadow give 2.
		return layers.Count - 1; // Shadows layer doesn't count here
	}

	public BodyPartType GetGarmentType()
	{
		// Reads layer 0, so an empty garment throws here; IsEmpty checks the count first.
		return layers[0].GetPartType();
	}

	public bool IsEmpty()
	{
		return (layers.Count == 0 || layers[0].GetPartType() == BodyPartType.None);
	}

	public void Clear()
	{
		layers.Clear();
	}

	public List<BodyPart> GetLayers()
	{
		return layers;
	}

	public void AddLayer(BodyPartType layerType)
	{
		layers.Add(new BodyPart(layerType));
	}

	public void SetLayers(List<BodyPart> layers)
	{
		// Copies the list itself, so later adds or removes on the caller's list do not change this
		// garment's layers.
		this.layers = new List<BodyPart>(layers);
	}

	public static bool AreEqual(Garment garment1, Garment garment2)
	{
		// Garments are equal only with the same layer count and each layer pair equal in order.
		if (garment1.GetLayers().Count != garment2.GetLayers().Count)
			return false;

		bool areEqual = true;
		for (int i = 0; i < garment1.GetLayers().Count; i++)
			areEqual = areEqual && BodyPart.AreEqual(garment1.GetLayers()[i], garment2.GetLayers()[i]);
		return areEqual;
	}

	public static List<BodyPartType> GetLayerTypes(int characterNumber, BodyPartType bottomLayerType, BodyPartType topLayerType)
	{
		List<BodyPartType> layerTypes = new List<BodyPartType>();
		// Patterned shirts for characters 1 and 2 use a fixed three-layer set and ignore
		// bottomLayerType.
		if (characterNumber <= 2 && topLayerType == BodyPartType.ShirtDetail)
		{
			layerTypes.Add(BodyPartType.ShirtDetailPlain);
			layerTypes.Add(BodyPartType.ShirtDetail);
			layerTypes.Add(BodyPartType.ShirtDetailShadow);
			return layerTypes;
		}

		layerTypes.Add(bottomLayerType);
		layerTypes.Add(topLayerType);
		// The shadow type is found by name, e.g. Scarf gives "ScarfShadow".
		BodyPartType shadowLayerType = BodyPart.GetBodyPartTypeFromString(bottomLayerType.ToString() + "Shadow");
		layerTypes.Add(shadowLayerType);
		return layerTypes;
	}

	/// <summary>
	/// For example, a hat gives [None, HatHorizontal] for character 2 and [None] otherwise, and a
	/// jacket gives [JacketDetail] for character 4. Types not listed give an empty list.
	/// </summary>
	public static List<BodyPartType> GetTopLayerTypes(int characterNumber, BodyPartType bottomLayerType)
	{
		List<BodyPartType> topLayerTypes = new List<BodyPartType>();
		switch (bottomLayerType)
		{
			case BodyPartType.Hat:
				topLayerTypes.Add(BodyPartType.None);
				if (characterNumber == 2)
					topLayerTypes.Add(BodyPartType.HatHorizontal);
			break;
			case BodyPartType.Glasses:
				topLayerTypes.Add(BodyPartType.None);
			break;
			case BodyPartType.Jacket:
				BodyPartType topLayerType = characterNumber < 4 ? BodyPartType.JacketShadow : BodyPartType.JacketDetail;
				topLayerTypes.Add(topLayerType);
			break;
			case BodyPartType.Scarf:
				topLayerTypes.Add(BodyPartType.None);
				topLayerTypes.Add(BodyPartType.ScarfHorizontal);
				topLayerTypes.Add(BodyPartType.ScarfVertical);
			break;
			case BodyPartType.Shirt:
				topLayerTypes.Add(BodyPartType.None);
				topLayerTypes.Add(BodyPartType.ShirtDetail);
				topLayerTypes.Add(BodyPartType.ShirtHorizontal);
				topLayerTypes.Add(BodyPartType.ShirtVertical);
			break;
			case BodyPartType.Trouser:
				topLayerTypes.Add(BodyPartType.TrouserDetail);
			break;
		}
		return topLayerTypes;
	}
}
