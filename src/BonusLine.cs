using UnityEngine;

/// <summary>
/// A spot on a track where BonusPlacer may lay a line of coins.
/// </summary>
public class BonusLine : MonoBehaviour
{
}
