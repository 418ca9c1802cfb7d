/*
 * Random yes/no helpers built on UnityEngine.Random.
 */
using UnityEngine;

public static class RandomHelper {
    public static bool RandomBool()
    {
        // The int overload excludes the max, so the result is 0 or 1, each about half the time.
        return Random.Range(0, 2) == 0;
    }

    public static bool Probability(float probability)
    {
        return Random.Range(0f, 1f)< probability;
    }
}
