using UnityEngine;

/// <summary>
/// A line of the mission box: one mission's text.
/// </summary>
public class DutyMessageItem : MonoBehaviour
{
    public UILabel MessageLabel;

    public void Init(string message)
    {
        MessageLabel.text = message;
    }
}
