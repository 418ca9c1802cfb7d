/// <summary>
/// Three quality grades numbered 0 to 2, from Good up to Fantastic.
/// </summary>
public enum QualityType
{
    Good,
    Perfect,
    Fantastic
}
