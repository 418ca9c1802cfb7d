/*
 * Places a police car by applying the symmetry step and then copying the spot's world position and
 * rotation, without parenting the car to it.
 */
using UnityEngine;

public class PoliceTrackObject : TrackObject
{
    void Awake()
    {
        PlaceAction = PolicePlace;
    }
    void PolicePlace(Transform parent)
    {
        Utilities.SymmetryTransform(transform, parent);
        transform.position = parent.position;
        transform.rotation = parent.rotation;
    }
}
