/*
 * Teaches low speed in one step in career mode. It skips the level at index 0 of the level
 * database and players with LowSpeedTrained set. Its finishing hook does nothing.
 */
using UnityEngine;

public class LowSpeedTutorial : InGameTutorial
{
    void Awake()
    {
        var isFirstLevel = false;

        // With no level progress the level does not count as the first one.
        if (GameManager.Instance.CurrentLevelProgress != null)
        {
            isFirstLevel = LevelDatabase.Instance.GetIndexById(GameManager.Instance.CurrentLevelProgress.LevelId) == 0;
        }

        if (UserManager.Instance.userProfile.LowSpeedTrained || GameManager.Instance.GameMode != GameMode.Career || isFirstLevel)
        {
            Destroy(this);
        }
    }

    protected override TutorialStep[] GetSteps()
    {
        return new TutorialStep[]
        {
            new LowSpeedStep()    
        };
    }

    protected override void OnFinishedTraining()
    {
    }
}
