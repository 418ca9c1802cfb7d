/*
 * Used only in Endless mode to place a single speed limit sign. Calling UpdateRandomRange with a
 * range arms it, a random range helper then picks the track, and one sign is put at that track's
 * origin. The parameterless overload disarms it.
 */
using UnityEngine;

public class SpeedLimitPlacer : ObjectPlacer
{
    public IntRange PlaceRange = new IntRange(3, 5);
    private RandomRangeHelper _randomRangeHelper;
    bool _placed;

    void Awake()
    {
        if (GameManager.Instance.GameMode == GameMode.Career)
        {
            Destroy(this);
        }
        // Starts disarmed until a range is supplied.
        _placed = true;
    }
    public void UpdateRandomRange(IntRange newRange)
    {
        _randomRangeHelper = new RandomRangeHelper(newRange);
        _placed = false;
    }
    public void UpdateRandomRange()
    {
        _placed = true;
    }
    protected override void PlaceObject(Transform parent)
    {
        TrackObject obj = ObjectPool.Take().GetComponent<TrackObject>();
        // Sets only the position: the sign is not parented and no OnObjectPlaced is raised.
        obj.transform.position = parent.position;
    }
    public override void PlaceObjectsOnTrack(Track track)
    {
        if (_placed) { return; }
        if (_randomRangeHelper.IsNextRndTarget())
        {
            PlaceObject(track.transform);
            // Once a sign is placed, it stays disarmed until it is armed again.
            _placed = true;
        }
    }
}
