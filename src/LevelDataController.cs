/*
 * Keeps the player's story progress: the current level id, per-level completion and stars, and the
 * game mode. Level order comes from LevelDatabase.Instance.StoryLevels, while Data.LevelsStatus
 * entries are matched to it by LevelID. Seasons are blocks of ten levels; completing a block's
 * tenth level raises the profile's LastSeasonUnlocked and checks for an all-three-star
 * achievement. Changes end in UpdateView, which informs listeners and saves.
 */
using System;
using System.Linq;
using UnityEngine;

public class LevelDataController : BaseController<LevelDataEntity> {
    public LevelDataController()
    {
        _model = new LevelDataModel();
        promise = _model.LoadData();
        InformAll();
    }

    public void SelectLevel(int index)
    {
        // index is a position in StoryLevels; what is stored is that level's id.
        Data.CurrentID = LevelDatabase.Instance.StoryLevels[index].LevelId;

        UpdateView();
    }

    public void SelectLastLevel()
    {
        if (Data == null)
            return;

        if (Data.LevelsStatus.Length > 0)
        {
            var lastLevel = Data.GetLastAvailableLevel();
            Data.CurrentID = lastLevel.LevelId;
            UpdateView();
        }
        else
        {
            // With no statuses yet, the first story level is selected.
            Data.CurrentID = LevelDatabase.Instance.StoryLevels[0].LevelId;
            UpdateView();
        }
    }

    public int GetLastLevelIndex()
    {
        if (Data.LevelsStatus.Length > 0)
        {
            var lastLevel = Data.GetLastAvailableLevel();
            return lastLevel.LevelId;
        }

        return LevelDatabase.Instance.StoryLevels[0].LevelId;
    }

    public void Nextlevel()
    {
        if (Data.NextLevelExistsAndAvailable())
        {
            Data.CurrentID = Data.GetNextLevelData().LevelId;
            UpdateView();
        }
    }

    public void PreviousLevel()
    {
        // Steps back by database position and does nothing at position 0.
        if (LevelDatabase.Instance.GetIndexById(Data.CurrentID) > 0)
        {
            Data.CurrentID = LevelDatabase.Instance.StoryLevels[LevelDatabase.Instance.GetIndexById(Data.CurrentID) - 1].LevelId;
            UpdateView();
        }
    }

    public void LevelCompleted(int stars)
    {
        LevelStatus levelStatus = Data.LevelsStatus.FirstOrDefault(lvl => lvl.LevelID == Data.CurrentID);
        if (levelStatus == null)
        {
            Debug.LogError("IncorrectLevel");
            return;
        }
        //get not completed before for check season completed
        var notCompletedBefore = !levelStatus.Completed;
        // notCompletedBefore must be read before this call marks the level completed, so the
        // first-completion checks below still see the old state.
        levelStatus.LevelCompleted();

        int currentRatedStars = levelStatus.RatedStars;
        // Stars only go up: a stored 3 stays when 2 are earned. currentRatedStars keeps the old
        // value for the tutorial check.
        if (currentRatedStars < stars)
        {
            levelStatus.RatedStars = stars;
        }

        //Check if prev level is completed then mark season complete
        CheckIfSeasonCompleted(levelStatus.LevelID, notCompletedBefore);

        //score update
        ScoreManager.Instance.StoryHighScoreStars = Data.LevelsStatus.Sum(x => x.RatedStars);

        // One-based position, so 13 is the thirteenth story level and 10, 20, 30 the last level of
        // each of the first three seasons; the endless offer appears only on a first completion.
        var levelIndex = LevelDatabase.Instance.GetIndexById(levelStatus.LevelID) + 1;

        if (notCompletedBefore && levelIndex == 13)
        {
            GameManager.ShowEndlessModeOffer();
        }

        //boss level achievements
        if (stars == 3)
        {
            if (levelIndex == 10)
            {
                Achievements.Instance.BossLevelCompleted(0);
                //new 3 star boss score -> start achievement tutorial
                if (currentRatedStars < stars)
                    AchievementTutorial.StartTutorial();
            }
            else if (levelIndex == 20)
            {
                Achievements.Instance.BossLevelCompleted(1);
            }
            else if (levelIndex == 30)
            {
                Achievements.Instance.BossLevelCompleted(2);
            }
        }

        UpdateView();
    }

