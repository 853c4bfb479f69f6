/*
 * Serializable description of a material choice: its type, sub-material index, custom-material
 * index and colours. Colours are stored as a ColorData list and converted to and from Color lists
 * in SetColors and GetColors.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MaterialData
{
    [SerializeField]
	MaterialType materialType;
    [SerializeField]
	int subMaterialIndex;
    [SerializeField]
    int customMaterialIndex;

    [SerializeField]
    List<ColorData> colorData;

    /// <summary>
    /// Takes the type, sub index and colours from another instance, and passes 0 as the custom
    /// index.
    /// </summary>
    public MaterialData (MaterialData materialData) : this(materialData.GetMaterialType(), materialData.GetSubIndex(), materialData.GetColors(), 0)
	{
		
	}

	public MaterialData () : this(MaterialType.None, 0, new List<Color> (), 0)
	{
		
	}

	public MaterialData (MaterialType materialType, int subMaterialIndex, List<Color> colors, int customMaterialIndex = 0)
	{
		this.materialType = materialType;
		this.subMaterialIndex = subMaterialIndex;
        this.customMaterialIndex = customMaterialIndex;
        SetColors (colors);
	}

    public MaterialType GetMaterialType()
	{
		return materialType;
	}

	public int GetSubIndex()
	{
		return subMaterialIndex;
	}

	public List<Color> GetColors()
	{
		return ColorData.ColorDataToColors (this.colorData);
	}

	public void SetColors(List<Color> colors)
	{
		colorData = ColorData.ColorsToColorData (colors);
    }

	public bool Equal(MaterialData materialData)
	{
		return Equal (materialData.materialType, materialData.subMaterialIndex, materialData.customMaterialIndex);
	}

	/// <summary>
	/// Only type, sub index and custom index are compared, so two entries that differ only in
	/// colour count as equal.
	/// </summary>
	public bool Equal(MaterialType materialType, int subMaterialIndex, int customMaterialIndex)
	{
		return this.materialType == materialType && this.subMaterialIndex == subMaterialIndex && this.customMaterialIndex == customMaterialIndex;
	}
}
