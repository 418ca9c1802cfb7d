/// <summary>
/// Teaches refueling with the fuel meter step and then the fueling step. On finishing it hides the
/// helper arrow through the controller and saves the FuelingTrained flag.
/// </summary>
public class FuelingTutorial : InGameTutorial
{

    protected override TutorialStep[] GetSteps()
    {
        return new TutorialStep[]
        {
            new FuelMeterStep(),
            new FuelingStep(),
        };
    }

    protected override void OnFinishedTraining()
    {
        InGameTutorialController.Instance.HideHelperArrow();
        UserManager.Instance.userProfile.FuelingTrained = true;
        UserManager.Instance.SaveToFile(false);
    }
}
