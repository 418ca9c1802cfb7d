using UnityEngine;

/// <summary>
/// Base of the main menu's panels. A panel with a BackPanel hands the back button a return to it
/// when shown.
/// </summary>
public class MenuControlBase : MonoBehaviour
{
    public MenuControlBase BackPanel;

    public virtual void Show()
    {
        gameObject.SetActive(true);
        if (BackButton.Instance == null)
            return;
        if (BackPanel != null)
            BackButton.Instance.SetEvent(new EventDelegate(Back));
        else
            BackButton.Instance.RemoveEvent();
    }

    public virtual void Close(bool animated = true)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes this panel and shows the one it was opened from.
    /// </summary>
    public void Back()
    {
        Close();
        GetComponentInParent<UIRoot>().GetComponentInChildren<BlackBGPanel>(true).LastPanel = BackPanel;
        BackPanel.Show();
    }
}
