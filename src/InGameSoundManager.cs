using UnityEngine;

/// <summary>
/// The sound objects of the level, switched off together while the game is paused.
/// </summary>
public class InGameSoundManager : MonoBehaviour
{
    public GameObject[] SoundObjects;

    public void SetSoundObjectsState(bool state)
    {
        foreach (GameObject item in SoundObjects)
            item.SetActive(state);
    }
}
