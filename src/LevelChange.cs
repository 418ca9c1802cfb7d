/*
 * Both loaders run BeforeChange first, so listeners, the optional asset unload and the garbage
 * collection all happen before Unity starts the load. The async loader returns Unity's
 * AsyncOperation and can add the scene instead of replacing the open one.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game's scenes. OnLevelChanging is raised before every switch, and LoadedLevelName
/// is set before the new scene's sceneLoaded is raised.
/// </summary>
public static class LevelChange
{
    public static event Action OnLevelChanging;

    public static string LoadedLevelName { get; private set; }

    public static void LoadLevel(string levelName, bool unloadUnusedAssets = false, bool collectGarbage = false)
    {
        BeforeChange(levelName, unloadUnusedAssets, collectGarbage);
        SceneManager.LoadScene(levelName);
    }

    public static AsyncOperation LoadLevelAsync(string levelName, bool unloadUnusedAssets = false, bool collectGarbage = false, bool additive = false)
    {
        BeforeChange(levelName, unloadUnusedAssets, collectGarbage);
        return SceneManager.LoadSceneAsync(levelName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }

    static void BeforeChange(string levelName, bool unloadUnusedAssets, bool collectGarbage)
    {
        if (OnLevelChanging != null)
            OnLevelChanging();
        if (unloadUnusedAssets)
            Resources.UnloadUnusedAssets();
        if (collectGarbage)
            GC.Collect();
        // Set even for an additive load, so it names the last scene requested, not every scene
        // that is open.
        LoadedLevelName = levelName;
    }
}
