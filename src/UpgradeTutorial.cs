/*
 * Main-menu tutorial that guides the first upgrade. The upgrade button is disabled at the first
 * step and enabled again from the last, where clicks on SelectSprite go through a UIEventTrigger.
 * The first click runs the button's own action and swaps in the ending. The next click finishes
 * the tutorial, saves the profile and grants and shows a free car, then opens the endless-mode
 * guide.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class UpgradeTutorial : MainMenuTutorial
{
    private EventDelegate _firstUpgradeCachedAction;
    private EventDelegate _secondUpgradeCachedAction;

    public UIButton UpgradeButton;
    public BlackBGPanel BlackBgPanel;
    public GameObject UpgradeButtonPointer;
    public MenuGuiding EndlessGuiding;

    protected override void CheckStep()
    {
        if (CurrentStep == 0)
        {
            UpgradeButton.isEnabled = false;
        }

        if (CurrentStep == Steps.Length - 1)
        {
            UpgradeButton.enabled = true;

            _firstUpgradeCachedAction = new EventDelegate(this, "FirstUpgrade");
            // Reuses the button's first click handler, so its list must hold at least one entry by
            // the last step.
            _secondUpgradeCachedAction = UpgradeButton.onClick[0];

            var ev = SelectSprite.gameObject.AddComponent<UIEventTrigger>();
            ev.onClick = new List<EventDelegate> { _firstUpgradeCachedAction, _secondUpgradeCachedAction };
        }

        base.CheckStep();
    }

    private void FirstUpgrade()
    {
        StartCoroutine(FirstUpgradeRoutine());
    }

    private IEnumerator FirstUpgradeRoutine()
    {
        // Waits a frame before editing the trigger's click list, because that list is being run
        // for the current click when FirstUpgrade is called.
        yield return null;
        var eventTrigger = SelectSprite.GetComponent<UIEventTrigger>();

        eventTrigger.onClick.Remove(_firstUpgradeCachedAction);
        _firstUpgradeCachedAction = new EventDelegate(this, "EndofTutorial");
        eventTrigger.onClick.Add(_firstUpgradeCachedAction);
    }

    private void EndofTutorial()
    {
        if (SelectSprite != null)
        {
            Destroy(SelectSprite.gameObject.GetComponent<UIEventTrigger>());
        }

        if (UITopCollider.Instance != null)
        {
            UITopCollider.Instance.CancelRequest();
        }

        if (SelectSprite != null)
        {
            SelectSprite.gameObject.SetActive(false);
        }

        OnFinishedTraining();

        UserManager.Instance.userProfile.UpgradeLearned = true;
        UserManager.Instance.userProfile.BasicLearnsCompleted = true;
        UserManager.Instance.SaveToFile(false);

        GameManager.Instance.OnMainMenuShowPanel = MainMenuPanel.Garage;

        UpgradeButtonPointer.SetActive(false);

        // The completion box appears one second later; closing it starts the free-car sequence.
        Invoker.InvokeDelayed(() =>
            EzGuideMessageBox.Show(Localization.Get("HURRAHWELLDONE"), Localization.Get("TUTORIAL_COMPLETED"), Localization.Get("TUTORIAL_SURPRISE")).OnResult = (buttons) => { StartCoroutine(GetAndSelectPrideVanet()); },
            1.0f);
    }

    IEnumerator GetAndSelectPrideVanet()
    {
        CarDataView.Instance.GetCarForFree("PrideVanet");

        yield return null;

        CarDataView.Instance.SelectedCarId = string.Empty;
        CarDataView.Instance.GotoCar("PrideVanet");

        yield return null;

        // Any button in the prize box closes the upgrade panel and 3D view and turns on the
        // endless-mode guide.
        EzMessageBox.ShowCarMessage(Localization.Get("TUTORIAL_PLAY_ENDLESS"), Localization.Get("TUTORIAL_PRIZE_DESC")).OnResult = btn =>
        {
            UI3dCamera.Instance.SetState(false);
            UnityEngine.Object.FindObjectOfType<UpgradePanel>().Close(false);
            BlackBgPanel.ShowGaragePanel();
            EndlessGuiding.gameObject.SetActive(true);
        };
    }

    protected override void Update()
    {
        // -1 means no step is active, so nothing runs.
        if (CurrentStep == -1)
        {
            return;
        }

        if (CurrentStep >= Steps.Length - 1)
        {
            UpgradeButton.isEnabled = true;
        }

        // The current step's DoStep is polled every frame; true advances to the next step and
        // reapplies CheckStep, and past the last step the bounds check stops polling.
        if ((CurrentStep < Steps.Length) && (Steps[CurrentStep].DoStep(null, null, LastTimeUsed)))
        {
            CurrentStep++;
            CheckStep();
        }
    }
}
