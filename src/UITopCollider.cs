/*
 * A reference-counted input blocker: each Request raises a counter, and the parent panel stays
 * active while any request is still open, so every request needs a matching cancel. Instance
 * points to the most recently awakened blocker.
 */
using System;
using UnityEngine;

public class UITopCollider : MonoBehaviour {
	public static UITopCollider Instance;

	private int _requests;
	private UIPanel _panel;
	const float DefaultDelay = 0.6f;

	void Awake () {
		Instance = this;
		_panel = GetComponentInParent<UIPanel>();
		_panel.gameObject.SetActive(false);
	}

	public bool Activated { get { return _requests > 0; } }

	public void RequestForSeconds(float seconds, Action onFinish = null) {
		Request();
		Invoker.InvokeDelayed(CancelRequest, seconds);
		// The cancel and onFinish are both scheduled on Invoker with the same delay.
		if (onFinish != null) Invoker.InvokeDelayed(() => onFinish(), seconds);
	}

	public void Request() {
		_requests++;
		CheckRequests();
	}

	public void CancelRequest() {
		_requests--;
		CheckRequests();
	}

	public void CancelRequestAfterDelay() {
		// MonoBehaviour.Invoke follows Time.timeScale, unlike the Invoker-based variant below.
		Invoke("CancelRequest", DefaultDelay);
	}

	public void CancelRequestAfterUnsacledDelay() {
		Invoker.InvokeDelayed(CancelRequest, DefaultDelay);
	}
	
	private void CheckRequests() {
		_panel.gameObject.SetActive(_requests > 0);
	}
}
