/// <summary>
/// Says yes once every N calls, with N drawn anew from the range after each yes; a range of 0 to
/// 0 says yes on the next call.
/// </summary>
public class RandomRangeHelper
{
    private readonly IntRange _range;
    private int _callsLeft;

    public RandomRangeHelper(IntRange range)
    {
        _range = range;
        _callsLeft = NextCount();
    }

    public bool IsNextRndTarget()
    {
        if (_callsLeft > 0)
        {
            _callsLeft--;
            return false;
        }
        _callsLeft = NextCount();
        return true;
    }

    private int NextCount()
    {
        return UnityEngine.Random.Range(_range.Min, _range.Max + 1);
    }
}
