/*
 * Extension methods that play a tween forward or in reverse together with the rest of its tween
 * group.
 */
using UnityEngine;
public static class UITweenerExtention
{
    public static void PlayForwardGroup(this UITweener myTween)
    {
        // Group 0 means no group, so only this tween plays; otherwise every active tween on this
        // object or its children with the same group number plays, this one included.
        if (myTween.tweenGroup != 0)
        {
            UITweener[] tweens = myTween.GetComponentsInChildren<UITweener>();
            foreach (var tween in tweens)
            {
                if (tween.tweenGroup == myTween.tweenGroup)
                {
                    tween.PlayForward();
                }
            }
        }
        else
            myTween.PlayForward();
    }
    public static void PlayReverseGroup(this UITweener myTween)
    {
        if (myTween.tweenGroup != 0)
        {
            // Uses the same group rule as PlayForwardGroup.
            UITweener[] tweens = myTween.GetComponentsInChildren<UITweener>();
            foreach (var tween in tweens)
            {
                if (tween.tweenGroup == myTween.tweenGroup)
                {
                    tween.PlayReverse();
                }
            }
        }
        else
            myTween.PlayReverse();
    }
}
