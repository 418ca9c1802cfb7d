/*
 * Shows XP as a level, a slider for progress within that level and a current/max label. A rise in
 * XP animates by stepping the shown XP from the old amount to the new one and redrawing each
 * frame. _xpLastValue and LastValue are updated when the animation starts, and onFinish runs when
 * it ends.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIXpManager : UIResourceManager
{
    public UISlider Slider;
    public UILabel NextLevelXpLabel;

    [Header("FillingParams")]
    public float FillingSpeed = 0.5f;
    public float Delay = 0.5f;
    public UITweener TweenForFilling;
    public PlaySFX FillingAudio;

    private Coroutine _fillingUpRoutine;
    private int _xpLastValue;

    public override void Init()
    {
        var xpAmount = ItemMaster.GetItemCount(this.ResourceType);
        UpdateXpUI(xpAmount);

        // LastValue should be level, xpLastValue should be xpAmount
        _xpLastValue = xpAmount;
        LastValue = (int)ExperienceCalculator.GetCurrentLevel(xpAmount);
    }

    protected override void UpdateUI(bool withAnimation = false, Action onFinish = null)
    {
        if (withAnimation)
        {
            // Only a rise in XP animates. Any other change just records the new values, and
            // onFinish runs at once.
            if (ItemMaster.GetItemCount(this.ResourceType) > _xpLastValue)
            {
                if (_fillingUpRoutine != null)
                {
                    // Stopping an earlier fill lets the new one start from _xpLastValue, the
                    // amount already recorded.
                    StopCoroutine(_fillingUpRoutine);
                }
                _fillingUpRoutine = StartCoroutine(FillingUp(_xpLastValue, ItemMaster.GetItemCount(this.ResourceType), FillingSpeed, onFinish));
            }
            else if (onFinish != null)
            {
                onFinish();
            }
            _xpLastValue = ItemMaster.GetItemCount(this.ResourceType);

            LastValue = (int)ExperienceCalculator.GetCurrentLevel(_xpLastValue);
        }
        else
        {
            Init();
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }

    private void UpdateXpUI(int targetXp)
    {
        var currentLevel = ExperienceCalculator.GetCurrentLevel(targetXp);
        var maxLevelXp = ExperienceCalculator.GetMaxXpOfLevel(currentLevel);
        var currentXp = ExperienceCalculator.GetCurrentXp(targetXp);

        Slider.value = currentXp / maxLevelXp;
        NextLevelXpLabel.text = currentXp + "/" + maxLevelXp;
        CountLabel.text = ((int)currentLevel).ToString();
    }

    private IEnumerator FillingUp(int from, int to, float speed, Action onFinish = null)
    {
        // This turns the duration into XP per second. For 500 to 800 with 0.5, the rate is 600, so
        // every fill lasts 0.5 seconds whatever the gap.
        speed = (to - from) / speed;

        var delay = Delay;
        while (delay > 0)
        {
            // Unscaled time is used, so the wait and the fill still move when the time scale is
            // zero.
            delay -= Time.unscaledDeltaTime;
            yield return null;
        }

        if (FillingAudio)
            FillingAudio.Play(1);

        UITweenerExtention.PlayForwardGroup(TweenForFilling);

        var current = (float)from;
        // Runs until the fill reaches to, so the last frame shows the final XP.
        while (current < to)
        {
            current = Mathf.MoveTowards(current, to, speed * Time.unscaledDeltaTime);
            // The XP is truncated and the level recomputed each frame, so the level label and
            // slider follow the level the shown XP falls in.
            UpdateXpUI((int)current);
            yield return null;
        }

        yield return null;
        yield return null;

        // Uses the XP recorded when the fill started, which equals to, to set the final level.
        var curLevel = (int)ExperienceCalculator.GetCurrentLevel(_xpLastValue);
        CountLabel.text = curLevel.ToString();

        // Puts the tween back at its start and turns it off.
        TweenForFilling.Sample(0, false);
        TweenForFilling.enabled = false;

        if (FillingAudio)
            FillingAudio.Stop();

        if (onFinish != null)
            onFinish();
    }
}
