using System;
using System.Collections.Generic;

/// <summary>
/// A value that is given later: Done runs its callback once the value is resolved, at once if it
/// is already.
/// </summary>
public class Promise<T>
{
    bool _resolved;
    T _value;
    readonly List<Action<T>> _callbacks = new List<Action<T>>();

    public void Resolve(T value)
    {
        _value = value;
        _resolved = true;
        foreach (Action<T> callback in _callbacks.ToArray())
            callback(value);
        _callbacks.Clear();
    }

    public Promise<T> Done(Action<T> callback)
    {
        if (_resolved)
            callback(_value);
        else
            _callbacks.Add(callback);
        return this;
    }
}
