/*
 * Shows the park place rejection step in career mode on any level but index 0 of the level
 * database. There is no profile flag check, and the finishing hook records nothing.
 */
using UnityEngine;

public class ParkPlaceRejectTutorial : InGameTutorial
{
    void Awake()
    {
        var isFirstLevel = false;

        if (GameManager.Instance.CurrentLevelProgress != null)
        {
            isFirstLevel = LevelDatabase.Instance.GetIndexById(GameManager.Instance.CurrentLevelProgress.LevelId) == 0;
        }

        if (GameManager.Instance.GameMode != GameMode.Career || isFirstLevel)
        {
            Destroy(this);
        }
    }

    protected override TutorialStep[] GetSteps()
    {
        return new TutorialStep[]
        {
            new ParkPlaceRejectStep()
        };
    }

    protected override void OnFinishedTraining()
    {
    }
}
