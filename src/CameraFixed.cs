/*
 * Drives the gameplay camera behind the player's car. It hands placement, field of view and
 * default rotation to a swappable CameraController, chosen by a camera type. Awake reads the car's
 * camera offset, finds the player car, picks the type and installs the first controller instantly.
 * LateUpdate then follows the target each frame unless a zoom-out or a controller transition is
 * running. Shake, ZoomOut and ToggleCamera start coroutines that share myTransform and
 * originalRotation. LateUpdate checks the zooming and IsInTransition flags so the per-frame follow
 * leaves the transform alone while those coroutines move it.
 */
using UnityEngine;
using System.Collections;

public class CameraFixed : MonoBehaviour
{
    public Vector3 Offset = new Vector3(0, 0, 1.13f);
    public float FadeSpeed = 0.01f;

    public float PositionShake = 2.0f;
    public float CarSpecificBlurAmount = 1;
    public float BaseFOV = 50;

    public Transform target;
    public enum CameraType { FixedCam, Top }
    public CameraZoomoutTarget FixedZoomoutTarget;
    public CameraZoomoutTarget TopZoomoutTarget;

    Transform myTransform;
    bool OnShake;
    /// <summary>
    /// Shake weight: Shake sets it to 1 and Shaking lowers it by unscaled time. The shake runs
    /// while it is above zero.
    /// </summary>
    float w;
    CarMove userCar;

    Camera cam;
    /// <summary>
    /// Rest rotation that shakes add noise to. It is refreshed from the live rotation in LateUpdate
    /// for views that rotate in real time, and from the new view's default at the end of a
    /// transition.
    /// </summary>
    Vector3 originalRotation;
    bool zooming;
    /// <summary>
    /// Camera height at Awake. Zoom-outs return to this height plus Offset.y, not to the target's
    /// height.
    /// </summary>
    float BaseY;
    bool IsInTransition;
    CameraController controller;
    Data data;
    PlayerCar _playerCar;

    public class Data
    {
        public CameraType type;
    }

    void Awake()
    {
        // ZoomingOut calls Awake when the transform cache is empty, so this guard makes any later
        // call do nothing once set up.
        if (myTransform != null)
        { return; }
        // The inspector Offset is replaced by the current car's camera offset, and the fixed view
        // is built from it.
        Offset = CarDatabase.Instance.GetByCarName(GameManager.Instance.CurrentCarStatus.CarName).CameraPositionOffset;
        myTransform = transform;
        cam = GetComponent<Camera>();
        FindUserCar();
        BaseY = myTransform.position.y;
        // _playerCar and data must both be set before InitCameraController, which switches on
        // data.type and retargets the car's tweener.
        _playerCar = FindObjectOfType<PlayerCar>();
        LoadData();
        // Instant sets t to 2, so the transition loop is skipped, which matters here because
        // controller is still null. With no yield to reach, the coroutine finishes inside
        // StartCoroutine, so controller is set before the next line runs.
        InitCameraController(instant: true);
        originalRotation = myTransform.localEulerAngles;
        SetupRadialBlurEffect();
    }
    // Use this for initialization
    void Start()
    {
        target = FindObjectOfType<PlayerCar>().CameraTarget;
        if (target != null)
        {
            controller.InitPosition(myTransform, target);
        }
    }

    void LateUpdate()
    {
        if (target && !zooming && !IsInTransition)
        {
            controller.UpdateCamPos(myTransform, target);

            // Rotating views rewrite the rotation every frame, so the rest rotation follows it and
            // a shake jitters around the current heading.
            if (controller.ImplementsCameraRealTimeRotation())
            {
                controller.UpdateCamRot(myTransform, target);
                originalRotation = myTransform.eulerAngles;
            }
        }


        if (userCar != null)
        {
            // During a transition the coroutine blends the field of view itself.
            if (!IsInTransition)
            { controller.UpdateFOV(cam, userCar); }
            UpdateEffect();
        }
    }

