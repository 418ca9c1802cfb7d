using System.Collections;
using UnityEngine;

/// <summary>
/// The main menu's first panel. It leaves with its tweeners played back before another panel
/// shows, and comes back with them played forward.
/// </summary>
public class HomePanel : MenuControlBase
{
    public UITweener[] ShowingTweeners = new UITweener[0];

    public override void Show()
    {
        base.Show();
        foreach (UITweener tweener in ShowingTweeners)
            tweener.PlayForward();
    }

    public void ShowPanelAfterAnimation(MenuControlBase panel)
    {
        StartCoroutine(ShowingPanelAfterAnimation(panel));
    }

    IEnumerator ShowingPanelAfterAnimation(MenuControlBase panel)
    {
        float duration = 0;
        foreach (UITweener tweener in ShowingTweeners)
        {
            tweener.PlayReverse();
            duration = Mathf.Max(duration, tweener.delay + tweener.duration);
        }
        yield return new WaitForSecondsRealtime(duration);
        Close();
        GetComponentInParent<UIRoot>().GetComponentInChildren<BlackBGPanel>(true).LastPanel = panel;
        panel.Show();
    }
}
