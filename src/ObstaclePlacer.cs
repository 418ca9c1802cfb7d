/*
 * Sets its object count by game mode on Awake. When a track is placed, it takes obstacles from its
 * pool, puts them on that track's obstacle root, resets each one's hit damage and raises
 * OnObjectPlaced.
 */
using System.Linq;
using UnityEngine;

public class ObstaclePlacer : ObjectPlacer
{
    public static ObstaclePlacer Instance;
    void Awake()
    {
        Instance = this;
        CalculateObjectCount();
    }
    void CalculateObjectCount()
    {
        if (GameManager.Instance.GameMode == GameMode.Endless)
        {
            ChangeObjectCount(10);
        }
        else if (GameManager.Instance.GameMode == GameMode.Career)
        {
            // Career count example: with 3 track orders across all progress entries, the count is
            // (3 + 1) * 2 = 8 obstacles.
            var wholeTracks = GameManager.Instance.CurrentLevelProgress.LevelProgress.Sum(x => x.TrackOrders.Length);
            ChangeObjectCount((wholeTracks + 1) * 2);
        }
    }
    public override void PlaceObjectsOnTrack(Track track)
    {
        if (track.ObstaclePlacesRoot != null)
        {
            PlaceObjectsOnRoot(track.ObstaclePlacesRoot);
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
