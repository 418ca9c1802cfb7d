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
    float _enableTime;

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
        if (_messageBox != null && (Button == null || Button.isEnabled))
            _messageBox.OnButtonClick(_role);
    }

    /// <summary>
    /// Keeps the button from being clicked for a while, in real time. The box may hide and show
    /// the button meanwhile, so the time is kept rather than a coroutine, which hiding stops.
    /// </summary>
    public void DeactivateForSeconds(float seconds)
    {
        _enableTime = Time.realtimeSinceStartup + seconds;
        if (Button != null)
            Button.isEnabled = false;
    }

    void Update()
    {
        if (_enableTime > 0 && Time.realtimeSinceStartup >= _enableTime)
        {
            _enableTime = 0;
            if (Button != null)
                Button.isEnabled = true;
        }
    }
}
