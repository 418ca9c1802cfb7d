/*
 * Tracks three active mission slots, each an index into MissionStatuses. Completing a slot's
 * target grants XP equal to that target and advances the mission's target. It then moves the slot
 * to the next mission index not held by another slot, wrapping to zero. Each MissionStatus grows
 * its targets by adding the previous target to the current one, and reads its progress from
 * GameManager totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class MissionEntity
{
    /// <summary>
    /// The default slots need at least three statuses, or GetCurrentMissions indexes past the
    /// array.
    /// </summary>
    public int[] CurrentIndexes = new[] { 0, 1, 2 };
    public MissionStatus[] MissionStatuses = new MissionStatus[0];

    /// <summary>
    /// The missions of the three slots.
    /// </summary>
    public MissionStatus[] GetCurrentMissions()
    {
        return CurrentIndexes.Select(i => MissionStatuses[i]).ToArray();
    }

    public void TargetCompleted(int missionIndex, out MissionStatus nextTarget, out int oldLevel, out int newLevel)
    {
        // XP granted equals the target just reached, read before NextTarget raises it.
        var amount = MissionStatuses[CurrentIndexes[missionIndex]].CurrentTarget;

        ItemMaster.GiveXp(amount, out oldLevel, out newLevel);

        MissionStatuses[CurrentIndexes[missionIndex]].NextTarget();

        CurrentIndexes[missionIndex]++;

        // Indices held by the other two slots, which the search below must avoid.
        List<int> list = CurrentIndexes.ToList();

        list.RemoveAt(missionIndex);

        // Stops at the first index from the incremented value onward that is in range and not held
        // by another slot. It needs more statuses than the other slots hold, or no index qualifies
        // and the loop never ends. With 3 statuses and slots {0,1,2}, completing slot 0 tries 1
        // and 2 (taken), then 3 wraps to 0, which is chosen again.
        while(true)
        {
            if (CurrentIndexes[missionIndex] < MissionStatuses.Length && !list.Contains(CurrentIndexes[missionIndex]))
                break;
            else if (CurrentIndexes[missionIndex] >= MissionStatuses.Length)
                CurrentIndexes[missionIndex] = 0;
            else
                CurrentIndexes[missionIndex]++;
        }

        nextTarget = MissionStatuses[CurrentIndexes[missionIndex]];
    }

    public void RemoveMissionStatusByType(int type)
    {
        var list = MissionStatuses.ToList();

        // Stepping i back after RemoveAt makes the next pass check the element that shifted into
        // position i. CurrentIndexes is left as it is.
        for(int i = 0; i < list.Count; i++)
        {
            if((int)list[i].MissionType == type)
            {
                list.RemoveAt(i);
                i--;
            }
        }

        MissionStatuses = list.ToArray();
    }
}

[Serializable]
public class MissionStatus
{
    public MissionType MissionType;
    public FruitType FruitType;

    public int CurrentTargetIndex;
    /// <summary>
    /// Stays 1 when no database mission matches the type and fruit.
    /// </summary>
    public int CurrentTarget = 1;
    public int PreviousTarget = 1;
    public bool CurrentTargetCompleted;

    public MissionStatus(MissionType missionType, FruitType fruitType = FruitType.Any)
    {
        MissionType = missionType;
        FruitType = fruitType;
        CurrentTargetIndex = 0;

        var mission = MissionDatabase.Instance.Missions.FirstOrDefault(m => m.MissionType == missionType && m.FruitType == fruitType);

        if(mission != null)
        {
            CurrentTarget = mission.FirstTarget;
        }
    }

    public void CurrentTargetComplete()
    {
        CurrentTargetCompleted = true;
    }

    public void NextTarget()
    {
        int oldTarget = CurrentTarget;
        // Each target becomes the sum of the current and previous ones. With first target 3 and
        // previous 1 the sequence is 3, 4, 7, 11.
        CurrentTarget = PreviousTarget + CurrentTarget;
        PreviousTarget = oldTarget;
        CurrentTargetIndex++;
        // Clears the completed flag so the raised target starts unreached.
        CurrentTargetCompleted = false;
    }

    /// <summary>
    /// Progress is the GameManager running total matching MissionType; fruit missions count only
    /// their FruitType, and unhandled types report 0.
    /// </summary>
    public int GetCurrentAmount()
    {
        switch (MissionType)
        {
            case MissionType.Fruit:
                return GameManager.Instance.TotalFruitSold.GetFruitCount(FruitType);
            case MissionType.CollideTraffic:
                return GameManager.Instance.TotalAccidentTimes;
            case MissionType.Distance:
                // The cast truncates the travelled distance to whole units.
                return (int)GameManager.Instance.DistanceTraveled;
            case MissionType.Discharge:
                return GameManager.Instance.TotalDischargeTimes;
            case MissionType.DodgeTruck:
                return GameManager.Instance.TotalDodgeTrucks;
            case MissionType.Fueling:
                return GameManager.Instance.TotalFuelingTimes;
            case MissionType.HornCount:
                return GameManager.Instance.TotalHornCount;
            case MissionType.WantedStar:
                return GameManager.Instance.TotalWantedStars;
            case MissionType.NearMiss:
                return GameManager.Instance.TotalNearMiss;

            default:
                return 0;
        }
    }
}
