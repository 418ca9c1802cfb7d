/*
 * Builds the controls lesson from the current game settings. Manual acceleration adds a gas step,
 * and button steering adds left and right steer steps. The result therefore has three, one, two or
 * zero steps. Finishing sets GameControlsTrained and saves the profile.
 */
using UnityEngine;

public class GameControlsTutorial : InGameTutorial
{
    protected override TutorialStep[] GetSteps()
    {
        var hasManualAccel = GameSettings.Data.AccerationType == AccelerationType.Manual;
        var hasSteerButton = GameSettings.Data.SteeringType == SteeringType.Button;

        if (hasManualAccel)
        {
            if (hasSteerButton)
            {
                return new TutorialStep[]
                {
                    new GasStep(),
                    new LeftSteerStep(),
                    new RightSteerStep()
                };
            }
        }
        
        if (hasManualAccel && !hasSteerButton)
        {
            return new TutorialStep[]
                {
                    new GasStep()
                };
        }

        if(hasSteerButton && !hasManualAccel)
        {
            return new TutorialStep[]
                {
                    new LeftSteerStep(),
                    new RightSteerStep()
                };
        }
        // Automatic acceleration with non-button steering leaves nothing to teach, so the array is
        // empty.
        return new TutorialStep[]{};

    }

    protected override void OnFinishedTraining()
    {
        UserManager.Instance.userProfile.GameControlsTrained = true;
        UserManager.Instance.SaveToFile(false);
    }
}
