/*
 * Editor context-menu action that adds a LocalizeChangeFont component to every UILabel under this
 * object, inactive ones included.
 */
using UnityEngine;

public class AddChangeFontToAllLabels : MonoBehaviour {
	[ContextMenu("Add")]
	void Add() {
		var labels = GetComponentsInChildren<UILabel>(true);
		foreach (var label in labels)
			label.gameObject.AddComponent<LocalizeChangeFont>();
	}
}
