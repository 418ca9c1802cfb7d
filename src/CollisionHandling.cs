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
    // Only pushes when the other object's root has a non-trigger collider with the matching tag;
    // that root also needs a Rigidbody and an ImpactMomentum.
    var rootComp = other.transform.root.GetComponent<Collider>();
    if (rootComp == null) {
      return;
    }

    if (!rootComp.CompareTag(OtherTag) || rootComp.isTrigger) {
      return;
    }

    var direction = rootComp.transform.position - transform.position;


    direction.Normalize();
    var newMass = rootComp.GetComponent<Rigidbody>().mass + GetComponent<Rigidbody>().mass;
    var inter = other.relativeVelocity.magnitude;
    // Relative speed is normalized by 15 and clamped; for example a speed of 6 gives 0.4, and 30
    // gives 1.
    inter /= 15f;


    inter = Mathf.Clamp(inter, 0.3f, 1f);
    direction.x = direction.x * XIntensity;
    direction.z = direction.z * ZIntensity;
    // Vertical push is removed, so impacts act only on the ground plane.
    direction.y = direction.y * 0f;

    // Each side is pushed in proportion to the other's mass share; for example masses 1 and 3 give
    // the lighter car 0.75 of the push and the heavier 0.25.
    rootComp.GetComponent<ImpactMomentum>().Momentum = inter * (GetComponent<Rigidbody>().mass / newMass) * direction;
    MyMomentum.Momentum = inter * -direction * (rootComp.GetComponent<Rigidbody>().mass / newMass);
  }
}
