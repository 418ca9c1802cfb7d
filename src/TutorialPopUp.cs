/*
 * HUD popup for in-game tutorial text, shown in a left or right box with an optional OK button.
 * The pause button is off while the popup is enabled. Show fills the chosen box, hides the other
 * and stores the callback. Its OK button starts transparent and turns visible after a delay of 2.
 * OnButton runs the stored callback, if any, and closes the popup.
 */
using UnityEngine;
using System;

public class TutorialPopUp : PopUp
{
    public GameObject LeftMsgBox;
    public GameObject RightMsgBox;
    public GameObject OkObjectLeft;
    public GameObject OkObjectRight;
    public UILabel MessageLabelLeft;
    public UILabel MessageLabelRight;
    System.Action OnOkButton;

    void OnEnable()
    {
        HUDPanel.Instance.HudInput.PauseButtonSetState(false);
    }

    void OnDisable()
    {
        HUDPanel.Instance.HudInput.PauseButtonSetState(true);
    }

    public void Show(string text, bool ShowInRightPos = false, bool showOk = false, System.Action OnOkButtonClicked = null)
    {
        if (ShowInRightPos)
        {
            LeftMsgBox.SetActive(false);
            RightMsgBox.SetActive(true);
            MessageLabelRight.text = text;
            OkObjectRight.SetActive(showOk);
            // Alpha is reset on every call, so each new message hides the OK button again before
            // the delayed reveal.
            OkObjectRight.GetComponent<UIWidget>().alpha = 0;
            Invoker.InvokeDelayed( () =>
            {
                OkObjectRight.GetComponent<UIWidget>().alpha = 1;
            },2);
        }
        else
        {
            RightMsgBox.SetActive(false);
            LeftMsgBox.SetActive(true);
            MessageLabelLeft.text = text;
            OkObjectLeft.SetActive(showOk);
            OkObjectLeft.GetComponent<UIWidget>().alpha = 0;
            Invoker.InvokeDelayed(() =>
            {
                OkObjectLeft.GetComponent<UIWidget>().alpha = 1;
            }, 2);
        }
        this.OnOkButton = OnOkButtonClicked;
        Show();
    }

    public void OnButton()
    {
        if (OnOkButton != null)
        {
            OnOkButton();
        }
        Close();
    }

}
