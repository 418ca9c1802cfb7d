using System.Collections;
using UnityEngine;

/// <summary>
/// A button of a message box: Init shows it with its text, and a click reports its role to the box.
/// </summary>
public class MessageButton : MonoBehaviour
{
    public UILabel Label;
    public UIButton Button;

    EzMessageBox _messageBox;
    EzMessageBox.Buttons _role;

    public void Init(EzMessageBox messageBox, EzMessageBox.Buttons role, string text)
    {
        _messageBox = messageBox;
        _role = role;
        gameObject.SetActive(true);
        if (Label != null && !string.IsNullOrEmpty(text))
            Label.text = text;
    }

    void OnClick()
    {
        if (_messageBox != null)
            _messageBox.OnButtonClick(_role);
    }

    /// <summary>
    /// Keeps the button from being clicked for a while, in real time.
    /// </summary>
    public void DeactivateForSeconds(float seconds)
    {
        StartCoroutine(Deactivating(seconds));
    }

    IEnumerator Deactivating(float seconds)
    {
        if (Button != null)
            Button.isEnabled = false;
        yield return new WaitForSecondsRealtime(seconds);
        if (Button != null)
            Button.isEnabled = true;
    }
}
