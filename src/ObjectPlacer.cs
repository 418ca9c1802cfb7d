/*
 * Base for components that spread pooled objects over a track's placement points. Start
 * initializes the shared pool once and registers it with PoolRebounder. Subclasses implement
 * PlaceObjectsOnTrack and PlaceObject, and can reuse PlaceObjectsOnRoot, which fills a percentage
 * of a root's children chosen through TrackObjectSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class ObjectPlacer : MonoBehaviour
{
    protected System.Action<TrackObject> OnObjectPlaced;
    public Pool ObjectPool;
    public TrackObjectSetting Setting;

    protected virtual void Start()
    {
        if (!ObjectPool.IsInitialized)
        {
            ObjectPool.Init();
            PoolRebounder.AddPool(ObjectPool);
        }
    }

    protected void ChangeObjectCount(int newCount)
    {
        int allCount = ObjectPool.Prefabs.Sum(x => x.Count);
        int eachCount = 0;

        foreach (var item in ObjectPool.Prefabs)
        {
            // Each prefab keeps its share of the total, scaled to newCount: counts of 75 and 25
            // with newCount 40 become 30 and 10. No prefab drops below one.
            eachCount = Mathf.FloorToInt(item.Count / (allCount / 100f));
            item.Count = Mathf.Max((int)(eachCount * (newCount / 100f)), 1);
        }
    }

    protected virtual void PlaceObjectsOnRoot(Transform root)
    {
        int childCount = root.childCount;
        if (childCount > 0)
        {
            // Ten children at 33 percent give 3 objects; the count is truncated and never below
            // one, even at 0 percent.
            int itemCount = (int)Mathf.Max(childCount * (Setting.GetPercent() / 100f), 1);
            var indexes = new List<int>(itemCount);

            for (int i = 0; i < itemCount; i++)
            {
                int next = -1;

                // The -1 start forces at least one draw, and redrawing skips children already
                // used, so each object goes to a different child.
                while (indexes.Contains(next) || next == -1)
                {
                    next = UnityEngine.Random.Range(0, childCount);
                }

                indexes.Add(next);
                PlaceObject(root.GetChild(next));
            }
        }
    }

    public abstract void PlaceObjectsOnTrack(Track track);
    protected abstract void PlaceObject(Transform parent);

    [Serializable]
    public class TrackObjectSetting
    {
        public PlacementLevel PlacementLevel;
        public bool Random;
        [Range(0, 100)]
        public int LowPercent = 33;
        [Range(0, 100)]
        public int MediumPercent = 50;
        [Range(0, 100)]
        public int HighPercent = 100;

        public int GetPercent()
        {
            // Outside career mode a Random setting rerolls and stores the level on every call; the
            // upper bound of Range is exclusive, so only Low, Medium and High come up.
            if (Random && GameManager.Instance.GameMode != GameMode.Career)
            {
                PlacementLevel = (PlacementLevel)UnityEngine.Random.Range(0, 3);
            }
            switch (PlacementLevel)
            {
                case PlacementLevel.Low:
                    return LowPercent;
                case PlacementLevel.Medium:
                    return MediumPercent;
                case PlacementLevel.High:
                    return HighPercent;
                // Any other level places nothing.
                default:
                    return 0;
            }
        }
    }

    public enum PlacementLevel
    {
        Low = 0,
        Medium,
        High,
    }
}
