/*
 * Used only in Endless mode, where it tracks the wanted level. A level above zero switches
 * placement on and picks the placement level; zero switches it off. While on, a random range
 * helper decides which tracks get a police car at their police place.
 */
using UnityEngine;

public class PolicePlacer : ObjectPlacer
{
    public IntRange PlaceRange;
    private RandomRangeHelper _randomRangeHelper;
    private bool _currentState;

    void Awake()
    {
        if (GameManager.Instance.GameMode == GameMode.Career)
        {
            Destroy(this);
        }
        // Destroy is deferred to the end of the frame, so in Career mode this subscription still
        // happens, and OnDestroy removes it again.
        GameManager.Instance.OnWantedLevelChanged += WantedStarChanged;
    }
    void OnDestroy()
    {
        GameManager.Instance.OnWantedLevelChanged -= WantedStarChanged;
    }
    void WantedStarChanged(int newCount)
    {
        SetState(newCount > 0);
        if (newCount > 0)
        {
            // Wanted level 1 maps to placement level 0, level 2 to level 1, and so on.
            Setting.PlacementLevel = (ObjectPlacer.PlacementLevel)(newCount - 1);
        }
    }
    void SetState(bool state)
    {
        // Repeated states are ignored, so a fresh range helper is made only when placement turns
        // on from off.
        if (_currentState == state) { return; }
        if (state)
        {
            _randomRangeHelper = new RandomRangeHelper(PlaceRange);
        }
        _currentState = state;
    }
    public override void PlaceObjectsOnTrack(Track track)
    {
        if (_currentState)
        {
            if (_randomRangeHelper.IsNextRndTarget() && track.PolicePlace != null)
            {
                PlaceObjectsOnRoot(track.PolicePlace);
            }
        }
    }
    protected override void PlaceObject(Transform parent)
    {
        TrackObject obj = ObjectPool.Take().GetComponent<TrackObject>();
        obj.GetComponent<PoliceManager>().Reset();
        obj.Place(parent);
        if (OnObjectPlaced != null)
        {
            OnObjectPlaced(obj);
        }
    }
}
