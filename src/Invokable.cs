/// <summary>
/// A delegate that takes no arguments and returns nothing, used as a plain callback.
/// </summary>
public delegate void Invokable();
