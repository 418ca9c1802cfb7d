using System.Collections.Generic;

/// <summary>
/// Base of the singletons that keep their state in the save file. Every instance is registered,
/// so that after the save file is replaced UpdateSingletons makes each one reread its data.
/// </summary>
public abstract class DataBasedSingleton
{
    private static readonly List<DataBasedSingleton> instances = new List<DataBasedSingleton>();

    protected DataBasedSingleton()
    {
        instances.Add(this);
    }

    public abstract void UpdateData();

    public static void UpdateSingletons()
    {
        foreach (DataBasedSingleton singleton in instances.ToArray())
            singleton.UpdateData();
    }
}
