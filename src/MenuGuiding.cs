/*
 * Guides the player through a series of menu buttons set in Steps, one at a time, starting in
 * Awake. Each step moves its button, marker and label under this object's UIPanel. It then hooks
 * the button's onClick to a delegate that restores those widgets to their old parents and
 * advances. After the last button is clicked the guiding object is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class MenuGuiding : MonoBehaviour
{

    public Step[] Steps;
    private int _currentStep;
    private UIPanel _panel;

    public void Awake()
    {
        // An empty array is only logged, with no step to start.
        if (Steps.Length == 0)
        {
            Debug.Log("There is no step to execute.");
            return;
        }

        _panel = GetComponent<UIPanel>();
        _currentStep = 0;

        StartStep();
    }

    private void StartStep()
    {
        Steps[_currentStep].Init(_panel, NextStep);
    }

    public void NextStep()
    {
        // Example: with 3 steps, clicks at index 0 and 1 advance and the click at index 2 destroys
        // the object.
        if (_currentStep + 1 < Steps.Length)
        {
            _currentStep++;
            StartStep();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    [Serializable]
    public class Step
    {
        public UIWidget ButtonWidget;
        public UIWidget Marker;
        public UILabel MessageLabel;
        public string Message;
        
        private EventDelegate _onFinishDelegate;

        private Transform _buttonParent;
        private Transform _markerParent;
        private Transform _labelParent;

        /// <summary>
        /// Starting from an empty action means the += chain in Init never begins from null.
        /// </summary>
        public Action OnFinish = () => { };
        public void Init(UIPanel panel, Action onFinish)
        {
            MessageLabel.text = Localization.Get(Message);
            
            _buttonParent = ButtonWidget.transform.parent;
            _markerParent = Marker.transform.parent;
            _labelParent = MessageLabel.transform.parent;

            SetButtonParent(panel.transform);
            SetMarkerState(true, panel.transform);
            SetMessage(Localization.Get(Message), panel.transform);

            // Order matters: RevertButton runs before the caller's callback, so this step's
            // widgets go back before the next step reparents its own.
            OnFinish += RevertButton;
            OnFinish += onFinish;
            // Wrapping the combined action in one EventDelegate lets RevertButton remove exactly
            // this entry from onClick.
            _onFinishDelegate = new EventDelegate(OnFinish.Invoke);
            ButtonWidget.GetComponent<UIButton>().onClick.Add(_onFinishDelegate);
        }

        private void SetButtonParent(Transform parent)
        {
            ButtonWidget.transform.parent = parent;
            // Toggling the object off and on makes the widget register with the panel of its new
            // parent.
            ButtonWidget.gameObject.SetActive(false);
            ButtonWidget.gameObject.SetActive(true);
        }

        private void SetMarkerState(bool state, Transform parent)
        {
            Marker.gameObject.SetActive(state);
            Marker.alpha = state ? 1 : 0;
            Marker.transform.parent = parent;
        }

        private void SetMessage(string msg, Transform parent)
        {
            MessageLabel.text = msg;
            // An empty message hides the label.
            MessageLabel.gameObject.SetActive(msg != string.Empty);
            MessageLabel.transform.parent = parent;
        }

        public void RevertButton()
        {
            ButtonWidget.GetComponent<UIButton>().onClick.Remove(_onFinishDelegate);
            SetButtonParent(_buttonParent);
            SetMarkerState(false, _markerParent);
            SetMessage(string.Empty, _labelParent);
            MessageLabel.gameObject.SetActive(false);
        }
    }
}
