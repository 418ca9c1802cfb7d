/*
 * Runs on each physics step while this body touches a non-trigger collider whose root carries
 * OtherTag. It splits a push between the two bodies and writes it into both ImpactMomentum
 * components. Both roots need a Rigidbody, and the other root needs an ImpactMomentum.
 */
using UnityEngine;

/// <summary>
/// calculate car crash impact momentum
/// </summary>
public class CollisionHandling : MonoBehaviour {
  private ImpactMomentum MyMomentum;


  public string OtherTag = "Player";

  public float ZIntensity = 20f;
  public float XIntensity = 30f;


  // ReSharper disable once UnusedMember.Local
  private void Start() {
    MyMomentum = GetComponent<ImpactMomentum>();
  }

  // ReSharper disable once UnusedMember.Local
  private void OnCollisionStay(Collision other) {
    var rootCollider = other.transform.root.GetComponent<Collider>();
    if (rootCollider == null) {
      return;
    }

    if (!rootCollider.CompareTag(OtherTag) || rootCollider.isTrigger) {
      return;
    }

    var direction = rootCollider.transform.position - transform.position;


    direction.Normalize();
    var totalMass = rootCollider.GetComponent<Rigidbody>().mass + GetComponent<Rigidbody>().mass;
    var impact = other.relativeVelocity.magnitude;
    // A relative speed of 6 gives 0.4, while 30 gives 2 and is clamped to 1; 3 gives 0.2 and is
    // raised to 0.3.
    impact /= 15f;


    impact = Mathf.Clamp(impact, 0.3f, 1f);
    direction.x = direction.x * XIntensity;
    direction.z = direction.z * ZIntensity;
    direction.y = direction.y * 0f;

    // Each side is scaled by the other's share of the total mass: with this body at 1000 and the
    // other at 3000, the other is pushed by 0.25 and this one by 0.75, in opposite directions.
    rootCollider.GetComponent<ImpactMomentum>().Momentum = impact * (GetComponent<Rigidbody>().mass / totalMass) * direction;
    MyMomentum.Momentum = impact * -direction * (rootCollider.GetComponent<Rigidbody>().mass / totalMass);
  }
}
