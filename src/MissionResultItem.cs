/*
 * Drives one mission row. Init shows the text with the box hidden, and Checked reveals the tick.
 * StartAnimation requests an XP resource effect from the row's position. ReplaceNewMission swaps
 * the text, clears the tick and reverses the tween with no delay.
 */
using UnityEngine;

public class MissionResultItem : MonoBehaviour
{
    public UITweener Tweener;
    public UILabel MissionLabel;
    public UISprite CheckBoxSprite;
    public bool IsChecked {get; private set;}
    private string _nextMissionText;

    public void Init(string missionText)
    {
        MissionLabel.text = missionText;
        CheckBoxSprite.alpha = 0f;
    }
    public void Checked()
    {
        CheckBoxSprite.alpha = 1f;
        IsChecked = true;
    }
    public void StartAnimation()
    {
        ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Xp, transform.position, null);
    }

    public void ReplaceNewMission(string nextMissionText)
    {
        Tweener.delay = 0f;
        _nextMissionText = nextMissionText;
        MissionLabel.text = _nextMissionText;
        CheckBoxSprite.alpha = 0f;
        Tweener.PlayReverse();
    }
}
