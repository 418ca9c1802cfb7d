using UnityEngine;

/// <summary>
/// A box of fruit on the road that a truck loads; it sways while it waits on the road.
/// </summary>
[RequireComponent(typeof(TrackObject))]
public class FruitBox : MonoBehaviour
{
    /// <summary>
    /// Where the box is: on the road, or loaded on a truck.
    /// </summary>
    public enum PositionMode
    {
        Normal,
        Loaded
    }

    public FruitType Type;
    public Animator Animator;

    public PositionMode CurrentPositionMode { get; set; }

    public void SetAnimationState(bool state)
    {
        if (Animator != null)
            Animator.enabled = state;
    }

    /// <summary>
    /// The key of the fruit's name in the texts, e.g. APPLE.
    /// </summary>
    public static string GetLocalizationKey(FruitType type)
    {
        return type.ToString().ToUpperInvariant();
    }
}
