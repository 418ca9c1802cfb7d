using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A tally of fruit boxes by their fruit; the count of Any is the count of all of them.
/// </summary>
public class FruitCounter
{
    private readonly Dictionary<FruitType, int> _counts = new Dictionary<FruitType, int>();

    public void Add(FruitType type)
    {
        _counts[type] = GetFruitCount(type) + 1;
    }

    public int GetFruitCount(FruitType type)
    {
        if (type == FruitType.Any)
            return _counts.Values.Sum();
        int count;
        _counts.TryGetValue(type, out count);
        return count;
    }

    public void Clear()
    {
        _counts.Clear();
    }
}
