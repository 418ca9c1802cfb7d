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

/// <summary>
/// How CameraFixed places the camera behind the player's car: one kind per camera view. Views
/// without a live rotation or their own shake strength keep the defaults.
/// </summary>
public abstract class CameraController
{
    public abstract void InitPosition(Transform cameraTransform, Transform target);
    public abstract void UpdateCamPos(Transform cameraTransform, Transform Target);
    public abstract void UpdateFOV(Camera cam, CarMove userCar);
    public abstract Quaternion GetDefaultRot();
    public abstract Vector3 GetMotionEffectLocalPos();
    public abstract Vector3 GetOvertakeWorldOffset();

    public virtual bool ImplementsCameraRealTimeRotation()
    {
        return false;
    }

    /// <summary>
    /// Turns the camera each frame; only called on views that implement real-time rotation.
    /// </summary>
    public virtual void UpdateCamRot(Transform cameraTransform, Transform Target)
    {
        cameraTransform.rotation = GetDefaultRot();
    }

    public virtual float GetShakeIntensity()
    {
        return 1f;
    }
}
