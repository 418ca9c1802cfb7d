using UnityEngine;

/// <summary>
/// calculate inter car Crash momentum via it
/// </summary>
public class ImpactMomentum : MonoBehaviour {
  public float DragCoef = 14f;
  public Vector3 Momentum = Vector3.zero;

  // ReSharper disable once UnusedMember.Local
  private void FixedUpdate() {
    // Direction is taken before the decay step, so the later cap keeps the original heading.
    var normOfMomentum = Momentum.normalized;

    // Below a magnitude of about 0.32 (square 0.1) the momentum snaps to zero instead of shrinking
    // past it.
    if (Momentum.sqrMagnitude <= .1) {
      Momentum = Vector3.zero;
    }
    else {
      Momentum -= DragCoef * normOfMomentum * Time.fixedDeltaTime;
    }

    // Magnitudes from 15 up are capped to 14; for example 20 becomes 14 along the same direction.
    if (Momentum.magnitude < 15f) {
      return;
    }


    Momentum = normOfMomentum * 14f;
  }
}
