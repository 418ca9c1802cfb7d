/*
 * Top-down follow camera. It keeps a fixed height and a fixed z offset from the target, follows
 * only a quarter of the target's x movement, and widens the field of view by up to 4 degrees with
 * displayed speed.
 */
using UnityEngine;

public class TopCamera : CameraController
{
    public float ZOffset = -7f;
    
    private float BaseFOV = 60f;
    private float BaseY = 6.5f;

    private float _speed = 10f;

    public override void InitPosition(Transform cameraTransform, Transform target)
    {
        // X is scaled by 0.25, so a target at x 8 puts the camera at x 2.
        cameraTransform.position = new Vector3(target.position.x * 0.25f, BaseY, target.position.z + ZOffset);
    }

    public override void UpdateCamPos(Transform cameraTransform, Transform Target)
    {
        cameraTransform.position = Vector3.Lerp(cameraTransform.position, new Vector3(Target.position.x * 0.25f, BaseY, Target.position.z + ZOffset), Time.deltaTime * _speed);
    }
	
	public override void UpdateFOV(Camera cam, CarMove userCar){
        BaseFOV = Mathf.MoveTowards(BaseFOV, 60f, 2f*Time.deltaTime);


        if (userCar.FakeSpeedInKm < 100)
        {
            cam.fieldOfView = BaseFOV;
        }
        else
        {
            // At 150 km shown speed, alpha is 0.5 and the FOV gains 2.
            var alpha = (userCar.FakeSpeedInKm - 100f) / 100f;
            alpha = Mathf.Clamp01(alpha);
            cam.fieldOfView = BaseFOV + alpha * 4;
        }
	}

    public override Quaternion GetDefaultRot()
    {
        return Quaternion.Euler(24.8f, 0f, 0f);
    }

    public override Vector3 GetMotionEffectLocalPos()
    {
        return new Vector3(0f, 31.8f, 51f);
    }

    public override Vector3 GetOvertakeWorldOffset()
    {
        return Vector3.forward;
    }
}
