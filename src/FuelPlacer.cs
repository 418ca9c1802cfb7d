/*
 * Places fuel on tracks outside career mode and removes itself in career mode. Each track gets at
 * most one fuel item, at the first child of FuelPlacesRoot.
 */
using UnityEngine;

public class FuelPlacer : ObjectPlacer
{
    private void Awake()
    {
        if (GameManager.Instance.GameMode == GameMode.Career)
        {
            Destroy(this);
        }
    }

    public override void PlaceObjectsOnTrack(Track track)
    {
        if (track.FuelPlacesRoot != null)
            PlaceObjectsOnRoot(track.FuelPlacesRoot);
    }

    protected override void PlaceObjectsOnRoot(Transform root)
    {
        if (root.childCount > 0)
        {
            // The chance equals the setting's percent: at 33, Random.value must exceed 0.67.
            if (Random.value > 1f - (Setting.GetPercent() / 100f))
            {
                PlaceObject(root.GetChild(0));
            }
        }
    }

    protected override void PlaceObject(Transform parent)
    {
        TrackObject trackObject = ObjectPool.Take().GetComponent<TrackObject>();
        trackObject.Place(parent);

        if (OnObjectPlaced != null)
        {
            OnObjectPlaced(trackObject);
        }
    }
}
