/*
 * Serializable closed float interval with inclusive bounds, tested against a single value or
 * against another interval.
 */
using System;

[Serializable]
public class FloatRange
{
	public float Min;
	public float Max;

	public FloatRange(float min, float max)
	{
		Min = min;
		Max = max;
	}

	public bool IsInRange(float value)
	{
		return value >= this.Min && value <= this.Max;
	}

	public bool IsInRange(FloatRange range)
	{
		// Two intervals count as overlapping when an end of either lies inside the other. [0,5]
		// and [5,9] touch at 5, so they overlap.
		return IsInRange(range.Min) || IsInRange(range.Max) || range.IsInRange(this.Min) || range.IsInRange(this.Max);
	}
}
