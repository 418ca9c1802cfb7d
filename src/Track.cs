/*
 * Track segment with a kinematic Rigidbody used to move it and child roots whose children mark
 * spots for obstacles, loads, fuel, coins and police. An optional ParkPlace and any BonusLines are
 * found among its children on Awake. FillTrack spreads the given objects over those spots at
 * random, one object per child. FindRefrences fills the root fields by child name from the editor
 * context menu.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Track : MonoBehaviour
{
    public SeamlessMover SeamlessMover;
    public Transform ObstaclePlacesRoot;
    public Transform ObstaclePlacesSideRoot;
    public Transform FruitBoxPlacesRoot;
    public Transform FuelPlacesRoot;
    public Transform BigCoinPlacesRoot;
    public Transform PolicePlace;

    Rigidbody _rigidBody;
    ParkPlace _parkPlace;
    public BonusLine[] BonusLines { get; private set; }

    public ParkPlace ParkPlace
    {
        get { return _parkPlace; }
    }

    public bool HasParkPlace
    {
        get { return _parkPlace != null; }
    }

    void Awake()
    {
        _rigidBody = GetComponent<Rigidbody>();
        // Kinematic, so moving it through the Rigidbody does not start physics motion.
        _rigidBody.isKinematic = true;
        _parkPlace = GetComponentInChildren<ParkPlace>();
        BonusLines = GetComponentsInChildren<BonusLine>();
    }

    public void FillTrack(List<TrackObject> fruitBoxes, List<TrackObject> obstacles, List<TrackObject> sideObstacles, TrackObject fuel)
    {

        // A missing load root is logged only when boxes were given; missing obstacle roots are
        // skipped without a log.
        if (FruitBoxPlacesRoot != null)
        {
            PlaceObjects(fruitBoxes, FruitBoxPlacesRoot);
        }
        else if (fruitBoxes.Count > 0)
        {
            Debug.unityLogger.LogError("Track's root null reference", "Fruit box root of track " + name + " was not referenced.");
        }
        if (ObstaclePlacesRoot != null)
        {
            PlaceObjects(obstacles, ObstaclePlacesRoot);
        }
        if (ObstaclePlacesSideRoot != null)
        {
            PlaceObjects(sideObstacles, ObstaclePlacesSideRoot);
        }
        if (fuel != null)
        {
            // Fuel is wrapped in a one-item list so PlaceObjects can be reused.
            var fuels = new List<TrackObject>(1);
            fuels.Add(fuel);
            if (FuelPlacesRoot != null)
            {

                PlaceObjects(fuels, FuelPlacesRoot);
            }
            else
            {
                Debug.unityLogger.LogError("Track's root null reference", "Fuel root of track " + name + " was not referenced.");
            }
        }

    }

    void PlaceObjects(List<TrackObject> objects, Transform parent)
    {
        // Needs at least as many spots as objects; otherwise nothing on this root is placed.
        if (parent.childCount < objects.Count)
        {
            Debug.unityLogger.LogError("Track's root overflow", parent.name + " has less child(s) than needed : " + name);
            return;
        }
        var tempList = new List<int>();
        int childCount = parent.childCount;
        foreach (var item in objects)
        {
            int index = -1;
            // The -1 start forces a first draw, and draws repeat until an unused child comes up.
            // Example: with 3 children and 2 objects, a second draw equal to the first is retried.
            // The loop ends because there are at least as many children as objects.
            while (tempList.Contains(index) || index == -1)
            {
                index = UnityEngine.Random.Range(0, childCount);
            }
            tempList.Add(index);
            item.Place(parent.GetChild(index));
        }
    }
    public void RepositionByRigidbody(Vector3 newPos)
    {
        _rigidBody.position = newPos;
    }
    public void RepositionByTransform(Vector3 newPos)
    {
        transform.position = newPos;
    }

    [ContextMenu("FindReferences")]
    public void FindRefrences()
    {
        SeamlessMover = GetComponentInChildren<SeamlessMover>();
        ObstaclePlacesRoot = transform.Find("Obs_Places");
        ObstaclePlacesSideRoot = transform.Find("Obs_Places_Side");
        FruitBoxPlacesRoot = transform.Find("Loads_Places");
        PolicePlace = transform.Find("Police_Place");
        FuelPlacesRoot = transform.Find("Fuel_Places");
        // Requires a child named Bonus; if it is missing, the chained Find throws.
        BigCoinPlacesRoot = transform.Find("Bonus").Find("BigCoin_Places");
    }
}
