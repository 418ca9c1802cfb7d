/*
 * Places at most one pooled object per range setting outside career mode. Once it is placed, later
 * tracks are skipped until UpdateRandomRange with a new range resets the flag.
 */
using UnityEngine;

public class NoHornPlacer : ObjectPlacer
{
    public IntRange PlaceRange;
    private RandomRangeHelper _randomRangeHelper;
    private bool _placed;

    void Awake()
    {
        if (GameManager.Instance.GameMode == GameMode.Career)
        {
            Destroy(this);
        }
        // Destroy takes effect later, so this line still runs in career mode.
        UpdateRandomRange(PlaceRange);
    }

    public void UpdateRandomRange(IntRange newRange)
    {
        _randomRangeHelper = new RandomRangeHelper(newRange);
        _placed = false;
    }

    /// <summary>
    /// This overload only marks the object as placed, which blocks placement until a new range is
    /// set.
    /// </summary>
    public void UpdateRandomRange()
    {
        _placed = true;
    }

    protected override void PlaceObject(Transform parent)
    {
        TrackObject trackObject = ObjectPool.Take().GetComponent<TrackObject>();
        // The object is moved to the track's position without parenting and without raising
        // OnObjectPlaced.
        trackObject.transform.position = parent.position;
    }

    public override void PlaceObjectsOnTrack(Track track)
    {
        if (_placed)
        {
            return;
        }

        if (_randomRangeHelper.IsNextRndTarget())
        {
            PlaceObject(track.transform);
            _placed = true;
        }
    }
}
