/*
 * Looks up hard-coded 2D offsets for each piece of a character's outfit, keyed by character number
 * 1 to 4, by a MaterialType and by the body part. GetBodyPartGroupPosition is the entry point. It
 * tries an exact-part override table first, then a material table keyed by the part's group, then
 * a per-character default table, and returns Vector3.zero when none of them has an entry.
 * GetBodyPartGroupType maps a detailed part such as ScarfLeft to its group by matching enum names
 * against bodyPartGroups. Vector3.zero is the "no entry" signal passed between these stages.
 * Shadow offset and shadow scale are separate per-character lookups.
 */
using UnityEngine;

/// <summary>
/// Every member is static and none reads instance state, so the component itself holds no data.
/// </summary>
public class BodyPartPositions : MonoBehaviour
{
    /// <summary>
    /// Order matters: GetBodyPartGroupType returns the first entry whose enum name is a prefix of
    /// the part's name. A part name that begins with two group names therefore resolves to the one
    /// listed earlier here. Entries are compared by their names, not their numeric values.
    /// </summary>
    public static BodyPartType[] bodyPartGroups =
    {
        BodyPartType.Glasses,
        BodyPartType.Hair,
        BodyPartType.Hat,
        BodyPartType.Head,
        BodyPartType.Jacket,
        BodyPartType.Neck,
        BodyPartType.Scarf,
        BodyPartType.Shirt,
        BodyPartType.Torso,
        BodyPartType.Trouser,
        BodyPartType.Material,
        BodyPartType.MaterialTwo,
        BodyPartType.Hands,
    };

