using UnityEngine;

/// <summary>
/// A box of fruit on the road that the truck loads; it sways while it waits on the road.
/// </summary>
[RequireComponent(typeof(TrackObject))]
public class FruitBox : MonoBehaviour
{
    public FruitType Type;
    public Animator Animator;

    public void SetAnimationState(bool state)
    {
        if (Animator != null)
            Animator.enabled = state;
    }
}
