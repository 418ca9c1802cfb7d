using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The level selector: the game modes, the story map of seasons with each level's lock, stars and
/// gems, and the selected level's details; it starts the game in the chosen mode.
/// </summary>
public class LevelDataView : MonoBehaviour
{
    public static LevelDataView Instance;

    public UIScrollView LevelSelectorScrollView;
    public ScrollMarkerParent ScrollMarker;
    public GameModeSidePanel SidePanel;

    private LevelDataController _controller;
    private readonly List<LevelButton> _levelButtons = new List<LevelButton>();
    private LevelButton _focusedButton;

    void Awake()
    {
        Instance = this;
        _controller = new LevelDataController();
    }

    /// <summary>
    /// Builds the map from the database's season pages, the story levels in order over their level
    /// buttons, then shows the saved progress; with no level chosen yet, the last open one is.
    /// </summary>
    void Start()
    {
        int levelIndex = 0;
        for (int i = 0; i < LevelDatabase.Instance.SeasonPrefabs.Length; i++)
        {
            SeasonItem season = Instantiate(LevelDatabase.Instance.SeasonPrefabs[i].Load(), ScrollMarker.ScrollItemsParent).GetComponent<SeasonItem>();
            season.Index = i;
            foreach (LevelButton button in season.GetComponentsInChildren<LevelButton>(true))
            {
                if (levelIndex >= LevelDatabase.Instance.StoryLevels.Length)
                {
                    button.gameObject.SetActive(false);
                    continue;
                }
                button.Init(levelIndex++);
                button.Container = season;
                LevelButton clicked = button;
                button.Button.onClick.Add(new EventDelegate(() => SelectLevel(clicked)));
                _levelButtons.Add(button);
            }
        }
        ScrollMarker.Init();

        _controller.OnDataChanged += ShowData;
        if (LevelDatabase.Instance.GetById(_controller.Data.CurrentID) == null)
        {
            _controller.SelectLastLevel();
        }
        else
        {
            ShowData(_controller.Data);
        }
    }

    private void SelectLevel(LevelButton button)
    {
        if (!button.Locked)
        {
            _controller.SelectLevel(LevelDatabase.Instance.GetIndexById(button.TargetLevelID));
        }
    }

    public void ChangeGameMode(GameMode gameMode)
    {
        _controller.ChangeGameMode(gameMode);
    }

    public void SelectLastLevel()
    {
        _controller.SelectLastLevel();
    }

    /// <summary>
    /// Starts the given story level, or the selected one when null, in the chosen mode: the session
    /// goes to the game manager and the game scene is loaded. A locked story level starts only with
    /// ignoreLock.
    /// </summary>
    public void StartGame(StoryLevel level, bool ignoreLock)
    {
        LevelDataEntity data = _controller.Data;
        if (level != null)
        {
            _controller.SelectLevel(LevelDatabase.Instance.GetIndexById(level.LevelId));
        }
        level = LevelDatabase.Instance.GetById(data.CurrentID);
        bool career = data.CurrentGameMode == GameMode.Career;
        if (career)
        {
            if (!ignoreLock && !data.CheckLevelAvailable(level.LevelId)) return;
            // The level's status is what its completion is written to.
            _controller.CreateEntityForLevel(data, level.LevelId);
            int index = LevelDatabase.Instance.GetIndexById(level.LevelId);
            GameManager.Instance.CareerModeLevelIndex = index;
            GameManager.Instance.CurrentSeasonNumber = Utilities.LevelIndexToSeason(index);
            GameManager.Instance.CurrentLevelNumber = index + 1;
        }
        GameManager.Instance.GameMode = data.CurrentGameMode;
        GameManager.Instance.CurrentLevelProgress = career ? level : null;
        LevelChange.LoadLevelAsync("MainLevel");
    }

    private void ShowData(LevelDataEntity data)
    {
        int lastIndex = data.GetLastAvailableLevelIndex();
        foreach (LevelButton button in _levelButtons)
        {
            int index = LevelDatabase.Instance.GetIndexById(button.TargetLevelID);
            StoryLevel level = LevelDatabase.Instance.StoryLevels[index];
            LevelStatus status = data.LevelsStatus.FirstOrDefault(x => x.LevelID == level.LevelId);
            bool completed = status != null && status.Completed;
            int stars = status == null ? 0 : status.RatedStars;
            button.SetLocked(!data.CheckLevelAvailable(level.LevelId));
            button.SetRatedStars(stars);
            // The gems of the stars not won yet.
            button.SetRemainedGem((3 - stars) * level.GemRewardEachStar);
            if (level.BossLevel) button.BossLevel();
            if (index == lastIndex) button.CurrentLevel(completed);
            else if (completed) button.PastLevel();
        }

        foreach (GameModeButton modeButton in GetComponentsInChildren<GameModeButton>(true))
        {
            if (modeButton.TargetGameMode == data.CurrentGameMode) modeButton.GetFocus();
            else modeButton.LostFocus();
        }

        // The story map and the level's details are for the story mode only; the endless mode's
        // side panel shows the player's records.
        bool career = data.CurrentGameMode == GameMode.Career;
        LevelSelectorScrollView.gameObject.SetActive(career);
        StoryLevel selected = LevelDatabase.Instance.GetById(data.CurrentID);
        if (!career)
        {
            UserProfile.RecordData records = UserManager.Instance.userProfile.UserRecordData;
            SidePanel.FillInfo(records.DistanceRecord, records.LoadRecord);
            return;
        }
        if (selected == null) return;

        SidePanel.FillInfo(LevelDatabase.Instance.GetIndexById(selected.LevelId), selected.LevelProgress.Sum(step => step.NumberOfTracks), (int)selected.LevelProgress.Sum(step => step.TimeLimit));
        LevelButton focused = _levelButtons.FirstOrDefault(x => x.TargetLevelID == selected.LevelId);
        if (focused != _focusedButton)
        {
            if (_focusedButton != null) _focusedButton.SetFocus(false, LevelSelectorScrollView);
            focused.SetFocus(true, LevelSelectorScrollView);
            _focusedButton = focused;
        }
    }
}