    /// <summary>
    /// Holds material-specific offsets keyed by group type rather than exact part. Three nested
    /// switches select character, then material, then group. Any combination without an entry
    /// breaks out of every level and reaches the final Vector3.zero. Several materials share one
    /// table through stacked case labels, and each Vector3 is built from x and y only, so z is
    /// always 0.
    /// </summary>
    private static Vector3 GetBodyPartGroupPositionOverride(
        int characterNumber, MaterialType materialType,
        BodyPartType bodyPartGroup)
    {
        // Character numbers outside 1 to 4 have no case and return zero.
        switch(characterNumber)
        {
            // Character 1 has tables for Cardboard, the three flare-style materials, SmallFlag,
            // the two scarf materials and HandBanner.
            case 1: //Friend 1
                switch(materialType)
                {
                    // Materials with no table here, including None, return zero, so the caller
                    // falls back to the default positions.
                    default: break;
                    case MaterialType.Cardboard:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            // Example: character 1 with Cardboard and a part whose group is Head
                            // returns (0, 1.69, 0) here. That replaces the default (0, 1.66) that
                            // GetBodyPartGroupPosition would otherwise return.
                            case BodyPartType.Head: return new Vector3(0, 1.69f);
                            case BodyPartType.Hat: return new Vector3(0.04f, 1.98f);
                            case BodyPartType.Glasses: return new Vector3(0, 1.65f);
                            case BodyPartType.Hair: return new Vector3(0.01f, 2.05f);
                            case BodyPartType.Scarf: return new Vector3(-0.04f, 0.52f);
                            case BodyPartType.Jacket: return new Vector3(0.03f, 0.66f);
                            case BodyPartType.Material: return new Vector3(0, 2.44f);
                        }
                        // Groups not listed above, such as Neck or Shirt under Cardboard for
                        // character 1, leave this level and end at Vector3.zero.
                        break;
                    // FlareOrange, FlareColor and PyroBanner share one set of offsets, so a change
                    // here moves all three.
                    case MaterialType.FlareOrange:
                    case MaterialType.FlareColor:
                    case MaterialType.PyroBanner:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(-0.07f, 1.69f);
                            case BodyPartType.Hair: return new Vector3(-0.06f, 2.07f);
                            case BodyPartType.Neck: return new Vector3(-0.07f, 1.16f);
                            case BodyPartType.Shirt: return new Vector3(-0.12f, 0.59f);
                            case BodyPartType.Scarf: return new Vector3(-0.13f, 0.5f);
                            case BodyPartType.Jacket: return new Vector3(-0.11f, 0.75f);
                            case BodyPartType.Hat: return new Vector3(-0.03f, 1.9f);
                            case BodyPartType.Glasses: return new Vector3(-0.07f, 1.65f);
                            // Under the flare materials the Material group sits well to the left
                            // (x -1.3), unlike the near-zero x used for Cardboard and HandBanner.
                            case BodyPartType.Material: return new Vector3(-1.3f, 2.2f);
                        }
                        break;
                    case MaterialType.SmallFlag:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(-0.01f, 1.63f);
                            case BodyPartType.Hair: return new Vector3(-0.01f, 1.97f);
                            case BodyPartType.Neck: return new Vector3(0.02f, 1.2f);
                            case BodyPartType.Shirt: return new Vector3(-0.08f, 0.62f);
                            case BodyPartType.Scarf: return new Vector3(-0.09f, 0.43f);
                            case BodyPartType.Jacket: return new Vector3(-0.04f, 0.76f);
                            case BodyPartType.Hat: return new Vector3(0.01f, 1.84f);
                            case BodyPartType.Glasses: return new Vector3(0, 1.55f);
                            case BodyPartType.Material: return new Vector3(-0.95f, 3.55f);
                        }
                        break;
                    case MaterialType.Scarf:
                    case MaterialType.PlasticScarf:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(0.07f, 1.72f);
                            case BodyPartType.Neck: return new Vector3(0.07f, 1.19f);
                            case BodyPartType.Shirt: return new Vector3(0.095f, 0.58f);
                            case BodyPartType.Jacket: return new Vector3(0.05f, 0.77f);
                            case BodyPartType.Scarf: return new Vector3(-0.05f, 0.69f);
                            case BodyPartType.Hat: return new Vector3(0.1f, 1.93f);
                            case BodyPartType.Glasses: return new Vector3(0.09f, 1.67f);
                            // Under the scarf materials, Material and MaterialTwo share one
                            // position.
                            case BodyPartType.Material:
                            case BodyPartType.MaterialTwo: return new Vector3(-0.09f, 1.94f);
                        }
                        break;
                    // HandBanner moves only the Material group, so every other group keeps its
                    // default position.
                    case MaterialType.HandBanner:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Material: return new Vector3(-0.08f, 3.04f);
                        }
                        break;
                }
                break;
            // Character 2 uses the same material groupings as character 1, with its own numbers.
            case 2: //Friend 2
                switch(materialType)
                {
                    default: break;
                    case MaterialType.Cardboard:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            // For character 2, Cardboard also moves Shirt, which character 1
                            // leaves at its default under Cardboard.
                            case BodyPartType.Shirt: return new Vector3(0.04f, 1f);
                            case BodyPartType.Scarf: return new Vector3(0.01f, 0.73f);
                            case BodyPartType.Jacket: return new Vector3(-0.01f, 1.15f);
                            case BodyPartType.Head: return new Vector3(0.06f, 1.77f);
                            case BodyPartType.Glasses: return new Vector3(0.065f, 1.73f);
                            case BodyPartType.Hair: return new Vector3(0.05f, 1.84f);
                            case BodyPartType.Hat: return new Vector3(0.05f, 1.84f);
                            case BodyPartType.Material: return new Vector3(0, 2.53f);
                        }
                        break;
                    case MaterialType.FlareOrange:
                    case MaterialType.FlareColor:
                    case MaterialType.PyroBanner:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(-0.13f, 1.77f);
                            case BodyPartType.Hair: return new Vector3(-0.12f, 1.86f);
                            case BodyPartType.Shirt: return new Vector3(-0.18f, 0.97f);
                            case BodyPartType.Scarf: return new Vector3(-0.15f, 0.73f);
                            case BodyPartType.Jacket: return new Vector3(-0.14f, 1.11f);
                            case BodyPartType.Hat: return new Vector3(-0.14f, 1.97f);
                            case BodyPartType.Glasses: return new Vector3(-0.125f, 1.73f);
                            case BodyPartType.Material: return new Vector3(-0.94f, 2.18f);
                        }
                        break;
                    case MaterialType.SmallFlag:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(-0.15f, 1.75f);
                            case BodyPartType.Hair: return new Vector3(-0.14f, 1.87f);
                            case BodyPartType.Shirt: return new Vector3(-0.19f, 0.95f);
                            case BodyPartType.Scarf: return new Vector3(-0.17f, 0.67f);
                            case BodyPartType.Jacket: return new Vector3(-0.16f, 1.12f);
                            case BodyPartType.Hat: return new Vector3(-0.16f, 1.95f);
                            case BodyPartType.Glasses: return new Vector3(-0.15f, 1.71f);
                            case BodyPartType.Material: return new Vector3(-1.03f, 3.4f);
                        }
                        break;
                    case MaterialType.Scarf:
                    case MaterialType.PlasticScarf:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(0.03f, 1.77f);
                            case BodyPartType.Shirt: return new Vector3(0.02f, 0.95f);
                            case BodyPartType.Jacket: return new Vector3(0, 1.16f);
                            case BodyPartType.Scarf: return new Vector3(0.12f, 0.94f);
                            case BodyPartType.Hair: return new Vector3(0.02f, 1.83f);
                            case BodyPartType.Hat: return new Vector3(0.02f, 1.97f);
                            case BodyPartType.Glasses: return new Vector3(0.03f, 1.73f);
                            case BodyPartType.Material:
                            case BodyPartType.MaterialTwo: return new Vector3(0.12f, 2.11f);
                        }
                        break;
                    case MaterialType.HandBanner: 
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Material: return new Vector3(0.05f, 2.8f);
                        }
                        break;
                }
                break;
            // Character 3 has no Hair or Neck entries under any material, so those groups fall to
            // its defaults.
            case 3: //Friend 3
                switch(materialType)
                {
                    default: break;
                    case MaterialType.Cardboard:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(0.02f, 2.18f);
                            case BodyPartType.Hat: return new Vector3(0, 2.49f);
                            case BodyPartType.Glasses: return new Vector3(0, 2.08f);
                            case BodyPartType.Scarf: return new Vector3(-0.03f, 1.04f);
                            case BodyPartType.Shirt: return new Vector3(-0.01f, 0.95f);
                            case BodyPartType.Jacket: return new Vector3(-0.01f, 0.81f);
                            case BodyPartType.Material: return new Vector3(0.12f, 2.61f);
                        }
                        break;
                    case MaterialType.FlareOrange:
                    case MaterialType.FlareColor:
                    case MaterialType.PyroBanner:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(-0.22f, 1.87f);
                            case BodyPartType.Shirt: return new Vector3(-0.25f, 0.77f);
                            case BodyPartType.Scarf: return new Vector3(-0.27f, 0.73f);
                            case BodyPartType.Jacket: return new Vector3(-0.16f, 0.84f);
                            case BodyPartType.Hat: return new Vector3(-0.22f, 2.19f);
                            case BodyPartType.Glasses: return new Vector3(-0.22f, 1.78f);
                            case BodyPartType.Material: return new Vector3(-1.11f, 2.78f);
                        }
                        break;
                    case MaterialType.SmallFlag:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(-0.17f, 2f);
                            case BodyPartType.Shirt: return new Vector3(-0.24f, 0.88f);
                            case BodyPartType.Scarf: return new Vector3(-0.25f, 0.86f);
                            case BodyPartType.Jacket: return new Vector3(-0.17f, 0.89f);
                            case BodyPartType.Hat: return new Vector3(-0.17f, 2.29f);
                            case BodyPartType.Glasses: return new Vector3(-0.17f, 1.9f);
                            case BodyPartType.Material: return new Vector3(-1.1f, 3.52f);
                        }
                        break;
                    case MaterialType.Scarf:
                    case MaterialType.PlasticScarf:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(0, 1.84f);
                            case BodyPartType.Shirt: return new Vector3(-0.01f, 0.78f);
                            case BodyPartType.Jacket: return new Vector3(0.04f, 0.77f);
                            case BodyPartType.Scarf: return new Vector3(-0.06f, 0.72f);
                            case BodyPartType.Hat: return new Vector3(0, 2.09f);
                            case BodyPartType.Glasses: return new Vector3(-0.01f, 1.74f);
                            case BodyPartType.Material:
                            case BodyPartType.MaterialTwo: return new Vector3(0, 2.18f);
                        }
                        break;
                    case MaterialType.HandBanner: 
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Material: return new Vector3(0.01f, 3.1f);
                        }
                        break;
                }
                break;
            // Character 4 adds Trouser entries to most of its materials.
            case 4: //Friend 4
                switch(materialType)
                {
                    default: break;
                    case MaterialType.Cardboard:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(-0.02f, 1.96f);
                            case BodyPartType.Hat: return new Vector3(-0.03f, 2.29f);
                            case BodyPartType.Glasses: return new Vector3(-0.02f, 2.02f);
                            case BodyPartType.Scarf: return new Vector3(-0.02f, 0.99f);
                            case BodyPartType.Shirt: return new Vector3(-0.06f, 0.91f);
                            case BodyPartType.Jacket: return new Vector3(-0.03f, 1.05f);
                            // Character 4 is the only character with Trouser entries, both in this
                            // table and in the defaults.
                            case BodyPartType.Trouser: return new Vector3(-0.02f, -0.64f);
                            case BodyPartType.Material: return new Vector3(-0.09f, 2.56f);
                        }
                        break;
                    case MaterialType.FlareOrange:
                    case MaterialType.FlareColor:
                    case MaterialType.PyroBanner:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(-0.02f, 1.85f);
                            case BodyPartType.Shirt: return new Vector3(-0.04f, 0.72f);
                            case BodyPartType.Trouser: return new Vector3(-0.04f, -0.84f);
                            case BodyPartType.Scarf: return new Vector3(-0.05f, 0.82f);
                            case BodyPartType.Jacket: return new Vector3(-0.1f, 1.06f);
                            case BodyPartType.Hat: return new Vector3(-0.02f, 2.18f);
                            case BodyPartType.Glasses: return new Vector3(-0.02f, 1.91f);
                            case BodyPartType.Material: return new Vector3(-1.36f, 2.71f);
                        }
                        break;
                    case MaterialType.SmallFlag:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(-0.05f, 1.91f);
                            case BodyPartType.Shirt: return new Vector3(-0.08f, 0.73f);
                            case BodyPartType.Trouser: return new Vector3(-0.08f, -0.83f);
                            case BodyPartType.Scarf: return new Vector3(-0.08f, 0.8f);
                            case BodyPartType.Jacket: return new Vector3(-0.09f, 1.05f);
                            case BodyPartType.Hat: return new Vector3(-0.06f, 2.23f);
                            case BodyPartType.Glasses: return new Vector3(-0.05f, 1.97f);
                            case BodyPartType.Material: return new Vector3(-1.12f, 3.47f);
                        }
                        break;
                    case MaterialType.Scarf:
                    case MaterialType.PlasticScarf:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Head: return new Vector3(-0.03f, 1.9f);
                            case BodyPartType.Shirt: return new Vector3(-0.06f, 0.74f);
                            case BodyPartType.Trouser: return new Vector3(-0.04f, -0.87f);
                            case BodyPartType.Jacket: return new Vector3(0.02f, 1.04f);
                            case BodyPartType.Scarf: return new Vector3(-0.05f, 0.81f);
                            case BodyPartType.Hat: return new Vector3(-0.04f, 2.25f);
                            case BodyPartType.Glasses: return new Vector3(-0.03f, 1.95f);
                            case BodyPartType.Material:
                            case BodyPartType.MaterialTwo: return new Vector3(-0.05f, 2.08f);
                        }
                        break;
                    case MaterialType.HandBanner:
                        switch(bodyPartGroup)
                        {
                            default: break;
                            case BodyPartType.Material: return new Vector3(-0.04f, 3.05f);
                        }
                        break;
                }
                break;
        }
        // Reached for every unmatched character, material or group. The caller reads zero as "no
        // override", so an entry set to exactly (0, 0) would have no effect.
        return Vector3.zero;
    }

    /// <summary>
    /// Holds offsets for exact part types and is checked before any group lookup, so an entry here
    /// wins over both the material group table and the defaults. Unlike the group table, it has
    /// entries under MaterialType.None, so a detailed part can move even when no material is set.
    /// Example: character 2 with SmokeCan and Hands returns (-0.02, 0.865, 0).
    /// </summary>
    private static Vector3 GetBodyPartPositionOverride(
        int characterNumber, MaterialType materialType, BodyPartType bodyPartType)
    {
        switch(characterNumber)
        {
            case 1: //Friend 1
                switch(materialType)
                {
                    default: break;
                    case MaterialType.None:
                    case MaterialType.SmokeCan:
                        switch(bodyPartType)
                        {
                            // With None or SmokeCan, only the plain and shadow shirt details move.
                            // ShirtDetail itself falls back to the Shirt group position.
                            case BodyPartType.ShirtDetailPlain:
                            case BodyPartType.ShirtDetailShadow:
                                return new Vector3(-0.04f, 0.48f);
                            default: break;
                        }
                        break;
                    case MaterialType.Cardboard:
                        switch(bodyPartType)
                        {
                            case BodyPartType.ShirtDetail:
                            case BodyPartType.ShirtDetailPlain:
                            case BodyPartType.ShirtDetailShadow:
                                // Under Cardboard, all three shirt-detail variants share one
                                // offset.
                                return new Vector3(-0.05f, 0.52f);
                            default: break;
                        }
                        break;
                    case MaterialType.Scarf:
                    case MaterialType.PlasticScarf:
                        switch(bodyPartType)
                        {
                            case BodyPartType.ShirtDetail:
                            case BodyPartType.ShirtDetailPlain:
                            case BodyPartType.ShirtDetailShadow:
                                return new Vector3(0.06f, 0.6f);
                            // For character 1, the four material halves share one offset under the
                            // scarf materials, and this takes precedence over the Material group
                            // entry in the group table.
                            case BodyPartType.MaterialTwoTop:
                            case BodyPartType.MaterialTwoBottom:
                            case BodyPartType.MaterialBottom:
                            case BodyPartType.MaterialTop:
                                return new Vector3(0.12f, 1.475f);
                            // The left and right scarf ends share one position.
                            case BodyPartType.ScarfLeft:
                            case BodyPartType.ScarfRight:
                                return new Vector3(0.16f, 0.22f);
                            default: break;
                        }
                        break;
                    case MaterialType.FlareOrange:
                    case MaterialType.FlareColor:
                    case MaterialType.PyroBanner:
                        switch(bodyPartType)
                        {
                            // Here ShirtDetail takes a different x offset from its plain and
                            // shadow variants, unlike under Cardboard.
                            case BodyPartType.ShirtDetail: return new Vector3(-0.13f, 0.55f);
                            case BodyPartType.ShirtDetailPlain:
                            case BodyPartType.ShirtDetailShadow: return new Vector3(-0.08f, 0.55f);
                            default: break;
                        }
                        break;
                    // HandBanner has no exact-part offsets for character 1, so it returns zero and
                    // the group table is tried next.
                    case MaterialType.HandBanner: break;
                }
                break;
            case 2: //Friend 2
                switch(materialType)
                {
                    // For character 2 the None case is folded into default, so having no material
                    // gives no exact-part override.
                    default: case MaterialType.None: break;
                    case MaterialType.SmokeCan:
                    case MaterialType.HandBanner:
                        switch(bodyPartType)
                        {
                            // Hands and Torso shift together for these materials. Character 2 has
                            // no Hands default and its Torso default is zero, so these are the
                            // only nonzero positions those parts get.
                            case BodyPartType.Hands: return new Vector3(-0.02f, 0.865f);
                            case BodyPartType.Torso: return new Vector3(-0.02f, -0.14f);
                            default: break;
                        }
                        break;
                    case MaterialType.Scarf:
                    case MaterialType.PlasticScarf:
                        switch(bodyPartType)
                        {
                            case BodyPartType.MaterialTwoTop:
                            case BodyPartType.MaterialTwoBottom:
                            case BodyPartType.MaterialBottom:
                            case BodyPartType.MaterialTop:
                                // For character 2, all four material halves share one position
                                // under the scarf materials.
                                return new Vector3(-0.12f, 1.62f);
                            case BodyPartType.ScarfLeft:
                            case BodyPartType.ScarfRight:
                                return new Vector3(-0.12f, 0.45f);
                            default: break;
                        }
                        break;
                }
                break;
            case 3: //Friend 3
                switch(materialType)
                {
                    // Character 3, like character 2, has no exact-part overrides when no material
                    // is set.
                    default: case MaterialType.None: break;
                    case MaterialType.SmokeCan:
                    case MaterialType.HandBanner:
                        switch(bodyPartType)
                        {
                            case BodyPartType.Hands: return new Vector3(0.06f, 0.89f);
                            case BodyPartType.Torso: return new Vector3(-0.02f, -0.18f);
                            default: break;
                        }
                        break;
                    case MaterialType.Scarf:
                    case MaterialType.PlasticScarf:
                        switch(bodyPartType)
                        {
                            case BodyPartType.ScarfLeft:
                            // Character 3 moves only the scarf ends for scarf materials. Its
                            // material halves use the Material entry of the group table instead.
                            case BodyPartType.ScarfRight: return new Vector3(0, 0.67f);
                            default: break;
                        }
                        break;
                }
                break;
            case 4: //Friend 4
                switch(materialType)
                {
                    default: break;
                    case MaterialType.SmokeCan:
                    case MaterialType.HandBanner:
                    // Character 4 lists None alongside SmokeCan and HandBanner, so its hands and
                    // torso are offset even with no material.
                    case MaterialType.None:
                        switch(bodyPartType)
                        {
                            case BodyPartType.Hands: return new Vector3(-0.04f, 0.97f);
                            case BodyPartType.Torso: return new Vector3(-0.04f, -0.18f);
                            default: break;
                        }
                        break;
                }
                break;
        }
        // Zero here tells GetBodyPartGroupPosition to go on to the group lookups.
        return Vector3.zero;
    }

    /// <summary>
    /// Resolves a part's offset in three stages and stops at the first nonzero result. The stages
    /// are the exact-part override, the material group override (skipped when materialType is None,
    /// which that table has no entries for), and the per-character default for the part's group.
    /// Example: character 1, Cardboard, ShirtDetailPlain returns (-0.05, 0.52) from the first
    /// stage. Character 1, None, ShirtDetail misses the first stage, skips the second and returns
    /// the Shirt default (0, 0.48).
    /// </summary>
    public static Vector3 GetBodyPartGroupPosition(
        int characterNumber, MaterialType materialType, BodyPartType bodyPartType)
    {
        Vector3 pos = GetBodyPartPositionOverride(characterNumber, materialType, bodyPartType);
        // Returning here means the group and default tables are never consulted for this part.
        if (pos != Vector3.zero) {return pos;}

        // Computed only after the exact-part check, because that table is keyed by the detailed
        // type rather than its group. A part whose name matches no group gets None and ends at
        // zero.
        BodyPartType group_type = GetBodyPartGroupType(bodyPartType);

        if (materialType != MaterialType.None)
        {
            pos = GetBodyPartGroupPositionOverride(characterNumber, materialType, group_type);
            // A nonzero material-group offset takes precedence over the character's default for
            // that group.
            if (pos != Vector3.zero) {return pos;}
        }
        // Holds the default positions per character. Groups without a case fall through to
        // Vector3.zero, such as Hair and Neck for characters 3 and 4, Neck for character 2, or
        // Hands for all four.
        switch (characterNumber)
        {
            case 1:
                switch (group_type)
                {
                    case BodyPartType.Glasses: return new Vector3(0.02f, 1.61f);
                    case BodyPartType.Hair: return new Vector3(0.02f, 2.04f);
                    case BodyPartType.Hat: return new Vector3(0.05f, 1.87f);
                    case BodyPartType.Head: return new Vector3(0, 1.66f);
                    case BodyPartType.Jacket: return new Vector3(0, 0.67f);
                    case BodyPartType.Neck: return new Vector3(0, 1.13f);
                    case BodyPartType.Scarf: return new Vector3(-0.06f, 0.52f);
                    case BodyPartType.Shirt: return new Vector3(0, 0.48f);
                    // Torso explicitly returns zero, the same value as the fallback below. Its
                    // nonzero positions come only from the exact-part table.
                    case BodyPartType.Torso: return Vector3.zero;
                }
                break;
            case 2:
                switch (group_type)
                {
                    case BodyPartType.Glasses: return new Vector3(-0.015f, 1.73f);
                    case BodyPartType.Hair: return new Vector3(-0.03f, 1.84f);
                    case BodyPartType.Hat: return new Vector3(-0.03f, 1.97f);
                    case BodyPartType.Head: return new Vector3(-0.02f, 1.77f);
                    case BodyPartType.Jacket: return new Vector3(-0.02f, 1f);
                    case BodyPartType.Scarf: return new Vector3(0.01f, 0.72f);
                    case BodyPartType.Shirt: return new Vector3(0, 0.87f);
                    case BodyPartType.Torso: return Vector3.zero;
                }
                break;
            case 3:
                switch (group_type)
                {
                    case BodyPartType.Glasses: return new Vector3(-0.03f, 1.71f);
                    case BodyPartType.Hat: return new Vector3(-0.03f, 2.09f);
                    case BodyPartType.Head: return new Vector3(-0.025f, 1.8f);
                    case BodyPartType.Jacket: return new Vector3(0.03f, 0.63f);
                    case BodyPartType.Scarf: return new Vector3(-0.04f, 0.7f);
                    case BodyPartType.Shirt: return new Vector3(-0.04f, 0.6f);
                    case BodyPartType.Torso: return Vector3.zero;
                }
                break;
            case 4:
                switch (group_type)
                {
                    case BodyPartType.Glasses: return new Vector3(0.05f, 1.86f);
                    case BodyPartType.Hat: return new Vector3(0.02f, 2.16f);
                    case BodyPartType.Head: return new Vector3(0.05f, 1.8f);
                    case BodyPartType.Jacket: return new Vector3(0, 0.84f);
                    case BodyPartType.Scarf: return new Vector3(0.07f, 0.76f);
                    case BodyPartType.Shirt: return new Vector3(0.02f, 0.65f);
                    case BodyPartType.Torso: return Vector3.zero;
                    // Trouser appears only in character 4's defaults, so for other characters it
                    // falls through to zero.
                    case BodyPartType.Trouser: return new Vector3(0.05f, -0.87f);
                }
                break;
        }
        // Reached for character numbers outside 1 to 4 and for groups the chosen character does
        // not list.
        return Vector3.zero;
    }

    /// <summary>
    /// Returns a per-character shadow offset with negative y. Numbers outside 1 to 4 get zero.
    /// </summary>
    public static Vector3 GetShadowPosition(int characterNumber)
    {
        switch (characterNumber)
        {
            case 1: return new Vector3(-0.1f, -1.85f);
            case 2: return new Vector3(0, -1.95f);
            case 3: return new Vector3(-0.05f, -2.2f);
            case 4: return new Vector3(0, -2.15f);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Returns a uniform scale on all three axes. Unknown character numbers keep the initial 1: for
    /// example, 5 gives (1, 1, 1) while 2 gives (0.3, 0.3, 0.3).
    /// </summary>
    public static Vector3 GetShadowScale(int characterNumber)
    {
        float scale = 1;
        switch (characterNumber)
        {
            case 1: scale = 0.35f; break;
            case 2: scale = 0.3f; break;
            case 3: scale = 0.35f; break;
            case 4: scale = 0.4f; break;
        }
        return new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Performs a prefix match on enum names. For example, ScarfLeft is checked against Glasses,
    /// Hair, Hat, Head, Jacket and Neck, then matches Scarf, which is returned. Because the loop
    /// returns on the first match, a name starting with more than one group name maps to whichever
    /// comes first in bodyPartGroups.
    /// </summary>
    public static BodyPartType GetBodyPartGroupType(BodyPartType bodyPartType)
    {
        for (int i = 0; i < bodyPartGroups.Length; i++)
        {
            string groupString = bodyPartGroups[i].ToString();
            if (bodyPartType.ToString().StartsWith(groupString))
            {
                return bodyPartGroups[i];
            }
        }
        // Names matching no group, including None itself, return BodyPartType.None.
        return BodyPartType.None;
    }
}
