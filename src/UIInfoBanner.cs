/*
 * Sets the banner label's text and slides the banner in or out by playing its tweener forward or
 * in reverse.
 */
using UnityEngine;

public class UIInfoBanner : MonoBehaviour {
	public UITweener Tweener;
	public UILabel Label;

	public UIInfoBanner() {
	}

	public void Show(string message) {
		Label.text = message;
		if (Tweener.tweenFactor < 1)
			Tweener.PlayForward();
	}

	public void Hide() {
		if (Tweener.tweenFactor > 0)
			Tweener.PlayReverse();
	}
}
