/*
 * Plays the passed-level result sequence and reports its length. Activate starts a coroutine that
 * plays the frame tween, shakes the UI camera, and then reveals each given star in turn with its
 * description on the info label. It ends by showing DONE in the final colour. Activate returns the
 * estimate from CalculateTweenersDuration so callers can wait that long.
 */
using System.Collections;
using UnityEngine;

public class ResultPassedRoot : MonoBehaviour
{
    public UILabel InfoLabel;
    public Color InfoLabelFinalColor;
    public UITweener[] InfoLabelTweeners;
    public UITweener InfoFrameTweener;
    public UIRatedStar[] RatedStars;

    public float Activate()
    {
        gameObject.SetActive(true);
        StartCoroutine(ShowAnimationsRoutine());
        return CalculateTweenersDuration();
    }

    /// <summary>
    /// The estimate is the frame tween, plus the longer of the star tween and the longest label
    /// tween for each given star, plus one more longest label tween and 1.5 s. Example: frame 1 s,
    /// label 0.5 s and two given stars of 0.8 s give 1 + 1.6 + 0.5 + 1.5 = 4.6 s.
    /// </summary>
    private float CalculateTweenersDuration()
    {
        var returnValue = 0f;
        returnValue += InfoFrameTweener.delay + InfoFrameTweener.duration;
        var labelDuration = 0f;
        foreach (var tweener in InfoLabelTweeners)
        {
            labelDuration = Mathf.Max(tweener.delay + tweener.duration, labelDuration);
        }
        foreach (var star in RatedStars)
        {
            if (star.Given)
            {
                // Each star waits for its own tween or the label's, whichever is longer.
                returnValue += Mathf.Max(star.Tweener.delay + star.Tweener.duration, labelDuration);
            }
        }
        returnValue += labelDuration;
        returnValue += 1.5f;

        return returnValue;
    }

    private IEnumerator ShowAnimationsRoutine()
    {
        InfoFrameTweener.PlayForward();
        yield return new WaitForSeconds(InfoFrameTweener.delay + InfoFrameTweener.duration);
        EzShakeCamera.ShakeUICamera(10);
        yield return new WaitForSeconds(0.5f);
        foreach (var star in RatedStars)
        {
            if (star.Given)
            {
                star.gameObject.SetActive(true);
                star.Tweener.PlayForward();
                var maxDuration = star.Tweener.delay + star.Tweener.duration;
                InfoLabel.text = star.Description;
                foreach (var tweener in InfoLabelTweeners)
                {
                    maxDuration = Mathf.Max(tweener.delay + tweener.duration, maxDuration);
                    // Resetting tweenFactor to 0 replays the label tween from its start for every
                    // star, not only the first.
                    tweener.tweenFactor = 0;
                    tweener.PlayForward();
                }
                yield return new WaitForSeconds(maxDuration);
            }
        }

        InfoLabel.text = Localization.Get("DONE");
        InfoLabel.color = InfoLabelFinalColor;
        foreach (var tweener in InfoLabelTweeners)
        {
            tweener.PlayReverse();
        }

    }
}
