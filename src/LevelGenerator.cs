/*
 * Builds a career level in one pass. Start flattens the TrackOrders of every step into one list,
 * lays the tracks end to end along z and asks TrafficManager to place cars on each track's
 * stretch. Park places are cleared before building, and reject park places are started only
 * afterwards, on the first park place in ParkPlace.ParkPlaces. Outside career mode the component
 * destroys itself in Awake.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// this class controls level building and level elements
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class LevelGenerator : MonoBehaviour {
  public const int TRACKS_LENGTH = 120;


  public const float TRACKS_Y_OFFSET = -0.16f;

  private TrafficManager _trafficManager;

  public TrackObject FuelPrefab;


  private int _currentStepIndex;

  // ReSharper disable once UnusedMember.Local
  private void Awake() {
    _trafficManager = GetComponent<TrafficManager>();
    if (GameManager.Instance.GameMode != GameMode.Career) {
      Destroy(this);
    }
  }

  // Use this for initialization
  // ReSharper disable once UnusedMember.Local
  private void Start() {
    // Cleared before any track is built; ParkPlaces[0] is read only after building.
    ParkPlace.ResetParkPlaceDictionary();


    //how many milliseconds does Level Creation take?
    var stopwatch = new Stopwatch();
    stopwatch.Start();

    var orderList = new List<LevelDatabase.TrackPlacementOrder>();
    var steps = GameManager.Instance.CurrentLevelProgress.LevelProgress;


    foreach (var currentStep in steps) {
      orderList.AddRange(currentStep.TrackOrders);
    }


    var startTrack = GameManager.Instance.CurrentLevelProgress.StartTrack;
    var endTrack = GameManager.Instance.CurrentLevelProgress.EndTrack;
    CreateTracks(orderList.ToArray(), startTrack, endTrack);

    stopwatch.Stop();
    Debug.unityLogger.Log("Creation of Level " + GameManager.Instance.CurrentLevelNumber
      + " operation duration : " + stopwatch.ElapsedMilliseconds + " milliseconds");



    var rejectParkPlaces = FindObjectsOfType<RejectParkPlace>();



    foreach (var p in rejectParkPlaces) {
      p.StartCoroutine(p.Place(ParkPlace.ParkPlaces[0]));
    }

  }


  public void CreateTracks(LevelDatabase.TrackPlacementOrder[] orders, Track startTrackPrefab, Track endTrackPrefab) {
    var creationIndex = -1;
    // Indices run from -1 to orders.Length + 1. With three orders, the start track sits at z =
    // -120, orders 0 to 2 at 0, 120 and 240, and two copies of the end track at 360 and 480.
    while (creationIndex < orders.Length + 2) {
      // The start track keeps this zero rate; both end tracks reuse the last order's
      // TrafficPerTrack.
      var trafficInstantiateRate = 0;
      Track instantiatedTrack;
      var instantiationData = Vector3.forward * creationIndex * TRACKS_LENGTH + Vector3.up * TRACKS_Y_OFFSET;
      if (creationIndex == -1) {
        instantiatedTrack =
          Instantiate(startTrackPrefab.gameObject, instantiationData, startTrackPrefab.transform.rotation).GetComponent<Track>();
      }
      else if (creationIndex == orders.Length) {
        instantiatedTrack =
          Instantiate(endTrackPrefab.gameObject, instantiationData, endTrackPrefab.transform.rotation).GetComponent<Track>();

        trafficInstantiateRate = orders[orders.Length - 1].TrafficPerTrack;
      }
      else if (creationIndex == orders.Length + 1) {
        instantiatedTrack =
          Instantiate(endTrackPrefab.gameObject, instantiationData, endTrackPrefab.transform.rotation).GetComponent<Track>();

        trafficInstantiateRate = orders[orders.Length - 1].TrafficPerTrack;
      }
      else {
        instantiatedTrack = CreateTrack(orders[creationIndex], instantiationData);
        trafficInstantiateRate = orders[creationIndex].TrafficPerTrack;
      }

      // Only z matters for the traffic area: the bounds cover one TRACKS_LENGTH from the track's
      // start, with zero x and y extent.
      var bounds = new Bounds();
      bounds.SetMinMax(new Vector3(0f, 0f, instantiationData.z),
        new Vector3(0f, 0f, instantiationData.z + TRACKS_LENGTH));

      _trafficManager.PlaceCars(bounds, trafficInstantiateRate);

      creationIndex += 1;
    }
  }

  private Track CreateTrack(LevelDatabase.TrackPlacementOrder order, Vector3 pos) {
    var instantiatedTrack =
      Instantiate(order.TrackPrefab.gameObject, pos, order.TrackPrefab.transform.rotation).GetComponent<Track>();
    var fruitBoxes = CreateFruitBoxes(order.FruitBoxArranges);
    var obstacles = CreateObstacles(ObstaclePlacer.Instance.ObjectPool, order.GetObstaclePercent(),
      instantiatedTrack.ObstaclePlacesRoot.childCount);
    var sideObstacles = CreateObstacles(SideObstaclePlacer.Instance.ObjectPool, order.GetSideObstaclePercent(),
      instantiatedTrack.ObstaclePlacesSideRoot.childCount);

    TrackObject fuel = null;
    if (order.PlaceFuel) {
      // Fuel is instantiated fresh rather than taken from a pool.
      fuel = Instantiate(FuelPrefab);
    }

    instantiatedTrack.FillTrack(fruitBoxes, obstacles, sideObstacles, fuel);

    // Story step indices follow track order and count only tracks that have a park place.
    if (instantiatedTrack.HasParkPlace) {
      instantiatedTrack.ParkPlace.StoryStepIndex = _currentStepIndex;
      _currentStepIndex += 1;
    }

    return instantiatedTrack;
  }

  private List<TrackObject> CreateObstacles(Pool pool, int percent, int rootCapacity) {
    // A root with no places returns an empty list and takes nothing from the pool.
    if (rootCapacity == 0) {
      return new List<TrackObject>(0);
    }
    // At least one obstacle is taken whenever the root has places: capacity 7 at 30% gives 2.1,
    // which becomes 2, and 0% still gives 1.
    var obstacleCount = (int)Mathf.Max(rootCapacity * (percent / 100f), 1);

    var trackObjects = new List<TrackObject>(obstacleCount);
    for (var i = 0; i < obstacleCount; i++) {
      trackObjects.Add(pool.Take().GetComponent<TrackObject>());
    }

    return trackObjects;
  }

  private List<TrackObject> CreateFruitBoxes(StoryArrange[] fruitBoxArranges) {
    return FruitBoxPlacer.Instance.TakeInitialFruitBoxes(fruitBoxArranges, true);
  }
}
