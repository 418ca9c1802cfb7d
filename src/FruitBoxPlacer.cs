/*
 * Places fruit boxes on track slots in career mode only, and creates the boxes a level starts
 * with. Awake resizes the pool counts before ObjectPlacer.Start initializes the pool, and Start is
 * skipped outside career mode. Pooled boxes go to each track's FruitBoxPlacesRoot with animation
 * on, while initial boxes are fresh instances.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FruitBoxPlacer : ObjectPlacer
{
    public static FruitBoxPlacer Instance;
    public FruitBox[] FruitBoxPrefabs;

    void Awake()
    {
        Instance = this;
        if (GameManager.Instance.GameMode == GameMode.Career)
        {
            CalculateObjectCount();
        }
    }

    protected override void Start()
    {
        if (GameManager.Instance.GameMode == GameMode.Career)
        {
            base.Start();
        }
    }

    private void CalculateObjectCount()
    {
        PlayerCar playerCar = FindObjectOfType<PlayerCar>();
        // Room for 30 boxes beyond what the car holds, forbidden slots included; ChangeObjectCount
        // spreads this total over the prefabs by their current share.
        ChangeObjectCount(30 + playerCar.Capacity + playerCar.ForbiddenCapacity);
    }

    public override void PlaceObjectsOnTrack(Track track)
    {
        if (track.FruitBoxPlacesRoot != null)
            PlaceObjectsOnRoot(track.FruitBoxPlacesRoot);
    }

    protected override void PlaceObject(Transform parent)
    {
        TrackObject trackObject = ObjectPool.Take().GetComponent<TrackObject>();
        trackObject.Place(parent);
        FruitBox fruitBox = trackObject.GetComponent<FruitBox>();
        fruitBox.SetAnimationState(true);

        if (OnObjectPlaced != null)
        {
            OnObjectPlaced(trackObject);
        }
    }

    public List<TrackObject> TakeInitialFruitBoxes(StoryArrange[] initialBoxes, bool initialAnimationState)
    {
        // The list is presized to the total Amount over all arrangements.
        var trackObjects = new List<TrackObject>(initialBoxes.Sum(x => x.Amount));

        foreach (var arrange in initialBoxes)
        {
            for (int i = 0; i < arrange.Amount; i++)
            {
                FruitBox desiredPrefab = null;
                // Any draws a random prefab for each box; a specific fruit takes the first prefab
                // of that type.
                if (arrange.Fruit == FruitType.Any)
                {
                    desiredPrefab = FruitBoxPrefabs[UnityEngine.Random.Range(0, FruitBoxPrefabs.Length)];
                }
                else
                {
                    desiredPrefab = FruitBoxPrefabs.FirstOrDefault(x => x.Type == arrange.Fruit);
                }

                // These are new instances, not taken from the pool.
                FruitBox newFruitBox = Instantiate(desiredPrefab);
                newFruitBox.SetAnimationState(initialAnimationState);
                trackObjects.Add(newFruitBox.GetComponent<TrackObject>());
            }
        }

        return trackObjects;
    }
}
