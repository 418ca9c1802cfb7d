/*
 * Scrolls a list to one achievement card chosen by notification type. A static InitialType, set
 * before the scene loads, is used once, a frame after Start. SetFocus can also be called directly
 * with any type.
 */
using UnityEngine;
using System.Linq;
using System.Collections;

public class AchievementCardManager : MonoBehaviour
{
    public static Achievements.NotificationType InitialType = Achievements.NotificationType.None;

    public AchievementCard[] Cards;

	void Start ()
    {
        if (InitialType != Achievements.NotificationType.None)
        {
            StartCoroutine(InitialFocusRoutine());
        }
	}

    IEnumerator InitialFocusRoutine()
    {
        // Resumes on the next frame, after the other objects in the scene have had their Start.
        yield return null;

        SetFocus(InitialType);
        // Cleared so the pending focus applies only to the first load that finds it set.
        InitialType = Achievements.NotificationType.None;
    }

    public void SetFocus(Achievements.NotificationType type)
    {
        var card = Cards.FirstOrDefault(x => x.type == type);
        if (card != null)
        {
            card.GetComponent<ScrollItemFocus>().SetFocus();
        }
        else
        {
            Debug.LogError("There is no achievement card exists with this type : " + type);
        }
    }
}
