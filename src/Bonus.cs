/*
 * Base for pickups. A trigger entered by a "Player"-tagged collider calls the subclass's Obtain
 * once and plays ObtainSound. It then swaps the normal particles for the obtained ones for as long
 * as the first obtained particle system lasts. _obtained blocks further pickups until Reset clears
 * it and relights the normal particles, which BigCoinPlacer does after placing an item.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Base class of Powerups
/// </summary>
public abstract class Bonus : MonoBehaviour {
  public ParticleSystem[] NormalParticles;
  public ParticleSystem[] ObtainedParticles;

  public PlaySFX ObtainSound;
  private bool _obtained;
  protected abstract void Obtain(Collider catcher);

  private void Awake() {
    SetNormalParticles(false);
    SetObtainedParticles(false);
  }

  // ReSharper disable once UnusedMember.Local
  private void OnTriggerEnter(Collider col) {
    if (col.tag != "Player" || _obtained) {
      return;
    }

    Obtain(col);

    if (ObtainSound != null) {
      ObtainSound.Play(1);
    }

    _obtained = true;
    StartCoroutine(ObtainedAnimationRoutine());
  }

  public void SetNormalParticles(bool state) {
    Utilities.SetParticlesState(NormalParticles, state);
  }

  public void SetObtainedParticles(bool state) {
    Utilities.SetParticlesState(ObtainedParticles, state);
  }

  [ContextMenu("TestReset")]
  public void Reset() {
    _obtained = false;

    SetNormalParticles(true);
  }

  private IEnumerator ObtainedAnimationRoutine() {
    SetNormalParticles(false);
    SetObtainedParticles(true);
    yield return new WaitForSeconds(ObtainedParticles[0].duration);
    SetObtainedParticles(false);
  }
}
