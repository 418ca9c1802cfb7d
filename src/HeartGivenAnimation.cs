/*
 * Plays a one-shot effect of a heart flying to a given UI widget, hidden until Play is called.
 * Play points every TweenWidget among the tweeners at that widget, and a coroutine then rewinds
 * the tweeners, waits 0.15 seconds and plays them. After the longest tween ends, it hides the
 * animated heart, sets the widget's sprite alpha to 1 and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class HeartGivenAnimation : MonoBehaviour {

    public GameObject HeartObject;
    public UITweener[] HearthTweeners;

    void Awake() {
        gameObject.SetActive(false);
    }

    public void Play(UIWidget heartWidget) {
        gameObject.SetActive(true);
        foreach (var tween in HearthTweeners) {
            // Only TweenWidget tweeners are given the target; other tweeners play with their own
            // settings.
            if (tween as TweenWidget != null) {
                (tween as TweenWidget).Target = heartWidget;
            } 
        }
        StartCoroutine(PlayAnimation(heartWidget));
    }

    private void Reset() {
        HeartObject.SetActive(true);
        ResetTweeners(HearthTweeners);
    }

    private IEnumerator PlayAnimation(UIWidget heartWidget) {
        yield return null;
        
        Reset();

        // Wait 
        yield return new WaitForSeconds(0.15f);
        yield return new WaitForSeconds(PlayTweeners(HearthTweeners));

        HeartObject.SetActive(false);
        UISprite lifeSprite = heartWidget.GetComponent<UISprite>();
        // Setting alpha to 1 makes the target's sprite fully opaque as the animated heart is
        // hidden.
        lifeSprite.alpha = 1;
       
        Destroy(gameObject);
    }

    private float PlayTweeners(UITweener[] tweeners) {
        float longestDuration = 0;
        foreach (var tweener in tweeners) {
            longestDuration = Mathf.Max(tweener.delay + tweener.duration, longestDuration);
            tweener.PlayForward();
        }
        return longestDuration;
    }

    private void ResetTweeners(UITweener[] tweeners) {
        foreach (var tweener in tweeners) {
            tweener.tweenFactor = 0;
        }
    }
}
