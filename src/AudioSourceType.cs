/// <summary>
/// Which of the settings' levels scales a source's volume.
/// </summary>
public enum AudioSourceType
{
    Sound,
    Music
}