    public void Shake(float scale)
    {
        if (IsInTransition)
        {
            return;
        }
        // Each hit narrows BaseFOV by 8 per unit of scale, with a floor of 40. From 50, scale 1
        // gives 42, while scale 2 gives 34, which is clamped to 40. BaseFOV reaches the fixed view
        // only when InitCameraController next builds one.
        BaseFOV -= 8 * scale;
        BaseFOV = Mathf.Max(BaseFOV, 40);

        // A shake already running is only extended by resetting the weight, and it keeps the scale
        // it started with.
        if (!OnShake)
        {
            w = 1;
            StartCoroutine(Shaking(scale * controller.GetShakeIntensity()));
        }
        else
        { w = 1; }
    }


    public Vector3 GetOvertakeWorldOffset()
    {
        return controller.GetOvertakeWorldOffset();
    }

    public void ZoomOut(Vector3 RelativeTotarget, float Speed)
    {
        zooming = true;
        StartCoroutine(ZoomingOut(RelativeTotarget, Speed));
    }

    public void UnzoomForMoment()
    {
        // Snaps to the follow point and rest rotation but leaves zooming set, so a running
        // zoom-out takes control again next frame.
        myTransform.position = new Vector3(target.position.x + Offset.x, BaseY + Offset.y, target.position.z + Offset.z);
        myTransform.localEulerAngles = originalRotation;

    }



    public void ToggleCamera()
    {

        // Cycles through the enum. With two values, FixedCam (0) becomes (0+1)%2 = 1, Top, and Top
        // wraps back to 0.
        data.type = (CameraType)(((int)data.type + 1) % System.Enum.GetValues(typeof(CameraType)).Length);
        InitCameraController();
        SaveData();
    }


    public void ToggleCamera(CameraType type)
    {
        data.type = type;
        InitCameraController();
    }

    IEnumerator ZoomingOut(Vector3 RelativeTotarget, float Speed)
    {
        if (myTransform == null)
        {
            Awake();
        }
        Quaternion BaseRot = myTransform.rotation;
        // Jumps to the zoomed-out point first, so the look rotation toward the target is taken
        // from there.
        myTransform.position = target.position + RelativeTotarget;
        Quaternion LookRot = Quaternion.LookRotation(target.position - myTransform.position);

        // lerp falls from 1 to 0, blending from the zoomed-out point and look rotation back to the
        // follow point and BaseRot. A Speed of 2 takes about half a second.
        float lerp = 1;
        while (lerp > 0)
        {
            myTransform.rotation = Quaternion.Slerp(BaseRot, LookRot, lerp);
            myTransform.position = Vector3.Lerp(new Vector3(target.position.x + Offset.x, BaseY + Offset.y, target.position.z + Offset.z), target.position + RelativeTotarget, lerp);
            lerp -= Speed * Time.deltaTime;
            yield return null;
        }

        // Lands exactly on the follow point and rotation, since the loop's last applied step is
        // still above 0.
        myTransform.position = new Vector3(target.position.x + Offset.x, BaseY + Offset.y, target.position.z + Offset.z);
        myTransform.rotation = BaseRot;
        zooming = false;
    }

    IEnumerator Shaking(float scale)
    {


        OnShake = true;
        Vector3 noise;
        noise.z = 0;
        while (w > 0)
        {
            // Noise reaches at most ±w degrees on each axis, so it fades as w falls.
            noise.x = Random.Range(-1.0f, 1.0f) * w;
            noise.y = Random.Range(-1.0f, 1.0f) * w;
            myTransform.localEulerAngles = originalRotation + noise * scale;
            // Position noise is added, not set, so it builds up until the controller's follow
            // pulls the camera back.
            transform.position += new Vector3(noise.x, 0, noise.y) * scale * PositionShake;
            yield return null;
            // Unscaled time keeps the shake about one second long even when time is slowed or
            // paused.
            w -= Time.unscaledDeltaTime;
        }

        myTransform.localEulerAngles = originalRotation;
        OnShake = false;
    }

