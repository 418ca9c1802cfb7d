/*
 * Shows a UI pointer sprite above a world target while the target's z distance ahead of the player
 * falls within ShowRange, and hides it otherwise or once the game ends. Init sets the target,
 * player and range, and Update projects the pointer onto the common panel every frame.
 */
using UnityEngine;

public class UIShowPointer : MonoBehaviour {
	public UISprite Pointer;
	public Transform Target;
	public Transform PlayerTransform;
	public FloatRange ShowRange;
	private Vector3 _targetPosition;

	void Awake () {
		CommonPanel.AddChild(transform);
		// The scale is reset to one after the object is added under the common panel.
		transform.localScale = Vector3.one;
		HidePointer();
		GameManager.Instance.OnGameEnded += HidePointer;
	}

	void OnDestroy() {
		GameManager.Instance.OnGameEnded -= HidePointer;
	}

	public void Init(Transform target, Transform playerTransform, FloatRange showRange) {
		Target = target;
		PlayerTransform = playerTransform;
		ShowRange = showRange;
	}

	void HidePointer() {
		Pointer.gameObject.SetActive(false);
	}

	void ShowPointer() {
		Pointer.gameObject.SetActive(true);
	}

	/// <summary>
	/// Distance is measured along z only, as target z minus player z, so targets behind the player
	/// give negative values.
	/// </summary>
	public bool IsInRange { get { return ShowRange.IsInRange(Target.position.z - PlayerTransform.position.z); } }

	void Update () {
		if (UICamera.currentCamera == null || GameManager.Instance.GameEnded)
			return;

		if (IsInRange) {
			ShowPointer();
			_targetPosition = Target.position;
			// The pointer aims three world units above the target.
			_targetPosition.y += 3;
			Pointer.transform.localPosition = NGUIMath.WorldToLocalPoint(_targetPosition, Camera.main, UICamera.currentCamera, CommonPanel.Transform);
			NGUIMath.OverlayPosition(Pointer.transform, _targetPosition, Camera.main, UICamera.currentCamera);
			var vector = Pointer.transform.position;
			// Flattening z keeps the sprite on the UI plane after the overlay projection.
			vector.z = 0;
			Pointer.transform.position = vector;
		}
		else
			HidePointer();
	}
}
