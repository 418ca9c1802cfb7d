/*
 * On a collision with a collider whose layer is in Mask, damages that collider's
 * DamageObjectOnHit. If that collider also has an OnCollideShakeCamera, it shakes the camera using
 * this object's PlayerCar.
 */
using UnityEngine;

/// <summary>
/// player hit helper
/// </summary>
[RequireComponent(typeof(Collider), typeof(Rigidbody))]
public class ObjectDestructive : MonoBehaviour {
  public LayerMask Mask;

  // ReSharper disable once UnusedMember.Local
  private void OnCollisionEnter(Collision col) {
    if (Utilities.CheckLayerInLayerMask(col.collider.gameObject.layer, Mask)) {
      col.collider.GetComponent<DamageObjectOnHit>().Damage();

      var shaker = col.collider.GetComponent<OnCollideShakeCamera>();
      if (shaker != null) {
        shaker.CommitShake(GetComponent<PlayerCar>());
      }
    }
  }
}
