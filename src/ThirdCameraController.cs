/*
 * Third-person chase camera. It sits at a fixed offset from the target, eases there each frame,
 * widens the field of view with speed, and supplies fixed values for default rotation, motion
 * effect position, shake and overtake offset.
 */
using UnityEngine;

public class ThirdCameraController : CameraController
{
    public Vector3 Rotation = Vector3.right * 5f;
    public Vector3 Offset = new Vector3(0f, 2.8f, -6.5f);

    public ThirdCameraController(Transform CameraTransform)
    {
        // Field initializers run before this body, so Rotation is already (5, 0, 0) here.
        CameraTransform.rotation = Quaternion.Euler(Rotation);
    }
    
    private float BaseFOV = 60f;
    private float _speed = 4f;

    public override void InitPosition(Transform cameraTransform, Transform target)
    {
        var targetPos = target.position + Offset;
        cameraTransform.position = targetPos;
    }

    public override void UpdateCamPos(Transform cameraTransform, Transform Target)
    {
        var targetPos = Target.position + Offset;
        cameraTransform.position = Vector3.Lerp(cameraTransform.position, targetPos, Time.deltaTime * _speed);
    }
	
	public override void UpdateFOV(Camera cam, CarMove UserCar){
        // BaseFOV drifts back to 60 at 2 degrees per second.
        BaseFOV = Mathf.MoveTowards(BaseFOV, 60f, 2f*Time.deltaTime);
        
        if (UserCar.RealVelocity < 100)
        {
            cam.fieldOfView = BaseFOV;
        }
        else
        {
            // At a real velocity of 150, alpha is 0.5 and the FOV gains 3. At 200 or more it is
            // capped at +6.
            var alpha = (UserCar.RealVelocity-100f) / 100f;
            alpha = Mathf.Clamp01(alpha);
            cam.fieldOfView = BaseFOV + alpha * 6;
        }
	}

    public override Quaternion GetDefaultRot()
    {
        return Quaternion.Euler(Rotation);
    }

    public override Vector3 GetMotionEffectLocalPos()
    {
        return Vector3.forward * 55f + Vector3.up;
    }

    public override float GetShakeIntensity()
    {
        return 2f;
    }

    public override Vector3 GetOvertakeWorldOffset()
    {
        return Vector3.forward + Vector3.up * 0.3f;
    }
}
