/// <summary>
/// Auto or manual acceleration; Auto is 0, the type's default value.
/// </summary>
public enum AccelerationType
{
    Auto,
    Manual
}
