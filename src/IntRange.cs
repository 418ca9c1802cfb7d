using System;

/// <summary>
/// A whole-number range, both ends included.
/// </summary>
[Serializable]
public class IntRange
{
    public int Min;
    public int Max;

    public IntRange(int min, int max)
    {
        Min = min;
        Max = max;
    }

    public bool IsInRange(int value)
    {
        return value >= Min && value <= Max;
    }
}
