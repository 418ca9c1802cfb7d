using UnityEngine;

/// <summary>
/// Lays lines of coins from its pool on a track's bonus lines, each line with the chance the
/// setting gives.
/// </summary>
public class BonusPlacer : ObjectPlacer
{
    public override void PlaceObjectsOnTrack(Track track)
    {
        foreach (BonusLine line in track.BonusLines)
        {
            if (Random.value < Setting.GetPercent() / 100f)
                PlaceObject(line.transform);
        }
    }

    protected override void PlaceObject(Transform parent)
    {
        TrackObject trackObject = ObjectPool.Take().GetComponent<TrackObject>();
        trackObject.Place(parent);
        foreach (Bonus bonus in trackObject.GetComponentsInChildren<Bonus>())
            bonus.Reset();
        if (OnObjectPlaced != null)
            OnObjectPlaced(trackObject);
    }
}
