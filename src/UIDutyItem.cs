/*
 * Drives one row of a duty page: a title sprite or text, an amount label and line tweens that fill
 * when the row completes. The page calls the blank Init() first, then a filling Init overload,
 * which stores the target in _fullValue and draws the row at value 0. Progress arrives through
 * UpdateDuty, UpdateDetailed or UpdateStepTwoDuty. Reaching the target calls Done, which plays the
 * lines, sets IsDone and raises OnDutyDone.
 */
using UnityEngine;
using System;

public class UIDutyItem : MonoBehaviour
{
    public UILabel AmountLabel;
    public UILabel[] TitleLabels;
    public UISprite[] TitleSprites;
    public UITweener[] Lines;

    private int _fullValue;
    /// <summary>
    /// Both filling Init overloads set this true for fruit duties. A non-fruit mission keeps the
    /// false left by the blank Init, so UpdateDuty completes it directly.
    /// </summary>
    private bool _twoStepDuty;

    public FruitType RelatedFruitType { get; private set; }
    public MissionType RelatedMissionType { get; private set; }

    public bool IsDone { get; private set; }
    public bool Initialized { get; private set; }

    /// <summary>
    /// Starts as an empty lambda so Done can invoke it without a null check. The page appends its
    /// own callback only after both Init calls, so a row that completes during Init never reaches
    /// the page's callback.
    /// </summary>
    public Action OnDutyDone = () => {};

    public void Init(FruitLoadDuty duty, bool highDetail = false)
    {
        IsDone = false;
        foreach (UITweener tweener in Lines)
        {
            tweener.tweenFactor = 0;
        }
        _fullValue = duty.Amount;
        foreach (UILabel label in TitleLabels)
        {
            label.text = string.Empty;
        }
        SetSprite(Utilities.GetFruitSpriteName(duty.Type));
        _twoStepDuty = true;
        RelatedFruitType = duty.Type;

        if (highDetail)
        {
            UpdateDetailed(duty, 0);
        }
        else
        {
            UpdateDuty(0);
        }

        Initialized = true;
    }

    public void Init(MissionStatus mission, bool highDetail = false) 
    {
        IsDone = false;
        foreach (UITweener tweener in Lines)
        {
            tweener.tweenFactor = 0;
        }
        _fullValue = mission.CurrentTarget;
        // In low detail the titles show the mission text. In high detail UpdateDetailed writes
        // text into AmountLabel instead, so the titles are blanked.
        if (!highDetail)
        {
            foreach (UILabel label in TitleLabels)
            {
                label.text = EzPopupMessageBox.GetTextFromMission(mission);
            }
        }
        else
        {
            foreach (UILabel label in TitleLabels)
            {
                label.text = string.Empty;
            }
        }
        
        RelatedMissionType = mission.MissionType;
        if (mission.MissionType == MissionType.Fruit)
        {
            _twoStepDuty = true;
            SetSprite(Utilities.GetFruitSpriteName(mission.FruitType));
            RelatedFruitType = mission.FruitType;
            // Fruit missions show the fruit sprite, so the text written above is cleared again.
            foreach (UILabel label in TitleLabels)
            {
                label.text = string.Empty;
            }
        }
        else
        {
            RelatedFruitType = FruitType.None;
            SetSprite(string.Empty);
        }

        if (highDetail)
        {
            UpdateDetailed(mission, 0);
        }
        else
        {
            UpdateDuty(0);
        }

        Initialized = true;
    }

    /// <summary>
    /// Blank reset of the row; the page calls this on every row before the filling Init. It clears
    /// Initialized, so rows not filled again stay out of the lookups and the all-done check.
    /// </summary>
    public void Init() 
    {
        IsDone = false;
        Initialized = false;
        _twoStepDuty = false;
        foreach (UITweener tweener in Lines)
        {
            tweener.tweenFactor = 0;
            tweener.GetComponent<UISprite>().fillAmount = 0;
        }
        AmountLabel.text = string.Empty;
        foreach (UILabel label in TitleLabels)
        {
            label.text = string.Empty;
        }
        SetSprite(string.Empty);

        RelatedFruitType = FruitType.None;
    }

    public void SetSprite(string spriteName)
    {
        if (spriteName == string.Empty)
        {
            foreach (UISprite sprite in TitleSprites)
            {
                sprite.enabled = false;
            }
        }
        else
        {
            foreach (UISprite sprite in TitleSprites)
            {
                sprite.enabled = true;
            }
            foreach (UISprite sprite in TitleSprites)
            {
                sprite.spriteName = spriteName;
            }
        }
    }

    public void UpdateDuty(int newValue)
    {
        // Example with a target of 10: a value of 7 shows "7/10", while 12 leaves the label at its
        // last text, because only values up to the target are written.
        if (newValue <= _fullValue)
        {
            AmountLabel.text = newValue + "/" + _fullValue;
        }

        if (newValue >= _fullValue)
        {
            // One-step rows complete here. Two-step rows only play their lines, and only in Career
            // mode. IsDone stays false until UpdateStepTwoDuty reaches the target.
            if (!_twoStepDuty)
            {
                Done();
            }
            else if (GameManager.Instance.GameMode == GameMode.Career)
            {
                foreach (UITweener tweener in Lines)
                {
                    if (tweener.tweenFactor < 1)
                    {
                        tweener.PlayForward();
                    }
                }
            }
        }
    }

    public void UpdateDetailed(MissionStatus mission, int newValue)
    {
        foreach (UILabel label in TitleLabels)
        {
            label.text = string.Empty;
        }
        if (mission.MissionType == MissionType.Fruit) {
            // Shows the target and the localized fruit name, not the current count, so later
            // values leave the text unchanged.
            AmountLabel.text = string.Format(Localization.Get("COUNTING_FRUITS"),
                                             _fullValue,
                                             Localization.Get(FruitBox.GetLocalizationKey(RelatedFruitType)));
        }
        else 
        {
            AmountLabel.text = EzPopupMessageBox.GetCountTextFromMission(mission);
        }

        // Init passes 0, so a row completes at once only if its target is 0 or less.
        if (newValue >= _fullValue) {
            Done();
        }
    }

    public void UpdateDetailed(FruitLoadDuty duty, int newValue)
    {
        AmountLabel.text = string.Format(Localization.Get("COUNTING_FRUITS"),
                                         _fullValue,
                                         Localization.Get(FruitBox.GetLocalizationKey(RelatedFruitType)));

        if (newValue >= _fullValue)
        {
            Done();
        }
    }

    public void UpdateStepTwoDuty(int newValue)
    {
        if (newValue >= _fullValue)
        {
            Done();
        }
    }

    /// <summary>
    /// Plays only the lines not yet at full. It can run more than once, and each call raises
    /// OnDutyDone again.
    /// </summary>
    public void Done()
    {
        foreach (UITweener tweener in Lines)
        {
            if (tweener.tweenFactor < 1)
            {
                tweener.PlayForward();
            }
        }
        IsDone = true;
        OnDutyDone();
    }

    public void PlayXpAnimation()
    {
        // Sends an XP resource effect from this row's world position through the shop menu.
        ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Xp, transform.position, null);
    }
}
