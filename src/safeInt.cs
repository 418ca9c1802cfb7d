using System;

/// <summary>
/// An int kept masked in memory so it can't be found and edited by a memory scanner. Serialized
/// as a plain int through safeIntConverter.
/// </summary>
[Serializable]
public struct safeInt
{
    [UnityEngine.SerializeField]
    private int _mask;
    [UnityEngine.SerializeField]
    private int _masked;

    public safeInt(int value)
    {
        _mask = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
        _masked = value ^ _mask;
    }

    public int Value
    {
        get { return _masked ^ _mask; }
    }

    public static implicit operator safeInt(int value)
    {
        return new safeInt(value);
    }

    public static implicit operator int(safeInt value)
    {
        return value.Value;
    }

    public override string ToString()
    {
        return Value.ToString();
    }

    public string ToString(string format)
    {
        return Value.ToString(format);
    }
}