    IEnumerator TransitionToNewCamera(CameraController newController, bool Instant = false)
    {
        IsInTransition = true;
        float t = 0;

        if (Instant)
        {
            t = 2;
        }

        while (t < 1)
        {
            // Both controllers write to the same transform and the result is read back. b is
            // computed starting from the position the old controller just wrote. t rises by twice
            // the frame time, so a transition lasts about half a second.
            controller.UpdateCamPos(myTransform, target);
            Vector3 a = myTransform.position;
            newController.UpdateCamPos(myTransform, target);
            Vector3 b = myTransform.position;
            myTransform.position = Vector3.Lerp(a, b, t);

            myTransform.rotation = Quaternion.Slerp(controller.GetDefaultRot(), newController.GetDefaultRot(), t);

            // The field of view is blended the same way: each controller writes it, and the value
            // is read back.
            controller.UpdateFOV(cam, userCar);
            float AFOV = cam.fieldOfView;
            newController.UpdateFOV(cam, userCar);
            float BFOV = cam.fieldOfView;
            cam.fieldOfView = Mathf.Lerp(AFOV, BFOV, t);
            t += Time.deltaTime * 2;

            yield return null;
        }

        // The rest rotation moves to the new view's default so later shakes centre on it.
        originalRotation = newController.GetDefaultRot().eulerAngles;
        controller = newController;
        myTransform.localEulerAngles = newController.GetDefaultRot().eulerAngles;
        IsInTransition = false;
    }

    void LoadData()
    {
        data = new Data();
        // The type is not persisted: special levels start on the top view, and all others start on
        // the fixed view.
        if (GameManager.Instance.IsSpecialLevel)
        { data.type = CameraType.Top; }
        else
        {
            data.type = CameraType.FixedCam;
        }
    }

    void SaveData()
    {
    }

    void InitCameraController(bool instant = false)
    {

        switch (data.type)
        {
            // Each view first retargets the player car's camera-target tween with its zoom-out
            // settings, then blends to a newly built controller.
            case CameraType.FixedCam: _playerCar.ChangeCameraTargetTweener(FixedZoomoutTarget); StartCoroutine(TransitionToNewCamera(new FixedCameraController(Offset, BaseFOV), instant)); break;
            case CameraType.Top: _playerCar.ChangeCameraTargetTweener(TopZoomoutTarget); StartCoroutine(TransitionToNewCamera(new TopCamera(), instant)); break;
            default: Debug.LogWarning("There is no camera controller defined for this ResourceType"); StartCoroutine(TransitionToNewCamera(new FixedCameraController(Offset, BaseFOV), instant)); break;

        }
    }


    void FindUserCar()
    {
        CarMove[] Cars = FindObjectsOfType<CarMove>();

        foreach (var item in Cars)
        {
            // If several Player-tagged cars exist, the last one found wins. If there are none,
            // userCar stays null and LateUpdate skips its field-of-view update.
            if (item.CompareTag("Player"))
            {
                userCar = item;
            }
        }
    }

    //Effect methods

    void SetupRadialBlurEffect()
    {
    }

    void UpdateEffect()
    {
    }

    void UpdateFOV()
    {
        // BaseFOV drifts toward 60 at 2 degrees per second.
        BaseFOV = Mathf.MoveTowards(BaseFOV, 60, 2 * Time.deltaTime);

        if (userCar.RealVelocity < 100)
        {
            cam.fieldOfView = BaseFOV;
            return;
        }


        // Above speed 100 the view widens by up to 4 degrees. For example, 150 gives t = 0.5 and
        // +2, while 200 or more gives +4.
        float t = (userCar.RealVelocity - 100) / 100;
        t = Mathf.Clamp01(t);

        cam.fieldOfView = BaseFOV + t * 4;
    }

    void ShakeOnHighSpeed()
    {

        if (userCar.RealVelocity < 100)
        {
            return;
        }


        // Uses the same speed factor as UpdateFOV, so at 200 or more the rotation jitters by up to
        // ±0.08 degrees.
        float t = (userCar.RealVelocity - 100) / 100;
        t = Mathf.Clamp01(t);

        Vector3 noise;
        noise.z = 0;

        noise.x = Random.Range(-1.0f, 1.0f) * t;
        noise.y = Random.Range(-1.0f, 1.0f) * t;
        myTransform.localEulerAngles = originalRotation + noise * 0.08f;
    }
}
