using UnityEngine;

/// <summary>
/// On a locked item: a click tells the player which level unlocks it.
/// </summary>
public class ShowLevelRequiredMessageOnClick : MonoBehaviour
{
    string _message;
    int _levelRequired;

    public void Init(string message, int levelRequired)
    {
        _message = message;
        _levelRequired = levelRequired;
    }

    void OnClick()
    {
        EzMessageBox.Show(string.Format(_message, _levelRequired));
    }
}
