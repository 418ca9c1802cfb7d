/*
 * Holds a fixed set of duty rows and routes progress events to them. Init resets every row, fills
 * one row per duty in order and hooks each row's completion to OnEachDutyDone. The update and
 * SetDutyDone methods pick the first filled, unfinished row that matches and forward the value.
 * They then check whether every filled row is done and, if so, schedule AllDoneTweener to play
 * after that row's first line tween ends.
 */
using UnityEngine;
using System;
using System.Linq;

public class UIDutyPage : MonoBehaviour
{
    public UIDutyItem[] DutyItemList;
    public UITweener AllDoneTweener;                        // Tween animation when all of the duties are completed

    /// <summary>
    /// Add handlers before Init. Each row copies this delegate as it is when Init runs, so handlers
    /// added later never reach the rows.
    /// </summary>
    public Action OnEachDutyDone = () => {};

    public void Init(FruitLoadDuty[] duties, bool highDetail = false)
    {
        int length = DutyItemList.Length;
        // Extra duties only log an error. The loop runs over the rows, so any duties beyond them
        // are dropped.
        if (duties.Length > length)
        {
            Debug.LogError("Duties cannot be more than " + length + " unit");
        }
        for (int i = 0; i < length; i++)
        {
            DutyItemList[i].Init();
            if (duties.Length > i) 
            {
                DutyItemList[i].Init(duties[i], highDetail);
            }
            DutyItemList[i].OnDutyDone += OnEachDutyDone;
        }
    }

    public void Init(MissionStatus[] duties, bool highDetail = false)
    {
        int length = DutyItemList.Length;
        if (duties.Length > length)
        {
            Debug.LogError("Duties cannot be more than " + length + " unit");
        }
        for (int i = 0; i < length; i++)
        {
            DutyItemList[i].Init();
            if (duties.Length > i) 
            {
                DutyItemList[i].Init(duties[i], highDetail);
            }
            DutyItemList[i].OnDutyDone += OnEachDutyDone;
        }
    }

    public void UpdateDuty(MissionType missionType, int newValue)
    {
        UIDutyItem item = DutyItemList.FirstOrDefault(x => x.Initialized && !x.IsDone && x.RelatedMissionType == missionType);

        if (item != null)
        {
            item.UpdateDuty(newValue);
            // The delay is the first line tween's delay plus its duration, so the page animation
            // waits for the row's lines. Each row needs at least one Lines entry.
            PlayAllDoneTweenerIfCompleted(item.Lines[0].delay + item.Lines[0].duration);
        }
    }

    public void SetDutyDone(MissionType missionType, FruitType fruitType)
    {
        // A fruit mission's row is the one of its fruit: "any fruit" and "apple" are two rows.
        UIDutyItem item = DutyItemList.FirstOrDefault(x => x.Initialized && !x.IsDone && x.RelatedMissionType == missionType && (missionType != MissionType.Fruit || x.RelatedFruitType == fruitType));

        if (item != null)
        {
            item.Done();
            PlayAllDoneTweenerIfCompleted(item.Lines[0].delay + item.Lines[0].duration);
        }
    }

    public void UpdateDuty(FruitType fruitType, int newValue, int totalFruits)
    {
        // The fruit's own row gets that fruit's count, then an unfinished Any row gets
        // totalFruits. Example: with an apple row targeting 5 and an Any row targeting 20, 3
        // apples out of 12 fruits show "3/5" and "12/20".
        UIDutyItem item = DutyItemList.FirstOrDefault(x => x.Initialized && !x.IsDone && x.RelatedFruitType == fruitType);

        if (item != null)
        {
            item.UpdateDuty(newValue);
            PlayAllDoneTweenerIfCompleted(item.Lines[0].delay + item.Lines[0].duration);
        }

        item = DutyItemList.FirstOrDefault(x => x.Initialized && !x.IsDone && x.RelatedFruitType == FruitType.Any);
        if (item != null)
        {
            item.UpdateDuty(totalFruits);
            PlayAllDoneTweenerIfCompleted(item.Lines[0].delay + item.Lines[0].duration);
        }
    }

    public void UpdateStepTwoDuty(FruitType fruitType, int newValue, int totalFruits)
    {
        UIDutyItem item = DutyItemList.FirstOrDefault(x => x.Initialized && !x.IsDone && x.RelatedFruitType == fruitType);

        if (item != null)
        {
            item.UpdateStepTwoDuty(newValue);
            PlayAllDoneTweenerIfCompleted(item.Lines[0].delay + item.Lines[0].duration);
        }

        item = DutyItemList.FirstOrDefault(x => x.Initialized && !x.IsDone && x.RelatedFruitType == FruitType.Any);
        if (item != null)
        {
            item.UpdateStepTwoDuty(totalFruits);
            PlayAllDoneTweenerIfCompleted(item.Lines[0].delay + item.Lines[0].duration);
        }
    }

    private void PlayAllDoneTweenerIfCompleted(float tweenerDelay)
    {
        // Rows left blank by Init are not counted. With no filled rows, All returns true, so the
        // tween is still scheduled.
        var initializedItems = DutyItemList.Where(x => x.Initialized);
        if (initializedItems.All(x => x.IsDone))
        {
            // Invoke calls PlayAllDoneTweener by name after tweenerDelay seconds.
            Invoke("PlayAllDoneTweener", tweenerDelay);
        }
    }

    private void PlayAllDoneTweener()
    {
        if (AllDoneTweener != null)
        {
            AllDoneTweener.PlayForward();
        }
    }

    public void SetDepth(int depth)
    {
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        for (int i=0; i<widgets.Length; i++)
        {			
            // The first widget found gets the depth outright, and the rest are shifted by it.
            // Example with depth 10 and widget depths 0, 1, 2: they become 10, 11, 12.
            widgets[i].depth = i == 0 ? depth : widgets[i].depth + depth;
        }
    }
}
