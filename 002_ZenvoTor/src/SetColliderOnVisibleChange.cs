using UnityEngine;

public class SetColliderOnVisibleChange : MessageOnVisible {
	private Collider _collider;

    /// <summary>
    /// This hides the base Awake, so the base visibility polling never starts here.
    /// </summary>
    private void Awake() {
		_collider = GetComponent<Collider>();
	}

	private void Start() {
		// Adds to the base event, which never fires because the base Awake does not run.
		OnVisibleChange += VisibleChange;
	}

	private void VisibleChange(bool state) {
		if(_collider)
			_collider.enabled = state;
	}
}
