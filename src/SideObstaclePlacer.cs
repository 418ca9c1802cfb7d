/*
 * Sets its object count by game mode on Awake. When a track is placed, it takes side obstacles
 * from its pool, puts them on that track's side root, resets each one's hit damage and raises
 * OnObjectPlaced.
 */
using System.Linq;
using UnityEngine;

public class SideObstaclePlacer : ObjectPlacer
{
    public static SideObstaclePlacer Instance;
    void Awake()
    {
        Instance = this;
        CalculateObjectCount();
    }
    void CalculateObjectCount()
    {
        if (GameManager.Instance.GameMode == GameMode.Endless)
        {
            ChangeObjectCount(30);
        }
        else if (GameManager.Instance.GameMode == GameMode.Career)
        {
            // Career count example: with 3 track orders in total, the count is (3 + 1) * 6 = 24
            // side obstacles.
            var wholeTracks = GameManager.Instance.CurrentLevelProgress.LevelProgress.Sum(x => x.TrackOrders.Length);
            ChangeObjectCount((wholeTracks + 1) * 6);
        }
    }
    public override void PlaceObjectsOnTrack(Track track)
    {
        if (track.ObstaclePlacesSideRoot != null)
        {
            PlaceObjectsOnRoot(track.ObstaclePlacesSideRoot);
        }
    }
    protected override void PlaceObject(Transform parent)
    {
        TrackObject obj = ObjectPool.Take().GetComponent<TrackObject>();
        obj.Place(parent);
        var damageObject = obj.GetComponent<DamageObjectOnHit>();
        damageObject.Reset();
        if (OnObjectPlaced != null)
        {
            OnObjectPlaced(obj);
        }
    }
}
