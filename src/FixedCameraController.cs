/*
 * A fixed view that trails the target at a constant offset. InitPosition snaps the camera to that
 * point, UpdateCamPos eases toward it each frame, and UpdateFOV widens the view with speed from a
 * base that settles at 50.
 */
using UnityEngine;

public class FixedCameraController : CameraController
{
    private Vector3 _offset = new Vector3(0, 4, -7);
    private float _baseFOV = 50;
    private float _speed = 4;

    public FixedCameraController(Vector3 offset, float baseFov)
    {
        _offset = offset;
        _baseFOV = baseFov;
    }

    public override void InitPosition(Transform cameraTransform, Transform target)
    {
        cameraTransform.position = new Vector3(target.position.x + _offset.x, target.position.y + _offset.y, target.position.z + _offset.z);
    }

    public override void UpdateCamPos(Transform cameraTransform, Transform Target)
    {
        // Lerping by deltaTime × 4 closes about 4 × deltaTime of the gap each frame, roughly 7% at
        // 60 fps, which gives a smooth lag behind the target.
        cameraTransform.position =
            Vector3.Lerp(cameraTransform.position, new Vector3(Target.position.x + _offset.x, Target.position.y + _offset.y, Target.position.z + _offset.z), Time.deltaTime * _speed);
    }

    public override void UpdateFOV(Camera cam, CarMove userCar)
    {
        // A base passed in above or below 50 drifts to 50 at 2 degrees per second. Above speed
        // 100, up to 4 degrees are added, so 150 gives +2.
        _baseFOV = Mathf.MoveTowards(_baseFOV, 50, 2 * Time.deltaTime);

        if (userCar.RealVelocity < 100)
        {
            cam.fieldOfView = _baseFOV;
            return;
        }

        float t = (userCar.RealVelocity - 100) / 100;
        t = Mathf.Clamp01(t);

        cam.fieldOfView = _baseFOV + t * 4;
    }

    public override Quaternion GetDefaultRot()
    {
        return Quaternion.Euler(19.76f, 0, 0);
    }

    public override Vector3 GetMotionEffectLocalPos()
    {
        return new Vector3(0, 31.8f, 51);
    }

    public override Vector3 GetOvertakeWorldOffset()
    {
        return Vector3.forward;
    }
}
