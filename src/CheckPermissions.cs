/*
 * Asks for storage permission first and phone permission next, one request per pass, and loads the
 * Splash level without a transition only once both are granted.
 */
using UnityEngine;

public class CheckPermissions : MonoBehaviour {
	private bool _locked = true;

	void Awake () {
		if (!AndroidHelper.Instance.HaveStoragePermission())
			AndroidHelper.Instance.RequestStoragePermission(Localization.Get("STORAGE_PERMISSION"), Localization.Get("OK"), string.Empty);
		else if (!AndroidHelper.Instance.HaveReadPhonePermission())
			AndroidHelper.Instance.RequestReadPhonePermission(Localization.Get("PHONE_PERMISSION"), Localization.Get("OK"), string.Empty);
		else {
			_locked = false;
			LevelChange.LoadLevel("Splash", false, false);
		}
	}

	void OnApplicationFocus(bool hasFocus) {
		// While still locked, the checks run again each time focus returns, so a permission
		// granted while the app was unfocused is picked up.
		if (_locked == false) return;
		if (hasFocus)
			Awake();
	}
}
