/// <summary>
/// Number helpers.
/// </summary>
public static class MathHelper
{
    /// <summary>
    /// Maps v from the range inMin..inMax to the same place in outMin..outMax, e.g. 5 in 0..10 to
    /// 2..4 gives 3.
    /// </summary>
    public static float ToNewRange(float v, float inMin, float inMax, float outMin, float outMax)
    {
        return outMin + (v - inMin) * (outMax - outMin) / (inMax - inMin);
    }
}
