/*
 * Guides the player to buy a car. On step 0 it takes a UITopCollider request and moves the
 * SelectSprite highlight over the buy button. It gives the highlight a new click trigger that
 * first ends the tutorial and then runs the button's own handler. EndofTutorial saves
 * BuyCarLearned. One second later it may ask the player to rate, then shows a final message. That
 * message's result closes the cars panel, shows the garage and switches the level view to Career
 * mode.
 */
using UnityEngine;

public class CarBuyTutorial : MainMenuTutorial
{
    public Transform BuyCarParent;
    public BlackBGPanel BlackBgPanel;
    public MenuGuiding StoryModeGuiding;

    public static CarBuyTutorial Instance;

    protected override void Awake()
    {
        base.Awake();
        // Instance always points at whichever CarBuyTutorial ran Awake last.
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
  
            CarDataView.Instance.DidntAskForBuyingCar = true;
            // The old trigger is removed before a new one is added further down, so SelectSprite
            // carries only this step's click handlers.
            var trigger = SelectSprite.gameObject.GetComponent<UIEventTrigger>();
            Destroy(trigger);

            var buyButton = BuyCarParent.GetComponentInChildren<BuyButton>();
            var btn = buyButton.GetComponent<UIButton>();
            var srcWidget = buyButton.GetComponent<UIWidget>();
            // The highlight copies the buy button's position, width and height so that it covers
            // exactly the control the player must press.
            SelectSprite.transform.position = buyButton.transform.position;
            SelectSprite.width = srcWidget.width;
            SelectSprite.height = srcWidget.height;

            SelectSprite.gameObject.SetActive(true);
            var tr = SelectSprite.gameObject.AddComponent<UIEventTrigger>();
            // Order matters here: EndofTutorial runs first, then btn.onClick[0], so one click both
            // closes the tutorial and performs the purchase. The buy button must have at least one
            // onClick delegate.
            tr.onClick = new System.Collections.Generic.List<EventDelegate>{new EventDelegate(this, "EndofTutorial"), btn.onClick[0]};
            if (UITopCollider.Instance != null)
            {
                SelectSprite.transform.parent = UITopCollider.Instance.transform;
            }
        }
        else if (CurrentStep == Steps.Length)
        {
            // This branch is reached once CurrentStep has run past the last step; it clears the
            // flag set in step 0 before the base CheckStep handles the finish.
            FindObjectOfType<CarDataView>().DidntAskForBuyingCar = false;
        }

        // The base CheckStep runs after the custom setup, so the highlight and its trigger already
        // exist when the step is initialized.
        base.CheckStep();
    }

    private void NextStep()
    {
        //بریم سراغ مرحله بعدی
        var s = Steps[CurrentStep] as MainMenuTutorialStep;
        // Completes the current step by passing it an OK result, as if its message box had been
        // confirmed.
        s.OnResult(EzMessageBox.Buttons.OkButton);
    }

    private void EndofTutorial()
    {
        var trigger = SelectSprite.gameObject.GetComponent<UIEventTrigger>();
        Destroy(trigger);
        SelectSprite.gameObject.SetActive(false);
        OnFinishedTraining();
        // The learned flag is written and saved at once, before the delayed prompts below.
        UserManager.Instance.userProfile.BuyCarLearned = true;
        UserManager.Instance.SaveToFile();

        // After one second, a player who has not rated is asked first. Yes opens the rating and
        // saves RatedGame. Both answers, and the already-rated path, end in
        // ShowEndOfTutorialMessage.
        Invoker.InvokeDelayed(() =>
        {
            if (!UserManager.Instance.userProfile.RatedGame)
            {
                EzMessageBox.Show(Localization.Get("RATE_US_DESC"), Localization.Get("RATE"), EzMessageBox.ButtonsModes.YesNo)
                    .OnResult = buttons =>
                    {
                        if (buttons == EzMessageBox.Buttons.YesButton)
                        {
                            RateUsButton.RateApp();
                            UserManager.Instance.userProfile.RatedGame = true;
                            UserManager.Instance.SaveToFile();
                        }

                        ShowEndOfTutorialMessage();
                    };
            }
            else
            {
                ShowEndOfTutorialMessage();
            }
        }, 1f);
        // These lines run immediately, not after the delay: the last item's pointer and the
        // highlight are hidden and the current step is completed.
        Items[Items.Length - 1].Pointer.gameObject.SetActive(false);
        SelectSprite.gameObject.SetActive(false);
        NextStep();
    }

    private void ShowEndOfTutorialMessage()
    {
        EzMessageBox.Show(Localization.Get("TUTORIAL_STAGE_1_DESC"), string.Empty, EzMessageBox.ButtonsModes.OkOnly)
            .OnResult = buttons =>
            {
                if (UITopCollider.Instance != null)
                {
                    UITopCollider.Instance.CancelRequest();
                }
                FindObjectOfType<CarsPanel>().Close();
                BlackBgPanel.ShowGaragePanel();
                StoryModeGuiding.gameObject.SetActive(true);
                // LevelDataView is looked up now but used 0.3 s later, after the garage panel is
                // shown, to switch to Career mode and select the last level.
                var ldv = FindObjectOfType<LevelDataView>();
                Invoker.InvokeDelayed(() =>
                {
                    ldv.ChangeGameMode(GameMode.Career);
                    ldv.SelectLastLevel();
                }, 0.3f);
            };
    }
}
