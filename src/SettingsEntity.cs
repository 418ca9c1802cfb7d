/*
 * Saved audio levels and control and quality choices, plus static helpers that turn the three
 * setting enums into localized labels. Each names method walks Enum.GetNames, which is ordered by
 * underlying value, and maps every value through its single-value method. Values without a case
 * come back as an empty string.
 */
using System;

[Serializable]
public class SettingsEntity
{
    /// <summary>
    /// Both volume levels default to 1.
    /// </summary>
    public float SoundLevel = 1f;
    public float MusicLevel = 1f;

    public AccelerationType AccerationType;
    public SteeringType SteeringType;
    public QualityType QulityType;

    public static string GetAccelerationTypeName(AccelerationType accelerationType)
    {
        switch (accelerationType)
        {
            case AccelerationType.Auto:
                return Localization.Get("AUTO");

            case AccelerationType.Manual:
                return Localization.Get("MANUAL");

            default:
                return string.Empty;
        }
    }

    public static string[] GetAccelerationTypeNames()
    {
        var names = Enum.GetNames(typeof(AccelerationType));
        var localizedNames = new string[names.Length];

        for (int i = 0; i < names.Length; i++)
        {
            // Enum.Parse turns each name back into its value so the label comes from the same
            // switch as the single-value method.
            localizedNames[i] = GetAccelerationTypeName((AccelerationType)Enum.Parse(typeof(AccelerationType), names[i]));
        }

        return localizedNames;
    }

    public static string GetSteeringTypeName(SteeringType steeringType)
    {
        switch(steeringType)
        {
            case SteeringType.Button:
                return Localization.Get("BUTTON");

            case SteeringType.Tilt:
                return Localization.Get("TILT");

            case SteeringType.Touch:
                return Localization.Get("TOUCH");

            default:
                return string.Empty;
        }
    }

    public static string[] GetSteeringTypeNames()
    {
        var names = Enum.GetNames(typeof(SteeringType));
        var localizedNames = new string[names.Length];

        for (int i = 0; i < names.Length; i++)
        {
            // Same round trip as for acceleration: the array position follows the enum's value
            // order.
            localizedNames[i] = GetSteeringTypeName((SteeringType)Enum.Parse(typeof(SteeringType), names[i]));
        }

        return localizedNames;
    }

    public static string GetQualityTypeName(QualityType qualityType)
    {
        switch (qualityType)
        {
            case QualityType.Good:
                return Localization.Get("GOOD");

            case QualityType.Perfect:
                return Localization.Get("PERFECT");

            case QualityType.Fantastic:
                return Localization.Get("FANTASTIC");

            default:
                return string.Empty;
        }
    }

    public static string[] GetQualityTypeNames()
    {
        var names = Enum.GetNames(typeof(QualityType));
        var localizedNames = new string[names.Length];

        for (int i = 0; i < names.Length; i++)
        {
            // Quality values without a case in GetQualityTypeName yield an empty entry in this
            // array.
            localizedNames[i] = GetQualityTypeName((QualityType)Enum.Parse(typeof(QualityType), names[i]));
        }

        return localizedNames;
    }
}
