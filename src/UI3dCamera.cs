/*
 * Singleton rig for a 3D UI camera. Each SetTo method applies one inspector-set CameraSetting
 * preset, optionally animating the viewport in, then copies the preset's spin flag and starting
 * rotation to the rig. CameraSetting writes position, field of view, viewport and culling mask to
 * the child camera. Its animation starts the viewport at y 0.9 and eases it back to the preset's y
 * over about a second.
 */
using UnityEngine;
using System.Collections;

public class UI3dCamera : MonoBehaviour
{
    public bool Rotate;

    public CameraSetting CenterSetting;
    public CameraSetting TopRightSetting;
    public CameraSetting MessageSetting;
    public CameraSetting MessageDriverSetting;
    public CameraSetting SpecialLevelSetting;

    Camera _camera;

    public static UI3dCamera Instance;

    Coroutine _settingCameraRoutine;

    void Awake()
    {
        // The last instance to wake becomes Instance.
        Instance = this;
        _camera = GetComponentInChildren<Camera>();
        // The rig starts hidden until SetState(true) is called.
        SetState(false);
    }

	public float RotationSpeed = 0.5f;
	
	void FixedUpdate ()
	{
	    // Turns 0.5 degrees per physics step about its own up axis, not scaled by time.
	    if (Rotate) transform.RotateAround(transform.position, transform.up, RotationSpeed);
	}

    public void SetState(bool state)
    {
        
        gameObject.SetActive(state);
    }

    public void SetToCenter(bool playAnimation = false)
    {
        ApplySetting(CenterSetting, playAnimation);
    }

    public void SetToSpecialLevelSetting()
    {
        ApplySetting(SpecialLevelSetting);
    }

    public void ApplySetting(CameraSetting setting, bool withAnimation = false)
    {
        // Stops an animation still running so it doesn't fight over the viewport or end on its
        // own preset.
        if (_settingCameraRoutine != null) StopCoroutine(_settingCameraRoutine);
        if (withAnimation)
        {
            _settingCameraRoutine = StartCoroutine(setting.SetToCameraWithAnimation(_camera));
        }
        else setting.SetToCamera(_camera);
        Rotate = setting.Rotate;
        transform.rotation = Quaternion.Euler(setting.FirstEuler);
    }

    public void SetToTopRight()
    {
        ApplySetting(TopRightSetting);
    }

    public void SetToMessageSetting(bool playAnimation = false)
    {
        ApplySetting(MessageSetting, playAnimation);
    }

    public void SetToMessageDriverSetting(bool playAnimation = false)
    {
        ApplySetting(MessageDriverSetting, playAnimation);
    }
}

[System.Serializable]
public class CameraSetting
{
    public Vector3 Position;
    public Rect ViewportRect = new Rect(0f, 0f, 1f, 1f);
    public int FieldOfView = 60;
    public LayerMask Mask;
    public Vector3 FirstEuler;
    public bool Rotate = true;

    public CameraSetting(Vector3 pos, Rect rect, int fov, LayerMask mask)
    {
        Position = pos; ViewportRect = rect; FieldOfView = fov; Mask = mask;
    }

    public void SetToCamera(Camera camera)
    {
        camera.transform.localPosition = Position;
        camera.fieldOfView = FieldOfView;
        camera.rect = ViewportRect;
        camera.cullingMask = Mask;
    }

    public IEnumerator SetToCameraWithAnimation(Camera camera)
    {
        SetToCamera(camera);
        Rect tempRect = camera.rect;
        
        // After the preset is applied, the viewport is pushed to y 0.9 to slide in from there.
        tempRect.y = 0.9f;

        camera.rect = tempRect;

        float w = 0f;
        while (w < 1f)
        {
            tempRect = camera.rect;
            // Lerps from the current y with a growing w, so it eases out and ends after about one
            // second.
            tempRect.y = Mathf.Lerp(tempRect.y, ViewportRect.y, w);
            camera.rect = tempRect;
            w += Time.deltaTime;
            yield return null;
        }
        // Snaps to the exact preset, since the loop can stop short of the target y.
        SetToCamera(camera);
    }
}
