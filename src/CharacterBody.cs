/*
 * Builds a character's layered UI figure from prefabs loaded through Resources. SetAllSprites
 * walks bodyPartSubTypes in order and passes each list of parts to SetSprites. SetSprites puts the
 * first torso part on the parent's own Image and instantiates every other part as a new child, so
 * later entries become later siblings. GetBodyPartPath forms the Resources path each prefab is
 * loaded from.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterBody : MonoBehaviour
{
    /// <summary>
    /// Order sets the order in which children are created, and only the first entry is treated as
    /// the base.
    /// </summary>
    public static BodyPartType[] bodyPartSubTypes =
    {
        BodyPartType.Torso,
        BodyPartType.Hands,
        BodyPartType.Trouser,
        BodyPartType.Shirt,
        BodyPartType.Scarf,
        BodyPartType.Jacket,
        BodyPartType.Head,
        BodyPartType.Glasses,
        BodyPartType.Hat,
    };

    /// <summary>
    /// Example: (2, "Head") gives "Characters/Character 2/UI/Full/Head", the extension-less form
    /// Resources.Load expects. With fullPath, the result gains the Assets/Resources/ prefix and
    /// .png.
    /// </summary>
    public static string GetBodyPartPath(int characterNumber, string bodyPartName = "", bool fullSprite = true, bool fullPath = false)
    {
        string path = fullPath?"Assets/Resources/":string.Empty;
        string suffix = fullSprite?"Full/":"Cropped/";
        string outputPath = path + "Characters/Character " + characterNumber + "/UI/" + suffix + bodyPartName;
        if (fullPath) {outputPath += ".png";}
        return outputPath;
    }

    private static Sprite GetNoneSprite()
    {
        return Resources.Load<Sprite>("None Sprite");
    }

    public static void SetSprites(
        Transform parent, int characterNumber, List<BodyPart> bodyParts, bool areBaseParts = false,
        bool fullSprite = true)
    {
        for (int i = 0; i < bodyParts.Count; i++)
        {
            BodyPart bodyPart = bodyParts[i];
            BodyPartType type = bodyPart.GetPartType();
            string assetName = type.ToString();
            string path = GetBodyPartPath(characterNumber, assetName, fullSprite);
            GameObject resource = Resources.Load(path) as GameObject;
            Image image;
            // The first part of a base list goes onto the parent's existing Image instead of a new
            // child. A None part there gets the placeholder sprite and keeps its current color.
            if (areBaseParts && i == 0)
            {
                image = parent.GetComponent<Image>();
                if (type == BodyPartType.None)
                {
                    image.sprite = GetNoneSprite();
                    continue;
                }
                else {image.sprite = resource.GetComponent<Image>().sprite;}
            }
            else
            {
                GameObject obj = Instantiate(resource);
                // Passing false keeps the prefab's local position, rotation and scale relative to
                // the new parent.
                obj.transform.SetParent(parent, false);
                image = obj.GetComponent<Image>();
            }
            image.color = bodyPart.GetColor();
        }
    }

    public void SetAllSprites(CharacterData characterData, bool clearChildren = false)
    {
        if (clearChildren) {StandEditor.ClearTransformChildren(transform);}

        int characterNumber = characterData.GetCharacterNumber();
        for (int i = 0; i < bodyPartSubTypes.Length; i++)
        {
            // Hands are skipped, so none of their parts are placed here.
            if (bodyPartSubTypes[i] == BodyPartType.Hands) {continue;}
            List<BodyPart> bodyParts = characterData.GetBodyPart(bodyPartSubTypes[i]);
            // Only the Torso list, at index 0, is marked as base parts.
            SetSprites(transform, characterNumber, bodyParts, i == 0);
        }
    }
}
