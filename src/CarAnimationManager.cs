using UnityEngine;

/// <summary>
/// The car's animations: crushed flat by a heavy truck, and back to normal.
/// </summary>
public class CarAnimationManager : MonoBehaviour
{
    public Animator Animator;

    public void PlayCrushAnimation()
    {
        Animator.SetTrigger("Crush");
    }

    public void Reset()
    {
        Animator.ResetTrigger("Crush");
        Animator.Rebind();
    }
}
