/*
 * Plays a one-shot heart-break effect that stays hidden until Play moves the heart to a world
 * position and starts a coroutine. The coroutine rewinds all tweeners, plays the whole-heart
 * tweens, shakes the heart and waits 0.3 seconds. It then swaps the heart for its broken pieces
 * with a sound, plays their tweens and destroys its own GameObject. Each wait lasts as long as the
 * longest tween in that set.
 */
using System.Collections;
using UnityEngine;

public class HeartBreakAnimation : MonoBehaviour {

    public GameObject HeartObject;
    public UITweener[] HearthTweeners;
    public EzShakeObject HearthShake;
    public GameObject[] BrokenHeartObjects;
    public UITweener[] BrokenHeartTweeners;
    public PlaySFX HeartBreakSound;

    void Awake() {
        gameObject.SetActive(false);
    }

    public void Play(Vector3 heartPosition) {
        gameObject.SetActive(true);
        HeartObject.transform.position = heartPosition;
        StartCoroutine(PlayAnimation());
    }

    private void Reset() {
        HeartObject.SetActive(true);
        foreach (var brokenHeartObject in BrokenHeartObjects) {
            brokenHeartObject.SetActive(false);
        }
        ResetTweeners(HearthTweeners);
        ResetTweeners(BrokenHeartTweeners);
    }

    private IEnumerator PlayAnimation() {
        // Waits one frame, so Reset and the tweens start on the frame after Play.
        yield return null;
        
        Reset();

        // Play heart animation
        yield return new WaitForSeconds(PlayTweeners(HearthTweeners));

        // Shake
        HearthShake.Shake();
        yield return new WaitForSeconds(0.3f);

        // Show broken heart 
        HeartObject.SetActive(false);
        foreach (var brokenHeartObject in BrokenHeartObjects) {
            brokenHeartObject.SetActive(true);
        }
        HeartBreakSound.Play(1);
        
        // Play broken heart animation
        yield return new WaitForSeconds(PlayTweeners(BrokenHeartTweeners));

        // Destroys itself, so each instance can be played only once.
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns the largest delay plus duration, e.g. tweens (0.2, 0.5) and (0, 0.4) give 0.7; an
    /// empty array gives 0.
    /// </summary>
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
            // A tween factor of 0 rewinds each tween to its start, so PlayForward runs it in full.
            tweener.tweenFactor = 0;
        }
    }
}
