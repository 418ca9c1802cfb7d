/*
 * Shows a resource count with animation. A drop updates the label at once and flashes the
 * difference on DecreaseLabel, while a rise counts the label up from LastValue. LastValue is set
 * to the new count as soon as an animation starts, so the next change is measured from there.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIFundManager : UIResourceManager
{
    public UILabel DecreaseLabel;

    [Header("CountingParams")]
    public float CountingSpeed = 0.5f;
    public float Delay = 0.5f;
    public UITweener TweenForCounting;
    public PlaySFX CountingAudio;

    // Will be assigned if there is an animation for increasing number.
    private Coroutine _countingUpRoutine;

    protected override void UpdateUI(bool withAnimation = false, Action onFinish = null)
    {
        if (withAnimation)
        {
            if (ItemMaster.GetItemCount(this.ResourceType) < LastValue)
            {
                // The difference is negative, so a fall from 120 to 100 shows -20.
                StartCoroutine(DecreasingAnimation(ItemMaster.GetItemCount(this.ResourceType) - LastValue));
                CountLabel.text = ItemMaster.GetItemCount(this.ResourceType).ToString("#,0");
            }
            else if (ItemMaster.GetItemCount(this.ResourceType) > LastValue)
            {
                if (_countingUpRoutine != null)
                {
                    // Only one count-up drives the label at a time, and a new rise restarts it
                    // from LastValue.
                    StopCoroutine(_countingUpRoutine);
                }
                _countingUpRoutine = StartCoroutine(Utilities.CountingUp(LastValue, ItemMaster.GetItemCount(this.ResourceType), Delay, CountingSpeed, CountLabel, TweenForCounting, CountingAudio, onFinish));
            }
            // A count that did not rise has nothing to count up, so onFinish runs at once.
            if (ItemMaster.GetItemCount(this.ResourceType) <= LastValue && onFinish != null)
            {
                onFinish();
            }
            LastValue = ItemMaster.GetItemCount(this.ResourceType);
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

    IEnumerator DecreasingAnimation(int decreaseValue)
    {
        DecreaseLabel.text = decreaseValue.ToString();
        // The tweeners are called with true, then with false two seconds later, on the same label
        // object.
        Utilities.PlayAllTweenersOfObject(DecreaseLabel.gameObject, true);
        yield return new WaitForSeconds(2);
        Utilities.PlayAllTweenersOfObject(DecreaseLabel.gameObject, false);
    }
}
