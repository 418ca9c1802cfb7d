/// <summary>
/// Marks a class that saves its data through the EzSaverExtension methods.
/// </summary>
public interface IEzSaver
{
}