    public void AllLevelsUnlock(LevelDataEntity data = null)
    {
        UnlockLevelsTo(LevelDatabase.Instance.StoryLevels.Length, data);
    }

    public void UnlockLevelsTo(int targetLevel, LevelDataEntity data = null)
    {
        if (data == null)
            data = Data;

        // Stops at MaxLevelAvailable even when targetLevel is larger.
        for (int i = 0; i < targetLevel; i++)
        {
            if (i >= LevelDatabase.Instance.MaxLevelAvailable)
            {
                break;
            }
            var levelData = LevelDatabase.Instance.StoryLevels[i];
            // Creates the status if missing so the lookup below finds it.
            CreateEntityForLevel(data, levelData.LevelId);

            LevelStatus levelStatus = data.LevelsStatus.FirstOrDefault(x => x.LevelID == levelData.LevelId);
            var notCompletedBefore = !levelStatus.Completed;
            levelStatus.LevelCompleted();
            // Bulk unlock gives at least one star, keeping a higher score.
            levelStatus.RatedStars = Mathf.Max(levelStatus.RatedStars, 1);

            //check if level done -> to rescue / unlock new season
            CheckIfSeasonCompleted(levelData.LevelId, notCompletedBefore);
        }

        UpdateView();
    }

    private int GetSeasonIndexFromLevelId(int levelId)
    {
        //get level's index
        int index = Data.GetIndexFromLevelId(levelId);

        // index / 10 is already integer division: positions 0 to 9 give season 0, 23 gives season
        // 2.
        return Mathf.FloorToInt(index / 10);
    }

    private void CheckIfSeasonCompleted(int levelId, bool notCompletedBefore)
    {
        //get season index from levelId
        int seasonIndex = GetSeasonIndexFromLevelId(levelId);

        //reach last level
        StoryLevel lastSeasonlevelData = LevelDatabase.Instance.StoryLevels[9 + seasonIndex * 10];
        // The last level of season s sits at StoryLevels[9 + 10s], e.g. position 19 for season 1;
        // an index of -1 skips the check.
        int lastLevelIndex = Data.GetIndexFromLevelId(lastSeasonlevelData.LevelId);
        if (lastLevelIndex > -1 && Data.LevelsStatus[lastLevelIndex].Completed)
        {
            // Max keeps LastSeasonUnlocked from going down; completing season 0 makes it at least
            // 1.
            UserManager.Instance.userProfile.LastSeasonUnlocked = Mathf.Max(seasonIndex + 1, UserManager.Instance.userProfile.LastSeasonUnlocked);
            UserManager.Instance.SaveToFile();

            CheckForSeason3Star(seasonIndex);
        }
    }

    private void CheckForSeason3Star(int seasonIndex)
    {
        //season 3 star check 
        var allHave3Stars = Data.LevelsStatus.Skip(seasonIndex * 10).Take(Mathf.Min(Data.LevelsStatus.Length, 10)).FirstOrDefault(x => x.RatedStars < 3) == null;
        // The block is positions seasonIndex * 10 onward in LevelsStatus, so this relies on
        // statuses stored in level order; fewer statuses are checked as they are, and an empty
        // block counts as perfect.
        if (allHave3Stars)
        {
            Achievements.Instance.SeasonCompletedPerfect(seasonIndex);
        }
    }

    public void CreateEntityForLevel(LevelDataEntity data, int levelId)
    {
        if (data == null)
            data = Data;

        // Appends a status only when none has this id, and saves the given data at once, which may
        // be an entity other than Data.
        if (data.LevelsStatus.Length == 0 || data.LevelsStatus.FirstOrDefault(lvl => lvl.LevelID == levelId) == null)
        {
            Array.Resize(ref data.LevelsStatus, data.LevelsStatus.Length + 1);
            data.LevelsStatus[data.LevelsStatus.Length - 1] = new LevelStatus(levelId);

            _model.SaveData(data);
        }
    }


    public void ChangeGameMode(GameMode gameMode)
    {
        Data.CurrentGameMode = gameMode;
        UpdateView();
    }

    private void UpdateView()
    {
        InformAll();
        _model.SaveData(Data);
    }

    private readonly LevelDataModel _model;
}
