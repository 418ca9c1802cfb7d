/*
 * Sequences the first-play lessons. After StartupDelay it adds the controls tutorial, then the
 * classic gameplay tutorial, each chained back to NextTutorial through OnFinish. While a lesson
 * runs, police and truck events are off. Once both flags are set it turns them on, saves
 * PrimaryLearned, ends the game as tutorial completed and removes itself. It removes itself at
 * start if the basic lessons or PrimaryLearned are already done.
 */
using UnityEngine;

public class InGameTutorialController : MonoBehaviour
{
    public float StartupDelay = 0.5f;
    public static InGameTutorialController Instance { get; private set; }

    void Start()
    {

        if (UserManager.Instance.userProfile.BasicLearnsCompleted || UserManager.Instance.userProfile.PrimaryLearned)
        {
            Destroy(this);
            return;
        }

        // Only the first controller becomes Instance; a second one logs an error but still runs
        // its own sequence.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogError("There is more than one InGameTutorialController instance on the scene. Please keep only one of them.");
        }

        HUDPanel.Instance.HudInput.SetBrakeActive(false);

        Invoke("NextTutorial", StartupDelay);
    }

    public void ShowHelperArrow(Vector3 target)
    {
        if (UICamera.currentCamera == null)
        {
            return;
        }

        var arrow = HUDPanel.Instance.HudDisplay.HelperArrow;
        // Raises the target 3 world units so the arrow appears above it.
        target.y += 3;
        arrow.transform.localPosition = NGUIMath.WorldToLocalPoint(target, Camera.main, UICamera.currentCamera,
            CommonPanel.Transform);
        NGUIMath.OverlayPosition(arrow.transform, target, Camera.main, UICamera.currentCamera);
        var position = arrow.transform.position;
        // Forces the arrow's world z to 0 after the overlay placement.
        position.z = 0;
        arrow.transform.position = position;
        HUDPanel.Instance.HudDisplay.ShowHelperArrow();
    }

    /// <summary>
    /// Runs at startup and after each lesson finishes. Each finished lesson saves its flag, so the
    /// next call falls through to the following lesson. Example: with both flags unset, the calls
    /// go controls, then gameplay, then end the game.
    /// </summary>
    private void NextTutorial()
    {
        if (StartGameControlsTutorial())
        {
            SpecialEventManager.Instance.TogglePoliceIncoming(false);
            SpecialEventManager.Instance.ToggleTruckIncoming(false);
            return;
        }
        if (StartGamePlayTutorial())
        {
            SpecialEventManager.Instance.TogglePoliceIncoming(false);
            SpecialEventManager.Instance.ToggleTruckIncoming(false);
            return;
        }

        SpecialEventManager.Instance.TogglePoliceIncoming(true);
        SpecialEventManager.Instance.ToggleTruckIncoming(true);

        UserManager.Instance.userProfile.PrimaryLearned = true;
        UserManager.Instance.SaveToFile(false);

        GameManager.Instance.EndGame(true, EndGameReason.TutorialCompleted, false, StoryLevelStatus.Passed);
        Destroy(this);
    }

    private bool StartGameControlsTutorial()
    {
        if (!UserManager.Instance.userProfile.GameControlsTrained)
        {
            var t = gameObject.AddComponent<GameControlsTutorial>();
            t.OnFinish += NextTutorial;

            return true;
        }

        return false;
    }

    private bool StartGamePlayTutorial()
    {
        if (!UserManager.Instance.userProfile.ClassicGamePlayTrained)
        {
            var t = gameObject.AddComponent<ClassicGamePlayTutorial>();
            t.OnFinish += NextTutorial;
            return true;
        }
        else
        {
            // With the gameplay lesson already done, both steering buttons are turned back on.
            HUDPanel.Instance.HudInput.SetRightSteerActive(true);
            HUDPanel.Instance.HudInput.SetLeftSteerActive(true);
        }

        return false;
    }

    private bool StartFuelingTutorial()
    {
        if (!UserManager.Instance.userProfile.FuelingTrained)
        {
            var t = gameObject.AddComponent<FuelingTutorial>();
            t.OnFinish += NextTutorial;
            return true;
        }

        return false;
    }

    public void HideHelperArrow()
    {
        HUDPanel.Instance.HudDisplay.HideHelperArrow();
    }
}
