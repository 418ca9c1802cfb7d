/*
 * Used only in Endless mode, outside tutorials, to fill each placed track with objects. The
 * UnlimitSinus entries set traffic and placement levels for every placer, the incoming-car event
 * and which traffic sign is armed. A SinusHelper counts placed tracks and reports the next entry
 * index through OnSinusChanged, which applies that entry. On each placement, the placers run after
 * a fixed update.
 */
using System;
using System.Collections;
using UnityEngine;

public sealed class TrackObjectManager : MonoBehaviour
{
    public TrafficManager TrafficManager;
    public ObstaclePlacer ObstaclePlacer;
    public SideObstaclePlacer SideObstaclePlacer;
    public FruitBoxPlacer FruitBoxPlacer;
    public FuelPlacer FuelPlacer;
    public PolicePlacer PolicePlacer;
    public NoHornPlacer NoHornPlacer;
    public SpeedLimitPlacer SpeedLimitPlacer;
    public BonusPlacer BonusPlacer;
    public BigCoinPlacer BigCoinPlacer;
    public SpecialEventManager SpecialEventManager;

    SinusHelper _trackSinus;

    public TrackObjectSinusItem[] UnlimitSinus;
    void Awake()
    {
        if (GameManager.Instance.GameMode == GameMode.Career || GameManager.Instance.IsTutorialLevel)
        {
            // The return keeps the rest of Awake from running for a component being destroyed.
            Destroy(this);
            return;
        }
        int sinusStartIndex = 0;
        if (GameManager.Instance.IsSpecialLevel)
        {
            CarData carData = CarDatabase.Instance.GetByCarName(GameManager.Instance.CurrentCarStatus.CarName);
            // Special levels start at the entry index given by the current car's data.
            sinusStartIndex = carData.SpecialSinusStartIndex;
        }
        _trackSinus = new SinusHelper(0, UnlimitSinus.Length - 1, UnlimitSinus[sinusStartIndex].TrackCount, sinusStartIndex);
        _trackSinus.OnSinusChanged += UpdateSetting;
        // Applies the starting entry right away, after subscribing for later changes.
        UpdateSetting(sinusStartIndex);
    }
    void Start()
    {
        // Subscribes in Start because SeamlessTrackCreator.Instance is set in that component's
        // Awake.
        SeamlessTrackCreator.Instance.OnTrackPlaced += PlaceObjects;
        SeamlessTrackCreator.Instance.OnInitialTrackPlaced += PlaceObjects;
    }

    void PlaceObjects(Track track)
    {
        StartCoroutine(PlaceObjectsRoutine(track));
        _trackSinus.NextIndex();
    }

    public void UpdateSetting(int newSinus)
    {
        var setting = UnlimitSinus[newSinus];
        // Resets the helper's counter to the new entry's TrackCount.
        _trackSinus.SetChangeCounter(UnlimitSinus[newSinus].TrackCount);
        UpdateSetting(setting);
    }

    public void UpdateSetting(TrackObjectSinusItem currentSetting)
    {
        TrafficManager.NumberOfCarsPerTracks = currentSetting.TrafficLevel;
        ObstaclePlacer.Setting.PlacementLevel = currentSetting.ObstacleLevel;
        SideObstaclePlacer.Setting.PlacementLevel = currentSetting.SideObstacleLevel;
        FuelPlacer.Setting.PlacementLevel = currentSetting.FuelLevel;
        FruitBoxPlacer.Setting.PlacementLevel = currentSetting.FruitBoxleLevel;
        BonusPlacer.Setting.PlacementLevel = currentSetting.CoinLevel;
        BigCoinPlacer.Setting.PlacementLevel = currentSetting.BigCoinLevel;
        // Special levels never get incoming-car events.
        SpecialEventManager.UpdateSetting(GameManager.Instance.IsSpecialLevel ? CarIncoming.CarIncomingType.None : currentSetting.IncomingCarType, currentSetting.IncomingCarSetting);

        switch (currentSetting.TrafficSign)
        {
            case TrackObjectSinusItem.TrafficSignMode.NoHorn:
                // A range of (0, 0) arms one sign placer while the other is disarmed, so at most
                // one sign kind is active; None disarms both.
                NoHornPlacer.UpdateRandomRange(new IntRange(0, 0));
                SpeedLimitPlacer.UpdateRandomRange();
                break;
            case TrackObjectSinusItem.TrafficSignMode.SpeedLimit:
                SpeedLimitPlacer.UpdateRandomRange(new IntRange(0, 0));
                NoHornPlacer.UpdateRandomRange();
                break;
            case TrackObjectSinusItem.TrafficSignMode.None:
                SpeedLimitPlacer.UpdateRandomRange();
                NoHornPlacer.UpdateRandomRange();
                break;
        }
    }

    IEnumerator PlaceObjectsRoutine(Track track)
    {
        yield return new WaitForFixedUpdate();

        ObstaclePlacer.PlaceObjectsOnTrack(track);
        SideObstaclePlacer.PlaceObjectsOnTrack(track);
        if (!GameManager.Instance.IsSpecialLevel)
        {
            FuelPlacer.PlaceObjectsOnTrack(track);
            FruitBoxPlacer.PlaceObjectsOnTrack(track);
        }
        PolicePlacer.PlaceObjectsOnTrack(track);
        NoHornPlacer.PlaceObjectsOnTrack(track);
        SpeedLimitPlacer.PlaceObjectsOnTrack(track);
        BigCoinPlacer.PlaceObjectsOnTrack(track);

        // BonusPlacer is the only placer that may be left unassigned here.
        if (BonusPlacer != null)
            BonusPlacer.PlaceObjectsOnTrack(track);
    }

    [Serializable]
    public class TrackObjectSinusItem
    {
        public IntRange TrafficLevel;
        public TrafficSignMode TrafficSign;
        public ObjectPlacer.PlacementLevel ObstacleLevel;
        public ObjectPlacer.PlacementLevel SideObstacleLevel;
        public ObjectPlacer.PlacementLevel FuelLevel;
        public ObjectPlacer.PlacementLevel FruitBoxleLevel;
        public ObjectPlacer.PlacementLevel CoinLevel;
        public ObjectPlacer.PlacementLevel BigCoinLevel;
        public CarIncoming.CarIncomingType IncomingCarType;
        public CarIncoming.CarIncomingSetting IncomingCarSetting;
        /// <summary>
        /// Number of tracks this entry lasts; passed to SetChangeCounter.
        /// </summary>
        public int TrackCount = 10;
        /// <summary>
        /// All Track Types : None;NoHorn;SpeedLimit
        /// </summary>
        public enum TrafficSignMode : int
        {
            None = 0,
            NoHorn,
            SpeedLimit
        }
    }
}
