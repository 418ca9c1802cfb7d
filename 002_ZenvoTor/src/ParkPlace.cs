using UnityEngine;

/// <summary>
/// The spot on a track where the truck parks to sell its load.
/// </summary>
public class ParkPlace : MonoBehaviour
{
}
