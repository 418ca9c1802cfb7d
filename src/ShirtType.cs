/// <summary>
/// Kinds of upper garment numbered 0 to 2; Shirt is the default.
/// </summary>
public enum ShirtType
{
    Shirt,
    Coat,
    Manto
}
