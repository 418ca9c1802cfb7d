/*
 * Enables the Animator and Animation found on this object or its children only while
 * MessageOnVisible reports it visible, and starts with both disabled.
 */
using UnityEngine;

public class AnimatorChangeStateOnVisible : MessageOnVisible {
	private Animator _animator;
	private Animation _animation;

	void Awake() {
		base.Awake();
		_animator = GetComponent<Animator>();
		_animation = GetComponent<Animation>();
		if (_animator == null) _animator = GetComponentInChildren<Animator>();
		if (_animation == null) _animation = GetComponentInChildren<Animation>();

		// If neither component is found, there is nothing to drive, so the script removes itself.
		if (_animator == null && _animation == null)
			Destroy(this);
	}

	void Start () {
		OnVisibleChange += VisibleChange;
		if (_animator) _animator.enabled = false;
		if (_animation) _animation.enabled = false;
	}

	private void VisibleChange(bool state) {
		if (_animator) _animator.enabled = state;
		if (_animation) _animation.enabled = state;
	}
}
