using UnityEngine;

[System.Serializable]
public class CameraZoomoutTarget
{
    public Vector3 Offset;
    public float Duration;
    public float Delay;
    public AnimationCurve Curve;
}

[RequireComponent(typeof(TweenPosition))]
public class CameraTargetReposition : MonoBehaviour
{
    protected TweenPosition Tweener;

    void Awake()
    {
        Tweener = GetComponent<TweenPosition>();
    }

    public void ChangeTweener(CameraZoomoutTarget newTarget)
    {
        // Only the end point and the timing are replaced. The tween's start point stays as it is.
        Tweener.to = newTarget.Offset;
        Tweener.delay = newTarget.Delay;
        Tweener.duration = newTarget.Duration;
        Tweener.animationCurve = newTarget.Curve;
    }

    public void RepositionForward()
    {
        Tweener.PlayForward();
    }

    public void RepositionReverse()
    {
        Tweener.PlayReverse();
    }

    public void Reposition(bool direction)
    {
        if (direction)
        {
            RepositionForward();
        }
        else
        {
            RepositionReverse();
        }
    }
}
