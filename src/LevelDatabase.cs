/*
 * Story-mode level data. LevelDatabase is a scene component holding the level array, season
 * prefabs and a static Instance, with lookups by level id. Each StoryLevel carries its
 * requirements, opening fruits, a sequence of StoryStep stages, start and end tracks, truck
 * settings and a reward. A step holds its time limit, fruit loading duties, an ordered list of
 * track placement orders and boss settings. Each placement order turns its obstacle levels into
 * spawn percentages.
 */
using System;
using System.Linq;
using UnityEngine;

public class LevelDatabase : MonoBehaviour {
    public StoryLevel[] StoryLevels;
    public DynamicGameObject[] SeasonPrefabs;

    public static LevelDatabase Instance;
    public int MaxLevelAvailable = 30;

    [Serializable]
    public class TrackPlacementOrder
    {
        public DynamicGameObject Track;
        public StoryArrange[] FruitBoxArranges;
        public ObjectPlacer.PlacementLevel SideObstacleLevel;
        public ObjectPlacer.PlacementLevel ObstacleLevel;
        public bool PlaceFuel;
        public int TrafficPerTrack = 2;

        /// <summary>
        /// Percent values for the three placement levels, shared by both obstacle getters.
        /// </summary>
        private const int ObstacleLowPercent = 25;
        private const int ObstacleMediumPercent = 50;
        private const int ObstacleHighPercent = 100;

        public Track TrackPrefab
        {
            get
            {
                // Loads the prefab on every access and returns its Track component, or null if the
                // prefab has none.
                return Track.Load().GetComponent<Track>();
            }
        }

        /// <summary>
        /// Low, Medium and High map to 25, 50 and 100. Any other level gives 0.
        /// </summary>
        public int GetSideObstaclePercent()
        {
            switch (SideObstacleLevel)
            {
                case ObjectPlacer.PlacementLevel.Low: return ObstacleLowPercent;
                case ObjectPlacer.PlacementLevel.Medium: return ObstacleMediumPercent;
                case ObjectPlacer.PlacementLevel.High: return ObstacleHighPercent;
            }

            return 0;
        }

        /// <summary>
        /// Applies the same mapping as GetSideObstaclePercent to ObstacleLevel.
        /// </summary>
        public int GetObstaclePercent()
        {
            switch (ObstacleLevel)
            {
                case ObjectPlacer.PlacementLevel.Low: return ObstacleLowPercent;
                case ObjectPlacer.PlacementLevel.Medium: return ObstacleMediumPercent;
                case ObjectPlacer.PlacementLevel.High: return ObstacleHighPercent;
            }

            return 0;
        }
    }

    private void Awake()
    {
        // A second copy logs an error but stays enabled, and Instance keeps the first.
        if(Instance == null)
        {
            Instance = this;
        }
        else
        {
      		Debug.LogError("There is multiple intance of StoryLevelDatabase on the scene.");
        }
    }

    public StoryLevel GetById(int levelId)
    {
        // Linear search by LevelId that returns the first match, so a duplicate id hides later
        // entries. Returns null when nothing matches.
        return StoryLevels.FirstOrDefault(lvl => lvl.LevelId == levelId);
    }

    /// <summary>
    /// Returns the array position of the level, or -1 when the id is absent. Ids need not equal
    /// positions.
    /// </summary>
    public int GetIndexById(int levelId)
    {
        var level = GetById(levelId);
        if (level == null)
            return -1;
        return Array.IndexOf(StoryLevels, level);
    }
}

[Serializable]
public class StoryLevel
{
    [Header("Level Settings")]
    public int LevelId;
    public string LevelDescribe;
    public int MinCapacity;
    public int MinPower;
    public StoryArrange[] InitialFruits;
    public StoryStep[] LevelProgress;
    public DynamicGameObject StartTrackPrefab;
    public DynamicGameObject EndTrackPrefab;
    public bool BossLevel;

    [Header("Game Settings")]
    public CarIncoming.CarIncomingSetting TruckSetting;
    public Reward LevelReward;
    /// <summary>
    /// Defaults to 1 gem and 1 XP per star, cast explicitly to safeInt.
    /// </summary>
    public safeInt GemRewardEachStar = (safeInt)1;
    public safeInt XpGivenEachStar = (safeInt)1;

    public Track StartTrack
    {
        get
        {
            return StartTrackPrefab.Load().GetComponent<Track>();
        }
    }

    public Track EndTrack
    {
        get
        {
            return EndTrackPrefab.Load().GetComponent<Track>();
        }
    }

    [Serializable]
    public class Reward
    {
        public enum RewardType
        {
            Nothing,
            Gem,
            Coin,
            Car,
            Driver,
        }

        public RewardType TypeOfReward;
        public string RewardId;
        public int RewardCount;
    }
}

[Serializable]
public class FruitLoadDuty
{
    public FruitType Type;
    public int Amount;
}

[Serializable]
public class StoryStep
{
    public float TimeLimit;
    public FruitLoadDuty[] FruitLoadDuties;
    public LevelDatabase.TrackPlacementOrder[] TrackOrders;
    public BossLevelSetting BossSetting;

    /// <summary>
    /// Counts the placement orders, one per track in this stage.
    /// </summary>
    public int NumberOfTracks
    {
        get
        {
            return TrackOrders.Length;
        }
    }
}

[Serializable]
public class StoryArrange
{
    public FruitType Fruit;
    public int Amount;

    public StoryArrange(FruitType fruit, int amount)
    {
        Fruit = fruit;
        Amount = amount;
    }
}

[Serializable]
public class BossLevelSetting
{
    public GameObject BossPrefab;
    public int BossSpeed;
    public float OffsetFromPlayer;
    public bool TruckEnabled;
}
