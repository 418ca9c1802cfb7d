/*
 * A button that switches the parent LevelDataView to its game mode on click. LostFocus and
 * GetFocus play designer-set tweens forward or in reverse, and GetFocus first starts an optional
 * tween queue.
 */
using UnityEngine;

public class GameModeButton : MonoBehaviour {

    public GameMode TargetGameMode;
    public TweenQueue TweenQueueToPlay;
    public UITweener[] LostFocusForward;
    public UITweener[] LostFocusReverse;
    public UITweener[] GetFocusForward;
    public UITweener[] GetFocusReverse;

    LevelDataView _levelDataView;

    void Awake()
    {
        _levelDataView = GetComponentInParent<LevelDataView>();
    }

    void OnClick()
    {
        _levelDataView.ChangeGameMode(TargetGameMode);
    }

    public void LostFocus()
    {
        foreach(var tw in LostFocusForward)
        {
            tw.PlayForward();
        }
        foreach (var tw in LostFocusReverse)
        {
            tw.PlayReverse();
        }
    }

    public void GetFocus()
    {
        // The queue is optional and is skipped when unset.
        if (TweenQueueToPlay != null)
        {
            this.TweenQueueToPlay.Play();
        }
        foreach (var tw in GetFocusForward)
        {
            tw.PlayForward();
        }
        foreach (var tw in GetFocusReverse)
        {
            tw.PlayReverse();
        }
    }
}
