/*
 * Completes mission targets as gameplay reports counts. Each method finds the mission's index,
 * acts only if that index is among Data.CurrentIndexes, and when the count reaches the mission's
 * CurrentTarget calls CurrentTargetComplete, then UpdateView to inform listeners and save.
 */
using System.Linq;
using Newtonsoft.Json.Utilities;
using UnityEngine;

public class MissionController : BaseController<MissionEntity> {
    public MissionController()
    {
        _model = new MissionModel();
        promise = _model.LoadData();
        InformAll();
    }

    public void FruitLoadUpdated(FruitType fruitType, int count)
    {
        if (Data == null)
            return;

        // The index comes from MissionDatabase but indexes Data.MissionStatuses, so both lists
        // must share one order.
        var index = MissionDatabase.Instance.Missions.IndexOf(stat => stat.MissionType == MissionType.Fruit && stat.FruitType == fruitType);
        if (Data.CurrentIndexes.Contains(index))
        {
            var missionStat = Data.MissionStatuses[index];
            // Reaching or passing the target counts: target 10 with count 12 completes.
            if (count >= missionStat.CurrentTarget)
            {
                missionStat.CurrentTargetComplete();
                UpdateView();
            }
        }
    }

    public void FruitEmptyUpdated(FruitType fruitType, int count)
    {
        if (Data == null)
            return;

        // Same lookup as FruitLoadUpdated; empty and load counts complete the same fruit mission.
        var index = MissionDatabase.Instance.Missions.IndexOf(stat => stat.MissionType == MissionType.Fruit && stat.FruitType == fruitType);
        if (Data.CurrentIndexes.Contains(index))
        {
            var missionStat = Data.MissionStatuses[index];
            if (count >= missionStat.CurrentTarget)
            {
                missionStat.CurrentTargetComplete();
                UpdateView();
            }
        }
    }

    public void MissionCountUpdated(MissionType missionType, int count)
    {
        if (Data == null)
            return;

        // Unlike the fruit methods, this searches Data.MissionStatuses itself, so the first status
        // of that type is used.
        var index = Data.MissionStatuses.IndexOf(stat => stat.MissionType == missionType);
        if (Data.CurrentIndexes.Contains(index))
        {
            var missionStat = Data.MissionStatuses[index];
            if (count >= missionStat.CurrentTarget)
            {
                missionStat.CurrentTargetComplete();
                UpdateView();
            }
        }
    }

    public void UpdateView()
    {
        InformAll();
        SaveData(Data);
    }

    public void SaveData(MissionEntity data)
    {
        _model.SaveData(data);
    }

    private MissionModel _model;
}
