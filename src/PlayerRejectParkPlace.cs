using System;
using UnityEngine;

/// <summary>
/// The reject line of the player's park place: the player's truck crossing it has driven past the
/// place where it should have stopped.
/// </summary>
public class PlayerRejectParkPlace : RejectParkPlace
{
    public event Action OnRejected;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && OnRejected != null)
            OnRejected();
    }
}
