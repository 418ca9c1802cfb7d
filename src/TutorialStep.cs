/*
 * Base for tutorial steps: Init prepares a step with the player's CarMove, and DoStep is polled
 * until it returns true. MatchHighlighter fits a highlight widget to a target widget's pivot, size
 * and position. When UITopCollider exists, it then moves the highlight under that collider's
 * parent.
 */
using UnityEngine;

public abstract class TutorialStep
{
    public abstract void Init(CarMove carmove);

    /// <summary>
    /// Returns whether or not the step is finished
    /// </summary>
    public abstract bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime);

    protected void MatchHighlighter(UIWidget highlighter, UIWidget refSprite)
    {
        highlighter.transform.SetParent(null);
        highlighter.transform.SetParent(refSprite.transform);
        highlighter.pivot = refSprite.pivot;
        highlighter.transform.localScale = Vector3.one;
        highlighter.transform.localPosition = Vector3.zero;
        highlighter.width = refSprite.width;
        highlighter.height = refSprite.height;
        if (UITopCollider.Instance != null)
        {
            // SetParent keeps the world position here, so the highlighter stays over the target
            // after moving up the hierarchy.
            highlighter.transform.SetParent(UITopCollider.Instance.transform.parent);
        }
        highlighter.gameObject.SetActive(true);
        highlighter.GetComponent<UIWidget>().ResizeCollider();
    }
}
