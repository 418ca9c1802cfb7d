using System;

[Serializable]
public class SettingsEntity
{
    public float SoundLevel = 1f;
    public float MusicLevel = 1f;

    public AccelerationType AccerationType;
    public SteeringType SteeringType;
    public QualityType QulityType;

    /// <summary>
    /// Unlisted values map to an empty string rather than throwing.
    /// </summary>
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

    /// <summary>
    /// Labels follow the enum's declaration order, so list indices line up with the enum values
    /// only while those values are 0, 1, 2 and so on.
    /// </summary>
    public static string[] GetAccelerationTypeNames()
    {
        var array = Enum.GetNames(typeof(AccelerationType));
        var strArray = new string[array.Length];

        for (int i = 0; i < array.Length; i++)
        {
            strArray[i] = GetAccelerationTypeName((AccelerationType)Enum.Parse(typeof(AccelerationType), array[i]));
        }

        return strArray;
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

    /// <summary>
    /// Same declaration-order rule as GetAccelerationTypeNames; unlabelled values appear as empty
    /// strings.
    /// </summary>
    public static string[] GetSteeringTypeNames()
    {
        var array = Enum.GetNames(typeof(SteeringType));
        var strArray = new string[array.Length];

        for (int i = 0; i < array.Length; i++)
        {
            strArray[i] = GetSteeringTypeName((SteeringType)Enum.Parse(typeof(SteeringType), array[i]));
        }

        return strArray;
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

    /// <summary>
    /// Same declaration-order rule; keep the switch above in step with the enum.
    /// </summary>
    public static string[] GetQualityTypeNames()
    {
        var array = Enum.GetNames(typeof(QualityType));
        var strArray = new string[array.Length];

        for (int i = 0; i < array.Length; i++)
        {
            strArray[i] = GetQualityTypeName((QualityType)Enum.Parse(typeof(QualityType), array[i]));
        }

        return strArray;
    }
}
