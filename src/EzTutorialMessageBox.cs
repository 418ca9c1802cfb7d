using UnityEngine;

/// <summary>
/// A tutorial's message, placed beside what it points at. It leaves the screen open to the
/// player, who is shown what to touch; with disableButton it has no button and stays until the
/// tutorial hides it.
/// </summary>
public class EzTutorialMessageBox : EzMessageBox
{
    public static EzTutorialMessageBox Show(string message, bool disableButton, MessageBoxPlace place, bool closeOnButtonClick)
    {
        var newBox = Instantiate(Resources.Load<EzTutorialMessageBox>("Prefabs/TutorialMessageBoxPanel"));
        newBox.CloseOnButtonClick = closeOnButtonClick;
        newBox.Init(message, string.Empty, disableButton ? ButtonsModes.WithoutButton : ButtonsModes.OkOnly, false, null, place);
        CommonPanel.AddChild(newBox.transform);

        newBox.transform.localScale = Vector3.one;
        newBox.transform.localPosition = Vector3.zero;

        return newBox;
    }

    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
    }
}
