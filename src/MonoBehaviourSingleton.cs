using UnityEngine;

/// <summary>
/// Base of the scene singletons that keep their state in the save file. After the save file is
/// replaced UpdateSingletons makes each live one reread its data.
/// </summary>
public abstract class MonoBehaviourSingleton : MonoBehaviour
{
    public abstract void UpdateData();

    public static void UpdateSingletons()
    {
        foreach (MonoBehaviourSingleton singleton in FindObjectsOfType<MonoBehaviourSingleton>())
            singleton.UpdateData();
    }
}
