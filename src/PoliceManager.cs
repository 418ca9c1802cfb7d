using UnityEngine;

/// <summary>
/// target player car setup class
/// </summary>
public class PoliceManager : MonoBehaviour {
  /// <summary>
  /// Passes the reset on to DamageOnHit when there is one.
  /// </summary>
  public void Reset() {
    var damageOnHit = GetComponent<DamageOnHit>();

    if (damageOnHit != null) {
      damageOnHit.Reset();
    }
  }
}
