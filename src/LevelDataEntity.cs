/*
 * Saved story progress: LevelsStatus records per-level completion, stars and time, and CurrentID
 * is the selected level. The checks combine these records with the order of
 * LevelDatabase.StoryLevels and MaxLevelAvailable. A level counts as available when the level
 * before it in StoryLevels is completed and its index is below MaxLevelAvailable; the first level
 * always counts as available.
 */
using System;
using System.Linq;

[Serializable]
public class LevelDataEntity
{
    public LevelStatus[] LevelsStatus = new LevelStatus[0];
    public int CurrentID = 0;
    public GameMode CurrentGameMode = GameMode.Career;

    public bool CheckLevelAvailable(int levelID)
    {
        // Ids of zero or below are always treated as available. With no saved statuses, only the
        // level at database index 0 is available.
        if (levelID <= 0 || (LevelsStatus.Length == 0 && LevelDatabase.Instance.GetIndexById(levelID) == 0)) return true;
        if (LevelsStatus.Length == 0) return false;

        var levelData = LevelDatabase.Instance.StoryLevels.FirstOrDefault(lvl => lvl.LevelId == levelID);
        // Unknown level ids are an error here rather than returning false.
        if (levelData == null) throw new Exception("Incorrect Level ID");

        int levelDataIndex = Array.IndexOf(LevelDatabase.Instance.StoryLevels, levelData);
        if (levelDataIndex == 0) return true; // First Level is always Available

        var prevLevelData = LevelDatabase.Instance.StoryLevels[levelDataIndex - 1];

        var prevLevel = LevelsStatus.FirstOrDefault(lvl => lvl.LevelID == prevLevelData.LevelId);

        // For example, with MaxLevelAvailable 10, the level at index 10 stays locked even when
        // index 9 is completed.
        return prevLevel != null && prevLevel.Completed && levelDataIndex < LevelDatabase.Instance.MaxLevelAvailable;
    }

    public bool CheckCurrentLevelAvailable()
    {
        return CheckLevelAvailable(CurrentID);
    }

    public bool NextLevelExistsAndAvailable()
    {
        var i = LevelDatabase.Instance.GetIndexById(CurrentID) + 1;

        // GetIndexById returning -1 for an unknown CurrentID makes i zero, which is reported as no
        // next level.
        if(i == 0)
            return false;

        return i < LevelDatabase.Instance.MaxLevelAvailable && CheckLevelAvailable(LevelDatabase.Instance.StoryLevels[i].LevelId);
    }

    public bool NextLevelExists()
    {
        var i = LevelDatabase.Instance.GetIndexById(CurrentID) + 1;

        if (i == 0)
            return false;

        return i < LevelDatabase.Instance.MaxLevelAvailable;
    }

    public int GetLastAvailableLevelIndex()
    {
        return Array.IndexOf(LevelDatabase.Instance.StoryLevels, GetLastAvailableLevel());
    }

    /// <summary>
    /// Assumes LevelsStatus is ordered like StoryLevels, because a LevelsStatus position is used as
    /// a StoryLevels index. If the last completed status is at position 2, this returns
    /// StoryLevels[3], or StoryLevels[2] when 3 is not below MaxLevelAvailable.
    /// </summary>
    public StoryLevel GetLastAvailableLevel()
    {
        if (LevelsStatus.Length == 0)
            return LevelDatabase.Instance.StoryLevels[0];

        var lastLevel = LevelsStatus.LastOrDefault(lvl => lvl.Completed);

        if (lastLevel == null)
            return LevelDatabase.Instance.StoryLevels[0];

        int index = Array.IndexOf(LevelsStatus, lastLevel);

        return LevelDatabase.Instance.StoryLevels[
            index + 1 >= LevelDatabase.Instance.MaxLevelAvailable ? index : index + 1
        ];
    }

    public int GetCurrentIndex()
    {
        return GetIndexFromLevelId(CurrentID);
    }

    /// <summary>
    /// Returns -1 when there are no saved statuses or none matches the id; the result is a
    /// LevelsStatus position, not a StoryLevels one.
    /// </summary>
    public int GetIndexFromLevelId(int levelId)
    {
        if (LevelsStatus == null || LevelsStatus.Length == 0) return -1;

        var level = LevelsStatus.FirstOrDefault(lvl => lvl.LevelID == levelId);
        return level == null ? -1 : Array.IndexOf(LevelsStatus, level);
    }

    public LevelStatus GetCurrentLevel()
    {
        // Null when the current level has no saved status yet.
        return LevelsStatus.FirstOrDefault(x => x.LevelID == CurrentID);
    }

    public StoryLevel GetNextLevelData()
    {
        var currentLevelData = LevelDatabase.Instance.StoryLevels.FirstOrDefault(lvl => lvl.LevelId == CurrentID);
        // An unknown CurrentID gives IndexOf -1 and so index 0, the first level. When the current
        // level is last in StoryLevels, the index is past the end and the indexer throws.
        var index = Array.IndexOf(LevelDatabase.Instance.StoryLevels, currentLevelData) + 1;

        return LevelDatabase.Instance.StoryLevels[index];
    }
}

[Serializable]
public class LevelStatus
{
    public int LevelID;
    public bool Completed;
    public int RatedStars;
    public float TimeRecord;

    public LevelStatus(int levelId)
    {
        LevelID = levelId;
    }

    /// <summary>
    /// Keeps the largest value seen; TimeRecord starts at 0, so the first positive time is always
    /// stored and reported as a new record.
    /// </summary>
    public bool UpdateTimeRecord(float value)
    {
        if (value > TimeRecord)
        {
            TimeRecord = value;
            return true;
        }
        return false;
    }

    public void LevelCompleted()
    {
        Completed = true;
    }
}
