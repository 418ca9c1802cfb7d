using UnityEngine;

/// <summary>
/// A point of a waypoint path: the avatar walks to its position.
/// </summary>
public class WaypointNode : MonoBehaviour
{
}
