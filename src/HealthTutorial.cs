/// <summary>
/// Teaches health in one step, in career mode after the basic lessons and while HealthTrained is
/// unset. Otherwise Awake destroys it; finishing saves the flag and destroys it.
/// </summary>
public class HealthTutorial : InGameTutorial
{
    void Awake()
    {

        if (UserManager.Instance.userProfile.HealthTrained || GameManager.Instance.GameMode != GameMode.Career
            || !UserManager.Instance.userProfile.BasicLearnsCompleted)
        {
            Destroy(this);
        }
    }

    protected override TutorialStep[] GetSteps()
    {
        return new TutorialStep[]
        {
            new HealthStep()
        };
    }

    protected override void OnFinishedTraining()
    {
        UserManager.Instance.userProfile.HealthTrained = true;
        UserManager.Instance.SaveToFile(false);
        Destroy(this);
    }
}
