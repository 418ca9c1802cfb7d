using System.Linq;
using UnityEngine;

/// <summary>
/// The result screen of a story level. A passed level shows its stars (one for the duties done,
/// one for a truck without damage, one for no continue used) and saves them, and pays the level's
/// first-time reward, the gems of the new stars and the XP of the stars; a lost one shows why.
/// Then the missions show how far they came: a completed one gives its XP and is replaced.
/// </summary>
public class StoryResultPanel : MonoBehaviour
{
    public ResultPassedRoot PassedRoot;
    public GameObject FailedRoot;
    public UILabel FailedReasonLabel;
    public UISprite FailedReasonSprite;
    public UILabel CoinLabel;
    public UILabel GemLabel;
    public MissionResult MissionResult;
    public GameObject NextLevelButton;
    public string[] StarKeys = { "STAR_DUTY_DONE", "STAR_NO_DAMAGE", "STAR_NO_CONTINUE" };

    public bool IsAnimationFinished { get; private set; }

    public void Show(EndGameReason reason, StoryLevelStatus status)
    {
        gameObject.SetActive(true);
        int coins = 0;
        int gems = 0;
        float duration = 0;
        bool passed = status == StoryLevelStatus.Passed;
        NextLevelButton.SetActive(false);
        FailedRoot.SetActive(!passed);
        if (passed)
        {
            StoryLevel level = GameManager.Instance.CurrentLevelProgress;
            LevelDataController levels = new LevelDataController();
            LevelStatus before = levels.Data.GetCurrentLevel();
            int oldStars = before.RatedStars;
            bool firstTime = !before.Completed;
            int stars = GiveStars();
            levels.LevelCompleted(stars);
            // A passed story level ends the level selector's lesson.
            UserManager.Instance.userProfile.Level1Learned = true;
            UserManager.Instance.SaveToFile(false);
            gems = Mathf.Max(stars - oldStars, 0) * level.GemRewardEachStar;
            if (firstTime && level.LevelReward.TypeOfReward == StoryLevel.Reward.RewardType.Coin)
                coins = level.LevelReward.RewardCount;
            else if (firstTime && level.LevelReward.TypeOfReward == StoryLevel.Reward.RewardType.Gem)
                gems += level.LevelReward.RewardCount;
            ItemMaster.GiveCoin(coins);
            ItemMaster.GiveGem(gems);
            int oldLevel, newLevel;
            ItemMaster.GiveXp(stars * level.XpGivenEachStar, out oldLevel, out newLevel);
            ItemMaster.CheckForLevelIncreased(oldLevel, newLevel);
            NextLevelButton.SetActive(levels.Data.NextLevelExistsAndAvailable());
            duration = PassedRoot.Activate();
        }
        else
        {
            FailedReasonLabel.text = GameManager.GetTitleFromEndGameReason(reason);
            FailedReasonSprite.spriteName = GameManager.GetSpriteNameFromEndGameReason(reason);
        }
        CoinLabel.text = ((int)GameManager.Instance.InGameCoin + coins).ToString();
        GemLabel.text = gems.ToString();
        ShowMissions(MissionResult);
        Invoke("AnimationFinished", duration);
    }

    int GiveStars()
    {
        int maxHealth = CarDatabase.Instance.GetByCarName(GameManager.Instance.CurrentCarStatus.CarName).MaxHealth;
        bool[] won = { true, GameManager.Instance.CurrentHealth >= maxHealth, !GameManager.Instance.UsedEasyMaker };
        int stars = 0;
        for (int i = 0; i < won.Length; i++)
        {
            if (won[i])
            {
                PassedRoot.RatedStars[i].Give(Localization.Get(StarKeys[i]));
                stars++;
            }
        }
        return stars;
    }

    /// <summary>
    /// The missions' evaluation at the end of a game in every mode, shown on the result's mission
    /// page where the game has one.
    /// </summary>
    public static void ShowMissions(MissionResult MissionResult)
    {
        MissionController missions = new MissionController();
        MissionEntity data = missions.Data;
        MissionStatus[] current = data.GetCurrentMissions();
        foreach (MissionStatus mission in current)
        {
            if (mission.MissionType == MissionType.Fruit)
                missions.FruitEmptyUpdated(mission.FruitType, mission.GetCurrentAmount());
            else
                missions.MissionCountUpdated(mission.MissionType, mission.GetCurrentAmount());
        }
        MissionResult?.Init(current);
        for (int i = 0; i < current.Length; i++)
        {
            if (!current[i].CurrentTargetCompleted)
                continue;
            MissionResult?.ItemCompleted(current[i]);
            MissionStatus next;
            int oldLevel, newLevel;
            data.TargetCompleted(i, out next, out oldLevel, out newLevel);
            ItemMaster.CheckForLevelIncreased(oldLevel, newLevel);
        }
        missions.SaveData(data);
    }

    void AnimationFinished()
    {
        IsAnimationFinished = true;
    }

    public void OnMenuClick()
    {
        GameManager.Instance.OnMainMenuShowPanel = MainMenuPanel.LevelSelector;
        LevelChange.LoadLevelAsync("MainMenu", true);
    }

    public void OnRetryClick()
    {
        LevelChange.LoadLevelAsync("MainLevel", true);
    }

    public void OnNextLevelClick()
    {
        new LevelDataController().Nextlevel();
        OnMenuClick();
    }
}
