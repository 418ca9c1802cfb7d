/*
 * Hides or reveals an NGUI element and plays sibling tweens around it. CheckForAlpha deactivates
 * the object once its widget's alpha, or failing that its panel's alpha, is zero. PlayForward
 * reactivates it, plays its own tweener, and 0.11 s later runs the focus-gain arrays. PlayReverse
 * runs the focus-loss arrays first and reverses its own tweener 0.21 s later.
 */
using UnityEngine;
public class IfZeroAlphaDisable : MonoBehaviour
{
    public UITweener[] LostFocusForward;
    public UITweener[] LostFocusReverse;
    public UITweener[] GetFocusForward;
    public UITweener[] GetFocusReverse;
    private UIWidget _widget;
    private UITweener _tweener;
    private UIPanel _panel;
    /// <summary>
    /// Caches the components. PlayForward and PlayReverse use _tweener without a null check, so a
    /// UITweener must sit on this object.
    /// </summary>
    private void Awake()
    {
        _widget = GetComponent<UIWidget>();
        _tweener = GetComponent<UITweener>();
        _panel = GetComponent<UIPanel>();
    }
    public void CheckForAlpha()
    {
        if(_widget != null && _widget.alpha == 0)
        {
            gameObject.SetActive(false);
        }
        else if (_panel != null && _panel.alpha == 0)
        {
            gameObject.SetActive(false);
        }
    }
    public void PlayForward()
    {
        gameObject.SetActive(true);
        _tweener.PlayForward();
        Invoker.InvokeDelayed(
            () =>
            {
                foreach (UITweener tweener in GetFocusForward)
                {
                    tweener.PlayForward();
                }
                foreach (UITweener tweener in GetFocusReverse)
                {
                    tweener.PlayReverse();
                }
            },
            0.11f);
    }
    public void PlayReverse()
    {
        foreach (UITweener tweener in LostFocusForward)
        {
            tweener.PlayForward();
        }
        foreach (UITweener tweener in LostFocusReverse)
        {
            tweener.PlayReverse();
        }
        Invoker.InvokeDelayed(
            () =>
            {
                _tweener.PlayReverse();
            },
            0.21f);
    }
}
