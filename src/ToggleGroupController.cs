/*
 * Cycles a label through a list of strings. Each click advances the index by one, wrapping to zero
 * after the last value, fires the onChange delegates, and then shows the current value in upper
 * case. Until Init supplies values, a click only logs a warning and the label is left unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ToggleGroupController : MonoBehaviour {
    public UILabel CurrentValueLable;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string[] _values;

    private int currentIndex;

    public string[] Values { get { return _values; } }

    public int Index {
        get { return currentIndex; }
        set {
            currentIndex = value;
            UpdateTextboxes();
        }
    }

    public void Init(string[] Values, string[] SpriteNames) {
        _values = Values;
        UpdateTextboxes();
    }

    public void Init(string[] Values) {
        Init(Values, null);
    }

    private void Awake() {
        UpdateTextboxes();
    }

    private void OnClick() {
        if (_values == null || _values.Length == 0) {
            Debug.LogWarning("ToggleGroupController is not initialized");
            return;
        }

        Toggle();
    }

    private void Toggle() {
        // Pre-increment followed by modulo wraps the index: with three values, index 2 becomes 3 %
        // 3 = 0. onChange runs before the label updates, so handlers see the new Index while the
        // label still shows the old text.
        currentIndex = ++currentIndex % Values.Length;

        EventDelegate.Execute(onChange);

        UpdateTextboxes();
    }

    private void UpdateTextboxes() {
        if (_values == null || _values.Length == 0) return;

        CurrentValueLable.GetComponent<UILabel>().text = _values[currentIndex].ToUpper();
    }
}
