/*
 * Shows one menu tutorial message and reports the step done after the player answers. The first
 * DoStep call fits the marker over the target widget, shows the pointer and opens the message box
 * with OnResult subscribed. Later calls only return the result. OnResult hides the visuals and
 * sets the result, so the next poll advances the tutorial.
 */
using UnityEngine;

public class MainMenuTutorialStep : TutorialStep
{
    public string Message;
    public UIWidget SelectWidget;
    public UIWidget Marker;
    public UIWidget Pointer;
    public bool DisableButton;
    public MessageBoxPlace Place;
    public bool DontHideMessage;
    bool result;
    bool isShowing;
    EzTutorialMessageBox messageBox;

    /// <summary>
    /// Nothing to prepare; all setup happens on the first DoStep call.
    /// </summary>
    public override void Init(CarMove carmove)
    {

    }

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        // isShowing keeps each poll from opening another message box.
        if (!isShowing)
        {
            isShowing = true;

            if (SelectWidget != null && Marker != null)
            {
                MatchHighlighter(Marker, SelectWidget);
            }
            if (Pointer != null)
            {
                Pointer.gameObject.SetActive(true);
            }

            messageBox = EzTutorialMessageBox.Show(Message, DisableButton, Place, true);
            messageBox.OnResult += OnResult;
        }

        return result;

    }

    public void OnResult(EzMessageBox.Buttons button)
    {
        // With DontHideMessage the message, marker and pointer stay visible into the next step.
        if (messageBox != null && !DontHideMessage)
        {
            messageBox.gameObject.SetActive(false);
        }
        if (Marker != null && !DontHideMessage)
        {
            Marker.gameObject.SetActive(false);
        }
        if (Pointer != null && !DontHideMessage)
        {
            Pointer.gameObject.SetActive(false);
        }
        result = true;
    }
}
