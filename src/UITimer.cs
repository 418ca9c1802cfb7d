/*
 * Shows a countdown and plays a warning effect while time is under ten seconds: a red label, a
 * tweener and a sound. A flag makes the effect start once per run-out. The effect stops when time
 * ends, when the game ends or when time goes back to ten or more.
 */
using UnityEngine;

public class UITimer : MonoBehaviour
{
    public UILabel TimeLabel;
    public UILabel IncreaseTimeLabel;
    public UITweener TimeEndingTweener;
    public PlaySFX TimeEndingAudioSource;

    private bool _timerEndingEffectPlaying;

    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }

    public void UpdateTimer(float t)
    {
        // This check comes first, so a finished game or time at zero stops the effect even below
        // ten.
        if (t <= 0 || GameManager.Instance.GameEnded)
        {
            StopTimeEndingEffect();
        }
        else if (t < 10) // Time is running out!
        {
            if (!_timerEndingEffectPlaying)
            {
                TimeLabel.color = Color.red;
                if (TimeEndingTweener != null)
                    TimeEndingTweener.enabled = true;
                if (TimeEndingAudioSource != null)
                    TimeEndingAudioSource.Play(1);

                _timerEndingEffectPlaying = true;
            }
        }
        else if (_timerEndingEffectPlaying)
        {
            StopTimeEndingEffect();
        }

        // The cast truncates toward zero, so 9.7 shows 9 and -0.5 shows 0.
        TimeLabel.text = ((int)t).ToString();
    }

    public void UpdateTimer()
    {
        TimeLabel.text = "∞";
    }

    private void StopTimeEndingEffect()
    {
        TimeLabel.color = Color.white;
        if (TimeEndingTweener != null)
            TimeEndingTweener.enabled = false;
        if (TimeEndingAudioSource != null)
            TimeEndingAudioSource.Stop();

        _timerEndingEffectPlaying = false;
    }

    public void Reset()
    {
        StopTimeEndingEffect();
    }

    public void ShowIncreaseTime(int t)
    {
        IncreaseTimeLabel.text = "+" + t;

        var tweens = IncreaseTimeLabel.GetComponents<UITweener>();
        foreach (var tween in tweens)
        {
            // Each tween restarts from its beginning, so a second gain replays the animation in
            // full.
            tween.tweenFactor = 0f;
            tween.PlayForward();
        }
    }

    public void ShowIncreaseTime(float t)
    {
        // The format gives one decimal place, so 3 shows +3.0.
        IncreaseTimeLabel.text = "+" + t.ToString("0.0");

        var tweens = IncreaseTimeLabel.GetComponents<UITweener>();
        foreach (var tween in tweens)
        {
            tween.tweenFactor = 0f;
            tween.PlayForward();
        }
    }
}
