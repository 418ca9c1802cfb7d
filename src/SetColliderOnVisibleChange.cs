/*
 * Enables or disables this object's collider to follow each state that the inherited
 * OnVisibleChange event passes.
 */
using UnityEngine;

public class SetColliderOnVisibleChange : MessageOnVisible {
	private Collider _collider;

    private void Awake() {
		base.Awake();
		_collider = GetComponent<Collider>();
	}

	private void Start() {
		OnVisibleChange += VisibleChange;
	}

	private void VisibleChange(bool state) {
		// Does nothing when the object has no collider.
		if(_collider)
			_collider.enabled = state;
	}
}
