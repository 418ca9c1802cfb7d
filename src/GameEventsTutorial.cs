/// <summary>
/// Teaches the wanted level in one step, only in career mode on a non-special level and while
/// GameEventsTrained is unset. Otherwise Awake removes it; finishing saves the flag and removes it
/// too.
/// </summary>
public class GameEventsTutorial : InGameTutorial
{

    private void Awake()
    {

        if (UserManager.Instance.userProfile.GameEventsTrained || GameManager.Instance.GameMode != GameMode.Career
            || GameManager.Instance.IsSpecialLevel)
        {
            Destroy(this);
        }
    }
    protected override TutorialStep[] GetSteps()
    {
        return new TutorialStep[]
        {
            new WantedLevelStep()
        };
    }

    protected override void OnFinishedTraining()
    {
        UserManager.Instance.userProfile.GameEventsTrained = true;
        UserManager.Instance.SaveToFile(false);
        Destroy(this);
    }
}
