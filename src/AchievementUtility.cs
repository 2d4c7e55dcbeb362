/*
 * Maps AchievementType values to identifier strings and back. The forward map is an array indexed
 * by the enum's integer value, and the static constructor builds the reverse dictionary from that
 * same array once, before first use, so both directions agree. An out-of-range type gives null and
 * an unknown identifier gives -1, each after logging an error rather than throwing.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AchievementUtility
{
    // The number assigned to each AchievementType is it's index in the AchievementType enum.

    private static string[] ACHIEVEMENT_TYPE_TO_IDENTIFIER = new string[]{   "ACHIEVEMENT_ID_00", 
                                                                        "ACHIEVEMENT_ID_01", 
                                                                        "ACHIEVEMENT_ID_02", 
                                                                        "ACHIEVEMENT_ID_03", 
                                                                        "ACHIEVEMENT_ID_04", 
                                                                        "ACHIEVEMENT_ID_05", 
                                                                        "ACHIEVEMENT_ID_06", 
                                                                        "ACHIEVEMENT_ID_07", 
                                                                        "ACHIEVEMENT_ID_08", 
                                                                        "ACHIEVEMENT_ID_09", 
                                                                        "ACHIEVEMENT_ID_10", 
                                                                        "ACHIEVEMENT_ID_11", 
                                                                        "ACHIEVEMENT_ID_12", 
                                                                        "ACHIEVEMENT_ID_13", 
                                                                        "ACHIEVEMENT_ID_14", 
                                                                        "ACHIEVEMENT_ID_15", 
                                                                        "ACHIEVEMENT_ID_16", 
                                                                        "ACHIEVEMENT_ID_17", 
                                                                        "ACHIEVEMENT_ID_18", 
                                                                        "ACHIEVEMENT_ID_19"};
    /// <summary>
    /// Built from the array, so array entries must stay distinct. Dictionary.Add throws on a
    /// duplicate key, which would make the static constructor fail.
    /// </summary>
    private static Dictionary<string, AchievementType> IDENTIFIER_TO_ACHIEVEMENT_TYPE;

    static AchievementUtility()
    {
        InitializeIdentifierToAchievementType();
    }

    private static void InitializeIdentifierToAchievementType()
    {
        IDENTIFIER_TO_ACHIEVEMENT_TYPE = new Dictionary<string, AchievementType>();
        // Each array position becomes the enum value, e.g. the string at index 3 maps to
        // (AchievementType)3.
        for (int i = 0; i < AchievementUtility.ACHIEVEMENT_TYPE_TO_IDENTIFIER.Length; ++i)
        {
            IDENTIFIER_TO_ACHIEVEMENT_TYPE.Add(ACHIEVEMENT_TYPE_TO_IDENTIFIER[i], (AchievementType)i);
        }
    }

    public static string ToIdentifier(this AchievementType achievementType)
    {
        int index = (int)achievementType;
        // The range check guards the array access. For example, (AchievementType)(-1) logs an
        // error and returns null instead of throwing.
        if (IsValid(index))
        {
            return AchievementUtility.ACHIEVEMENT_TYPE_TO_IDENTIFIER[index];
        }
        else
        {
            Debug.LogError(string.Format("{0} is not a valid achievement type", achievementType));
            return null;
        }
    }

    public static AchievementType ToAchievementType(string identifier)
    {
        AchievementType achievementType;
        if (!IDENTIFIER_TO_ACHIEVEMENT_TYPE.TryGetValue(identifier, out achievementType))
        {
            Debug.LogError(string.Format("{0} is not a valid achievement identifier.", identifier));
            // The -1 sentinel lies outside IsValid's range, so callers can detect a failed lookup
            // with IsValid().
            achievementType = (AchievementType)(-1);
        }
        return achievementType;
    }

    public static bool IsValid(this AchievementType achievementType)
    {
        return IsValid((int)achievementType);
    }

    public static bool IsValid(int index)
    {
        // Validity means the value indexes the identifier table, not that the enum defines a
        // member with that value.
        return index >= 0 && index < ACHIEVEMENT_TYPE_TO_IDENTIFIER.Length;
    }
}
