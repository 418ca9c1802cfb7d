/*
 * Keeps the assigned component disabled from Start and enables it only while MessageOnVisible
 * reports the object visible.
 */
using UnityEngine;

public class ComponentControllerOnVisible : MessageOnVisible {
	public MonoBehaviour component;

	void Start () {
		OnVisibleChange += VisibleChange;
		if (component) component.enabled = false;
	}

	private void VisibleChange(bool state) {
		if (component) component.enabled = state;
	}
}
