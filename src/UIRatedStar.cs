/*
 * Stores whether a rating star was given and its description, and when its tween ends plays an XP
 * reward effect or a particle burst.
 */
using UnityEngine;

public class UIRatedStar : MonoBehaviour {
	public bool Given;
	public string Description;
	
	public UITweener Tweener;
	public ParticleSystem Particle;
	public bool XpReached;
	public bool IsLastXpReached;

	public void Give(string description) {
		Given = true;
		Description = description;
	}

	void Awake() {
		if (Tweener != null)
			Invoke("PlayParticle", Tweener.delay + Tweener.duration);
	}

	public void PlayParticle() {
		if (IsLastXpReached)
			ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Xp, transform.position, null);
		else if (XpReached)
			Particle.Play();
	}
}
