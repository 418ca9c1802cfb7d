/*
 * Runs the core gameplay lesson as four steps in fixed order: loading a fruit box, the fuel meter,
 * fueling and emptying the box. When the steps are done it hides the helper arrow and saves
 * ClassicGamePlayTrained to the profile.
 */
using UnityEngine;

public class ClassicGamePlayTutorial : InGameTutorial
{

    protected override TutorialStep[] GetSteps()
    {
        return new TutorialStep[]
        {
            new LoadAFruitBoxStep(),
            new FuelMeterStep(),
            new FuelingStep(),
            new EmptyFruitBoxStep()
        };
    }

    protected override void OnFinishedTraining()
    {    
        HUDPanel.Instance.HudDisplay.HideHelperArrow();
        UserManager.Instance.userProfile.ClassicGamePlayTrained = true;
        UserManager.Instance.SaveToFile(false);
    }
}
