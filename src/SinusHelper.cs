using System;

/// <summary>
/// An index that goes up from min to max and back down again, one step every changeCount calls
/// of NextIndex, and tells OnSinusChanged each new index.
/// </summary>
public class SinusHelper
{
    public event Action<int> OnSinusChanged;

    private readonly int _min;
    private readonly int _max;
    private int _changeCount;
    private int _counter;
    private int _index;
    private int _direction = 1;

    public SinusHelper(int min, int max, int changeCount, int start)
    {
        _min = min;
        _max = max;
        _changeCount = changeCount;
        _index = start;
    }

    public void SetChangeCounter(int changeCount)
    {
        _changeCount = changeCount;
        _counter = 0;
    }

    public void NextIndex()
    {
        if (++_counter < _changeCount || _min == _max)
            return;
        _counter = 0;
        if (_index + _direction > _max || _index + _direction < _min)
            _direction = -_direction;
        _index += _direction;
        if (OnSinusChanged != null)
            OnSinusChanged(_index);
    }
}
