/*
 * Holds story levels and season prefabs behind a static Instance. GetById returns the first level
 * with a matching LevelId or null, and GetIndexById returns its array position or -1. A second
 * copy logs an error and stays enabled.
 */
using System;
using System.Linq;
using UnityEngine;

public class StoryLevelDatabase : MonoBehaviour {
    public StoryLevel[] StoryLevels;
    public SeasonItem[] SeasonsPrefabs;

    public static StoryLevelDatabase Instance;

    public const int MAX_LEVEL_AVAILABLE = 10;

    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
        else
        {
      		Debug.LogError("There is multiple intance of StoryLevelDatabase on the scene.");
        }
    }

    public StoryLevel GetById(int levelId)
    {
        return StoryLevels.FirstOrDefault(lvl => lvl.LevelId == levelId);
    }

    public int GetIndexById(int levelId)
    {
        var level = GetById(levelId);
        if (level == null)
            return -1;
        return Array.IndexOf(StoryLevels, level);
    }
}
