/*
 * Drives the garage walkthrough on the menu tutorial's step list and skips itself once
 * GarageLearned is saved. The first step requests the top UI collider. Reaching the end of the
 * steps calls EndofTutorial, which marks the lesson done and saves the profile. After a delay of 1
 * it shows a purchase message whose OK handler marks one car not free and disables it. That
 * handler then selects another car, closes the garage and shows the cars panel. Instance exposes
 * the live object.
 */
using UnityEngine;

public class GarageTutorial : MainMenuTutorial
{
    public BlackBGPanel BlackBgPanel;
    public static GarageTutorial Instance;

    protected override void Awake()
    {
        if (UserManager.Instance.userProfile.GarageLearned)
        {
            Destroy(this);
            // Destroy is deferred, so without this return base.Awake would still read the save
            // file and request the collider.
            return;
        }

        base.Awake();
        Instance = this;
    }

    protected override void CheckStep()
    {
        if (CurrentStep == 0)
        {
            if (UITopCollider.Instance != null)
            {
                UITopCollider.Instance.Request();
            }
        }
        else if (CurrentStep == Steps.Length)
        {
            Destroy(SelectSprite.gameObject.GetComponent<UIEventTrigger>());
            EndofTutorial();
        }
        // At the end this still runs MainMenuTutorial.CheckStep, which cancels the collider
        // request, calls OnFinishedTraining again and may destroy the object.
        base.CheckStep();
    }

    /// <summary>
    /// Completes the current step as if its OK button were pressed; the cast relies on steps built
    /// by MainMenuTutorial.GetSteps.
    /// </summary>
    void NextStep()
    {
        (Steps[CurrentStep] as MainMenuTutorialStep).OnResult(EzMessageBox.Buttons.OkButton);
    }

    void EndofTutorial()
    {
        Destroy(SelectSprite.gameObject.GetComponent<UIEventTrigger>());
        SelectSprite.gameObject.SetActive(false);
        // GarageTutorial does not override this, so it writes the menu tutorial's own save file
        // under StorageSaveName.
        OnFinishedTraining();
        UserManager.Instance.userProfile.GarageLearned = true;
        UserManager.Instance.SaveToFile(false);

        Invoker.InvokeDelayed(() =>
        {
            EzMessageBox.Show(Localization.Get("TUTORIAL_FIRST_CAR_PURCHASE"), string.Empty, EzMessageBox.ButtonsModes.OkOnly, null, null, false).OnResult = buttons =>
            {
                var car = CarDatabase.Instance.GetByCarName("Nissan");
                car.Free = false;
                CarDataView.Instance.CarSetEnabled(car.Prefab.name, false);
                CarDataView.Instance.SelectCarFromDatabase("Sepache");
                if (UITopCollider.Instance != null)
                {
                    UITopCollider.Instance.CancelRequest();
                }
                FindObjectOfType<GaragePanel>().Close(false);
                CarDataView.Instance.NormalMode();
                BlackBgPanel.ShowCarsPanel();
            };
        }, 1f);

        Items[Items.Length - 1].Pointer.gameObject.SetActive(false);
        Items[Items.Length - 1].TargetSprite.gameObject.SetActive(false);
        SelectSprite.gameObject.SetActive(false);
    }
}
