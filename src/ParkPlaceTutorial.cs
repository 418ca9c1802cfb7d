/*
 * Teaches park places in one step once the basic lessons are done, while ParkPlaceTrained is
 * unset. Finishing saves the flag and removes the component; otherwise Awake removes it early.
 */
using UnityEngine;

public class ParkPlaceTutorial : InGameTutorial
{
    void Awake()
    {
        if (UserManager.Instance.userProfile.ParkPlaceTrained || !UserManager.Instance.userProfile.BasicLearnsCompleted)
        {
            Destroy(this);
        }
    }

    protected override TutorialStep[] GetSteps()
    {
        return new TutorialStep[]
        {
            new ParkPlaceStep()
        };
    }

    protected override void OnFinishedTraining()
    {
        UserManager.Instance.userProfile.ParkPlaceTrained = true;
        UserManager.Instance.SaveToFile(false);
        Destroy(this);
    }
}
