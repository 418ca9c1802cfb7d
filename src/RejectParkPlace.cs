using System.Collections;
using UnityEngine;

/// <summary>
/// A line across the road at the far end of a park place; it moves to the park place it is given.
/// </summary>
public class RejectParkPlace : MonoBehaviour
{
    /// <summary>
    /// Where the line stands from the park place's centre, along the road.
    /// </summary>
    public float Offset = 10;

    /// <summary>
    /// Moves after the next physics step, once the track under the park place has been placed.
    /// </summary>
    public IEnumerator Place(ParkPlace parkPlace)
    {
        yield return new WaitForFixedUpdate();
        Vector3 position = transform.position;
        position.z = parkPlace.transform.position.z + Offset;
        transform.position = position;
    }
}
