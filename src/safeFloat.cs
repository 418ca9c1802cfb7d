using System;

/// <summary>
/// A float kept masked in memory, like safeInt. Serialized as a plain float through
/// safeFloatConverter.
/// </summary>
[Serializable]
public struct safeFloat
{
    private int _mask;
    private int _masked;

    public safeFloat(float value)
    {
        _mask = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
        _masked = BitConverter.SingleToInt32Bits(value) ^ _mask;
    }

    public float Value
    {
        get { return BitConverter.Int32BitsToSingle(_masked ^ _mask); }
    }

    public static implicit operator safeFloat(float value)
    {
        return new safeFloat(value);
    }

    public static implicit operator float(safeFloat value)
    {
        return value.Value;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
