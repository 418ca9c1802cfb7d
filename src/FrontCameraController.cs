/*
 * Pins the camera at a fixed offset from the target with no smoothing, and rolls it against
 * sideways movement. The constructor records the target's x and applies the default pitch.
 * UpdateCamRot then measures lateral speed from how far x moved since the previous call.
 */
using UnityEngine;

public class FrontCameraController : ThirdCameraController
{
    public Vector3 Offset = new Vector3(0, 1.3f, 1.5f);
    private Vector3 DefaultRot = new Vector3(10, 0, 0);
    private float LastX;
    private const float ZRotRange = 0.2f;
    private const float LerpIntensity = 10;

    public FrontCameraController(Transform CameraTransform, Transform Target) : base(CameraTransform)
    {
        LastX = Target.position.x;
        CameraTransform.rotation = Quaternion.Euler(DefaultRot);
    }

    public override void UpdateCamPos(Transform cameraTransform, Transform Target)
    {

        cameraTransform.position = Target.position + Offset;
    }


    public override Vector3 GetMotionEffectLocalPos()
    {
        return Vector3.forward * 60 + Vector3.up;
    }

    public override bool ImplementsCameraRealTimeRotation()
    {
        return true;
    }

    public override void UpdateCamRot(Transform cameraTransform, Transform Target)
    {
        float DeltaX = 0;
        // Lateral speed in units per second. The zero check avoids dividing by zero when time is
        // paused.
        if (Time.deltaTime != 0) DeltaX = (Target.position.x - LastX) / Time.deltaTime;
        LastX = Target.position.x;
        Vector3 Rot = cameraTransform.eulerAngles;
        // Roll aims at -0.2 degrees per unit of lateral speed, so moving right at 10 units/s gives
        // -2 degrees. Yaw eases to 0 and pitch to 10, and each closes 10 × deltaTime of its gap
        // per frame.
        Rot.z = Mathf.LerpAngle(Rot.z, -DeltaX * ZRotRange, LerpIntensity * Time.deltaTime);
        Rot.y = Mathf.LerpAngle(Rot.y, 0, LerpIntensity * Time.deltaTime);
        Rot.x = Mathf.LerpAngle(Rot.x, DefaultRot.x, LerpIntensity * Time.deltaTime);
        cameraTransform.rotation = Quaternion.Euler(Rot);
    }

    public override Vector3 GetOvertakeWorldOffset()
    {
        return Vector3.forward * 4 + Vector3.up * 0.5f;
    }

    public override Quaternion GetDefaultRot()
    {
        return Quaternion.Euler(DefaultRot);
    }
}
