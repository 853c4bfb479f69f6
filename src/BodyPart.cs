/*
 * Pairs a BodyPartType with a color kept in a serialized ColorData, so Unity can save both; parts
 * built without a color default to white.
 */
using UnityEngine;

[System.Serializable]
public class BodyPart
{
    [SerializeField]
    private BodyPartType bodyPartType;
    [SerializeField]
    private ColorData colorData;
    
    public BodyPart(BodyPartType bodyPartType) : this(bodyPartType, Color.white)
    {
    }

    public BodyPart(BodyPartType bodyPartType, Color color)
    {
        this.bodyPartType = bodyPartType;
        colorData = new ColorData(color);
    }

    public static BodyPartType GetBodyPartTypeFromString(string bodyPartType)
    {
        // Enum.Parse throws when the name matches no BodyPartType.
        return (BodyPartType)System.Enum.Parse(typeof(BodyPartType), bodyPartType);
    }

    public static bool AreEqual(BodyPart layer1, BodyPart layer2)
    {
        // Two parts match when both their type and their color are equal.
        return ((layer1.GetPartType() == layer2.GetPartType()) && (layer1.GetColor() == layer2.GetColor()));
    }

    public BodyPartType GetPartType()
    {
        return bodyPartType;
    }

    public Color GetColor()
    {
        return colorData.GetColor();
    }

    public void SetColor(Color color)
    {
        // Replaces the ColorData object instead of editing the existing one.
        colorData = new ColorData(color);
    }
}
