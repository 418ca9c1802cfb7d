using System;
using UnityEngine;

/// <summary>
/// Draws the effect it sits on to a widget in Duration seconds of real time, then reports the
/// arrival and removes the effect.
/// </summary>
public class UIAttractor : MonoBehaviour
{
    public float Duration = 0.8f;

    UIWidget _target;
    Action _onArrive;
    Vector3 _start;
    float _time;

    public void Init(UIWidget target, Action onArrive)
    {
        _target = target;
        _onArrive = onArrive;
        _start = transform.position;
        _time = 0;
    }

    void Update()
    {
        if (_target == null)
            return;
        _time += Time.unscaledDeltaTime;
        transform.position = Vector3.Lerp(_start, _target.transform.position, _time / Duration);
        if (_time < Duration)
            return;
        _target = null;
        if (_onArrive != null)
            _onArrive();
        Destroy(gameObject);
    }
}
