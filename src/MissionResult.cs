/*
 * Fills a UIDutyPage with mission statuses, marks single duties done, and plays the XP animation
 * for every item already marked done.
 */
using UnityEngine;

public class MissionResult : MonoBehaviour
{
    public UIDutyPage DutyPage;

    public void Init(MissionStatus[] missions)
    {
        DutyPage.Init(missions, true);
    }

    public void ItemCompleted(MissionStatus status)
    {
        DutyPage.SetDutyDone(status.MissionType, status.FruitType);
    }

    public void PlayAnimations()
    {
        foreach (var item in DutyPage.DutyItemList)
        {
            if (item.IsDone)
                item.PlayXpAnimation();
        }
    }
}
