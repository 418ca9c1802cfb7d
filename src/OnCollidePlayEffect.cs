using UnityEngine;

/// <summary>
/// this class controls on collide event of players car with special effect life traffic cars or etc.
/// </summary>
public class OnCollidePlayEffect : MonoBehaviour {
  public LayerMask Mask;

  public PlaySFX SoundEffect;
  public ParticleSystem ParticleEffect;

  public float CameraShakeScale;

  // ReSharper disable once UnusedMember.Local
  private void OnCollisionEnter(Collision col) {
    // Checks the layer of the other rigidbody's object, unlike ObjectDestructive, which checks the
    // collider's own object.
    if (!Utilities.CheckLayerInLayerMask(col.gameObject.layer, Mask)) {
      return;
    }

    PlayEffect();
  }

  // ReSharper disable once UnusedMember.Local
  private void PlayEffect() {
    if (SoundEffect != null) {
      SoundEffect.Play(1);
    }

    if (ParticleEffect != null) {

      Utilities.PlayParticleOptimize(ParticleEffect);
    }

    // A scale of zero or less turns off the camera shake for this object.
    if (CameraShakeScale > 0) {
      EzShakeCamera.ShakeCamera(CameraShakeScale);
    }
  }
}
