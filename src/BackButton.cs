/*
 * Routes both the Escape key and the finish of the attached UIPlayTween to one replaceable back
 * action, held by a static instance. Callers set or clear that action with SetEvent and
 * RemoveEvent.
 */
using UnityEngine;

public class BackButton : MonoBehaviour
{
    private EventDelegate _currentBackEvent;
    public static BackButton Instance;
    float _lastTimeClicked;

    void Awake()
    {
        Instance = this;
        GetComponent<UIPlayTween>().onFinished.Add(new EventDelegate(OnBackButton));
    }

    void Update()
    {
        // While UITopCollider reports it is activated, Escape does nothing; the tween path does
        // not check this.
        if (Input.GetKeyDown(KeyCode.Escape) && !UITopCollider.Instance.Activated)
        {
            OnBackButton();
        }
    }

    void OnBackButton()
    {
        // Presses inside 0.5 s of the last one are dropped.
        if (Time.time - _lastTimeClicked > 0.5f)
        {
            _lastTimeClicked = Time.time;
            // With no action set, a press still restarts the 0.5 s window.
            if (_currentBackEvent != null)
            {
                _currentBackEvent.Execute();
            }

        }
    }

    public void SetEvent(EventDelegate newEvent)
    {
        _currentBackEvent = newEvent;
    }

    public void RemoveEvent()
    {
        _currentBackEvent = null;
    }
}
