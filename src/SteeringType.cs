/// <summary>
/// Steering input modes: buttons, device tilt or touch; Button is the default.
/// </summary>
public enum SteeringType
{
    Button,
    Tilt,
    Touch
}
