/*
 * Level selector button that shows a level's lock, stars, remaining gems and gift state, and
 * highlights itself when focused. The owner sets it up through Init, SetLocked, SetRatedStars,
 * SetRemainedGem and PastLevel or CurrentLevel. CurrentLevel marks the button so that OnEnable
 * focuses it after 0.3 seconds, while other buttons are unfocused. Focusing plays the selection
 * tweens, shows the glow, centers the owning season item and springs the level scroll view so this
 * button moves to its center.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    public UITweener[] SelectedTweens;
    public UISprite CurrentLevelSprite;
    public UITweener CurrentLevelTweener;
    public GameObject InnerGemContainer;
    public UITweener OuterGemContainerTweener;
    public UITweener OuterGiftContainerTweener;
    public UIWidget Gift3StarsRoot;

    /// <summary>
    /// Stays -1 until Init stores the level id from StoryLevels.
    /// </summary>
    [HideInInspector]
    public int TargetLevelID = -1;
    public GameObject Glow;

    [HideInInspector]
    public bool Locked = true;
    public UISprite LockSprite;
    public UISprite[] StarsSprites;
    public UIButton Button;
    public UISprite LevelIconSprite;
    public GameObject BossLevelObject;

    public Color CurrentLevelColor;
    public Color PastLevelColor;
    public Color FutureLevelColor;

    [HideInInspector]
    public SeasonItem Container;
    public UILabel[] RemainedGemLabels;

    private bool _isCurrentLevel;
    private bool _isCompleted;

    private int _remainedGem;
    private bool _outerGiftEnabled;

    void OnEnable()
    {
        if (_isCurrentLevel)
        {
            // Invoke by name calls the parameterless SetFocus overload, which focuses on the level
            // selector scroll view.
            Invoke("SetFocus", 0.3f);
        }
        else
        {
            SetFocus(false, LevelDataView.Instance.LevelSelectorScrollView);
        }
    }

    public void Init(int levelIndex)
    {
        TargetLevelID = LevelDatabase.Instance.StoryLevels[levelIndex].LevelId;
    }

    public void SetRemainedGem(int remainedGem)
    {
        _remainedGem = remainedGem;
        foreach (var label in RemainedGemLabels)
        {
            label.text = remainedGem.ToString();
        }
    }

    public void SetRatedStars(int stars)
    {
        // Stars are counted from 1: stars = 2 activates sprites 0 and 1, so stars must not exceed
        // StarsSprites.Length.
        for (int i = 1; i <= stars; i++)
        {
            StarsSprites[i - 1].gameObject.SetActive(true);
        }
    }

    public void SetLocked(bool status)
    {
        Locked = status;

        LockSprite.gameObject.SetActive(status);

        // A locked button plays the outer gem container tween; unlocking does not reverse it here.
        if (Locked)
        {
            OuterGemContainerTweener.Play();
        }
    }

    public void ShowOuterGiftContainer()
    {
        OuterGiftContainerTweener.PlayForward();
        // Once the gift container is shown, later focus changes drive only the gift tween, not the
        // gem one.
        OuterGemContainerTweener.PlayReverse();
        _outerGiftEnabled = true;
    }

    public void SetGift3Stars(bool state)
    {
        Gift3StarsRoot.alpha = state ? 1 : 0;
    }

    public void SetFocus()
    {
        SetFocus(true, LevelDataView.Instance.LevelSelectorScrollView);
    }

    public void SetFocus(bool stat, UIScrollView scrollView)
    {
        foreach (UITweener tween in this.SelectedTweens)
        {
            tween.Play(stat);
            // Outer containers follow focus only for unlocked past levels or a completed current
            // level, and open only while gems remain; with _remainedGem 0 focusing closes them.
            if (!_isCurrentLevel || _isCompleted)
            {
                if (!Locked)
                {
                    if (_outerGiftEnabled)
                    {
                        OuterGiftContainerTweener.Play(stat && _remainedGem > 0);
                    }
                    else
                    {
                        OuterGemContainerTweener.Play(stat && _remainedGem > 0);
                    }
                }
            }
        }

        Glow.SetActive(stat);
        // The glow uses CurrentLevelColor for the current level and PastLevelColor for every other
        // level, future ones included.
        Glow.GetComponent<UISprite>().color = _isCurrentLevel ? CurrentLevelColor : PastLevelColor;
        if (stat)
        {
            Container.CenterOn();
            UIPanel panel = scrollView.GetComponent<UIPanel>();
            // Negating this button's position in panel space gives the panel offset that brings
            // the button to the panel origin.
            var nearestPoint = -panel.cachedTransform.InverseTransformPoint(transform.position);

            // On any axis the scroll view cannot move along, the panel keeps its present position.
            if (!scrollView.canMoveHorizontally)
            {
                nearestPoint.x = panel.cachedTransform.localPosition.x;
            }
            if (!scrollView.canMoveVertically)
            {
                nearestPoint.y = panel.cachedTransform.localPosition.y;
            }

            // SpringPanel animates the panel toward that offset at strength 6.
            SpringPanel.Begin(panel.cachedGameObject, nearestPoint, 6f);
        }
    }

    public void PastLevel()
    {
        LevelIconSprite.color = PastLevelColor;
    }

    public void BossLevel()
    {
        this.BossLevelObject.SetActive(true);
    }

    public void CurrentLevel(bool isCompleted = false)
    {
        // A completed current level hides the current marker sprite and inner gem container but
        // keeps the current color and tween.
        CurrentLevelSprite.alpha = isCompleted ? 0 : 1;
        LevelIconSprite.color = CurrentLevelColor;
        CurrentLevelTweener.enabled = true;
        InnerGemContainer.SetActive(!isCompleted);
        transform.localScale = Vector3.one;
        _isCurrentLevel = true;
        _isCompleted = isCompleted;
    }
}
