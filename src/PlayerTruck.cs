using UnityEngine;

/// <summary>
/// A truck the player's car can turn into: its id in the car database, its base abilities and
/// its engine sound.
/// </summary>
public class PlayerTruck : MonoBehaviour
{
    public string IdInDatabase;
    public int Power;
    public int Handling;
    public int Braking;
    public int Capacity;
    public AudioClip EngineSound;
}
