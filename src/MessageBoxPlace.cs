/// <summary>
/// Where a message box is shown: Default, or one of four screen corners.
/// </summary>
public enum MessageBoxPlace
{
    Default,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
