/*
 * Orbits the camera around Target on a sphere set by a radius and two angles. Input comes from
 * mouse drag, touch drag, pinch, scroll wheel, keyboard axes, and Ctrl with = or -. Input only
 * moves the _target values. FixedUpdate eases paired previous and new values toward them, and
 * Update interpolates between that pair by the time since the last physics step, then converts the
 * result to a position and looks at Target. Coroutines can spin the horizontal angle or glide to a
 * preset CameraPolarPos, and manual input stops them.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A preset orbit position: vertical angle, horizontal angle and radius. TransitionTime is used as
/// a rate, so larger values arrive sooner.
/// </summary>
[System.Serializable]
public class CameraPolarPos
{
    public float targetPhie;
    public float targetTeta;
    public float targetRadius;
    public float TransitionTime = 0.2f;

    public CameraPolarPos(float phie, float teta, float radius, float transitionTime)
    {
        this.targetPhie = phie;
        this.targetTeta = teta;
        this.targetRadius = radius;
        this.TransitionTime = transitionTime;
    }
}

public class GarageCamera : MonoBehaviour
{

    public delegate void OnZoomValueChangedEvent(float value);

    public Transform Target;

    /// <summary>
    /// Scales the x and y parts of the orbit but not z, so values other than 1 stretch the sphere.
    /// </summary>
    public float XScale = 1;

    public float Radius = 6;
    public float MinRadius = 3.3f;
    public float MaxRadius = 8;
    //Phie One Direction Only
    public float MinPhie = 50;
    public float MaxPhie = 75;
    //Teta Two Direction Only
    public float MaxTeta = 90;

    public float Teta = 144.5f;
    public float Phie = 77.68f;

    /// <summary>
    /// When set, user input clamps the horizontal angle to MinTeta..MaxTeta. Otherwise it grows
    /// without bound.
    /// </summary>
    public bool LimitTeta;
    public float MinTeta;

    public float MoveSensitivity = 1;
    public float MoveSpeed = 1;

    public float ZoomSensitivity = 2.15f;
    public float ZoomSpeed = 2.15f;

    public float TouchMoveSensitivity = 1;
    public float TouchZoomSensitivity = 2.15f;

    public float PhieSensitivityMultiplayer = 1;
    public float TetaSpeedMultiplayer = 1;

    Transform _myTransform;

    /// <summary>
    /// Goals set by input and coroutines, which FixedUpdate chases.
    /// </summary>
    float _targetTeta;
    float _targetPhie;
    float _targetRadius;

    Vector3 _newPosition;

    bool _canMove;
    /// <summary>
    /// Screen point where the current press began. If it hit UI, the whole drag is ignored.
    /// </summary>
    Vector3 _dragBeginningPosition;

    bool _lastFrameDraggingState;

    /// <summary>
    /// Receives the new target radius whenever zoom input changes it.
    /// </summary>
    public OnZoomValueChangedEvent OnZoomValueChanged;
    public bool Locked;

    void Init()
    {
        // Seeds the target, previous and new values with the inspector angles so the interpolation
        // in Update starts at rest.
        _targetTeta = Teta = previousTeta = newTeta = Teta;
        _targetPhie = Phie = previousPhie = newPhie = Phie;
        _targetRadius = Radius = previousRadius = newRadius = Radius;
        _targetRadius = Radius;

        // Set Target Position
        // Phi : 0 - 180
        // Teta : 0 - 360
        _newPosition.x = Radius * XScale * (Mathf.Cos(Teta * Mathf.Deg2Rad) * Mathf.Sin(Phie * Mathf.Deg2Rad)) + Target.position.x;
        // Phie is measured from the up axis: at 90 the camera is level with the target, and
        // smaller values raise it. Radius 6 with Phie 60 puts it 3 units above the target when
        // XScale is 1.
        _newPosition.y = Radius * XScale * Mathf.Cos(Phie * Mathf.Deg2Rad) + Target.position.y;
        _newPosition.z = Radius * (Mathf.Sin(Teta * Mathf.Deg2Rad) * Mathf.Sin(Phie * Mathf.Deg2Rad)) + Target.position.z;
    }

    void Awake()
    {
        // Init reads Target.position, so Target must be assigned before Awake.
        Init();
        _myTransform = transform;
    }

    void Start()
    {
        _myTransform.position = _newPosition;
        _myTransform.LookAt(Target);
    }


    public void StartAutoRotate(float speed)
    {
        // Stops any earlier spin first so two spins never add up. Starting by name lets
        // StopCoroutine with the same string find it.
        StopCoroutine("AutoRotate");
        StartCoroutine("AutoRotate", speed);
    }

    public void StopRotate()
    {
        StopCoroutine("AutoRotate");
    }

    IEnumerator MoveToSpetialPolarPositionRoutine(CameraPolarPos pos, System.Action onFinished = null)
    {
        // Teta is first wrapped to within one turn. C#'s % keeps the sign, so -400 becomes -40.
        float w = 0;

        // we Have Teta Also for Reset 
        Teta = previousTeta = newTeta = _targetTeta = Teta % 360;

        while (w < 1)
        {
            // Each step lerps from the current value with a growing w, so the approach speeds up
            // near the end. Writing newPhie and _targetPhie as well keeps FixedUpdate and Update
            // from pulling the value back.
            Phie = newPhie = Mathf.LerpAngle(Phie, pos.targetPhie, w);
            _targetPhie = Phie;

            Teta = newTeta = Mathf.LerpAngle(Teta, pos.targetTeta, w);
            _targetTeta = Teta;

            Radius = newRadius = Mathf.Lerp(Radius, pos.targetRadius, w);
            _targetRadius = Radius;

            // TransitionTime acts as a rate: 0.2 makes w reach 1 after about 5 seconds.
            w += Time.deltaTime * pos.TransitionTime;
            yield return null;
        }

        Phie = _targetPhie = pos.targetPhie;

        // LerpAngle at 1 lands at the end of the shortest turn from the current Teta, which can
        // differ from targetTeta by whole turns. For example, Teta 350 with target 10 gives 370.
        Teta = _targetTeta = (Mathf.LerpAngle(Teta, pos.targetTeta, 1));
        Radius = newRadius = _targetRadius = pos.targetRadius;

        // Runs only if the glide completes. Input that stops the coroutine skips it.
        if (onFinished != null)
        {
            onFinished();
        }
    }

    IEnumerator AutoRotate(float speed)
    {
        while (true)
        {
            // Not clamped even with LimitTeta. It runs until StopRotate is called, which touch
            // drag, mouse drag and the keyboard axes do.
            _targetTeta += speed * Time.deltaTime;
            yield return null;
        }
    }

    Coroutine MoveToSpetial;
    public void MoveToSpetialPolarPosition(CameraPolarPos pos, System.Action onFinished = null)
    {
        // Only one glide runs at a time, and a new request replaces the old one.
        if (MoveToSpetial != null)
        {
            StopCoroutine(MoveToSpetial);
        }
        MoveToSpetial = StartCoroutine(MoveToSpetialPolarPositionRoutine(pos, onFinished));
    }

    void Update()
    {
        if (Target == null)
        {
            return;
        }
        //Drag Check
        if (!Locked)
        {
            // Records where a press began on its first frame. Locked freezes this tracking too.
            if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.touchCount > 0)
            {
                if (!_lastFrameDraggingState)
                {
                    _dragBeginningPosition = Input.mousePosition;
                }
                _lastFrameDraggingState = true;
            }
            else
            {
                _lastFrameDraggingState = false;
            }
        }

        // If UICamera.Raycast reports a hit at the drag's start point, orbiting and the smoothing
        // below are both skipped, so the camera holds still for the whole drag.
        _canMove = !(UICamera.Raycast(_dragBeginningPosition) && _lastFrameDraggingState);

        if (_canMove)
        {
            if (!Locked)
            {
                //Touch Interface
                if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Moved)
                {
                    // Scales touch movement to this frame's length, since a touch delta covers the
                    // time since that touch last updated. A 1/60 s frame against a 1/30 s touch
                    // delta halves it. A zero touch deltaTime gives NaN or infinity, which is
                    // reset to 1.
                    float deltaFactor = Time.deltaTime / Input.touches[0].deltaTime;

                    if (float.IsNaN(deltaFactor) || float.IsInfinity(deltaFactor))
                    {
                        deltaFactor = 1;
                    }

                    if (MoveToSpetial != null) StopCoroutine(MoveToSpetial);
                    if (!LimitTeta)
                    {
                        // Horizontal drag turns Teta the opposite way, and vertical drag changes
                        // Phie within MinPhie..MaxPhie.
                        _targetTeta += -Input.touches[0].deltaPosition.x * deltaFactor * TouchMoveSensitivity * TetaSpeedMultiplayer;
                    }
                    else
                    {
                        _targetTeta = Mathf.Clamp(_targetTeta + -Input.touches[0].deltaPosition.x * deltaFactor * TouchMoveSensitivity * TetaSpeedMultiplayer, MinTeta, MaxTeta);
                    }

                    _targetPhie = Mathf.Clamp(_targetPhie + Input.touches[0].deltaPosition.y * deltaFactor * TouchMoveSensitivity * PhieSensitivityMultiplayer, MinPhie, MaxPhie);

                    StopRotate();
                }
                else if (Input.touchCount == 2)
                {
                    float deltaFactor = Time.deltaTime / Input.touches[0].deltaTime;

                    if (float.IsNaN(deltaFactor) || float.IsInfinity(deltaFactor))
                    {
                        deltaFactor = 1;
                    }

                    if (MoveToSpetial != null) StopCoroutine(MoveToSpetial);


                    Touch touchZero = Input.GetTouch(0);
                    Touch touchOne = Input.GetTouch(1);

                    // Rebuilds the previous finger positions and compares their spacing with the
                    // current one. If the fingers spread by 100 pixels, the difference is -100,
                    // which shrinks the radius by 100 × 2.15 × 0.01 = 2.15.
                    Vector2 prevTouchPositionZero = touchZero.position - touchZero.deltaPosition * deltaFactor;
                    Vector2 prevTouchPositionOne = touchOne.position - touchOne.deltaPosition * deltaFactor;

                    float prevTouchDeltaMag = (prevTouchPositionZero - prevTouchPositionOne).magnitude;
                    float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                    float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                    _targetRadius = Mathf.Clamp(_targetRadius + deltaMagnitudeDiff * TouchZoomSensitivity * 0.01f, MinRadius, MaxRadius);
                    if (OnZoomValueChanged != null)
                    {
                        OnZoomValueChanged(_targetRadius);
                    }
                }


                // Mouse drag and scroll are read only when no finger is down.
                _hadTouchInPreviousFrame = Input.touchCount > 0;
                if (!_hadTouchInPreviousFrame)
                {
                    if (Input.GetMouseButton(0))
                    {
                        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
                        {
                            if (MoveToSpetial != null) StopCoroutine(MoveToSpetial);
                            if (!LimitTeta)
                            {
                                // Mouse axes are already per-frame deltas, so no frame-length
                                // factor is applied.
                                _targetTeta += -Input.GetAxis("Mouse X") * TetaSpeedMultiplayer * MoveSensitivity;
                            }
                            else
                            {
                                _targetTeta = Mathf.Clamp(_targetTeta + -Input.GetAxis("Mouse X") * TetaSpeedMultiplayer * MoveSensitivity, MinTeta, MaxTeta);
                            }
                            _targetPhie = Mathf.Clamp(_targetPhie + Input.GetAxis("Mouse Y") * PhieSensitivityMultiplayer * MoveSensitivity, MinPhie, MaxPhie);

                            StopRotate();
                        }
                    }

                    if (Input.GetAxis("Mouse ScrollWheel") != 0f)
                    {
                        if (MoveToSpetial != null) StopCoroutine(MoveToSpetial);
                        // Scrolling up gives a positive axis and shrinks the radius. With
                        // ZoomSensitivity 2.15, a 0.1 step moves it by 0.215.
                        _targetRadius = Mathf.Clamp(_targetRadius - Input.GetAxis("Mouse ScrollWheel") * ZoomSensitivity, MinRadius, MaxRadius);

                        if (OnZoomValueChanged != null)
                        {
                            OnZoomValueChanged(_targetRadius);
                        }

                    }
                }
                // for PC Key Board
                if (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0)
                {
                    if (MoveToSpetial != null) StopCoroutine(MoveToSpetial);
                    if (!LimitTeta)
                    {
                        _targetTeta += Input.GetAxis("Horizontal") * MoveSensitivity * TetaSpeedMultiplayer;
                    }
                    else
                    {
                        _targetTeta = Mathf.Clamp(_targetTeta + Input.GetAxis("Horizontal") * MoveSensitivity * TetaSpeedMultiplayer, MinTeta, MaxTeta);
                    }
                    // Pressing up on the vertical axis lowers Phie, which raises the camera.
                    _targetPhie = Mathf.Clamp(_targetPhie - Input.GetAxis("Vertical") * MoveSensitivity * PhieSensitivityMultiplayer, MinPhie, MaxPhie);
                    StopRotate();
                }

                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                {
                    if (MoveToSpetial != null) StopCoroutine(MoveToSpetial);

                    // Ctrl with = zooms in and Ctrl with - zooms out, by 0.05 × ZoomSensitivity
                    // per frame. The callback fires on every frame Ctrl is held, even when neither
                    // key is pressed.
                    _targetRadius = Mathf.Clamp(_targetRadius - (Input.GetKey(KeyCode.Equals) ? 0.05f : Input.GetKey(KeyCode.Minus) ? -0.05f : 0) * ZoomSensitivity, MinRadius, MaxRadius);

                    if (OnZoomValueChanged != null)
                    {
                        OnZoomValueChanged(_targetRadius);
                    }
                }
            }
            // InterPolateTime counts time since the last FixedUpdate. Dividing it by
            // fixedDeltaTime tells how far this frame lies between the previous and new step
            // values: 0.01 s into a 0.02 s step is halfway. Lerp clamps the result at 1.
            InterPolateTime += Time.deltaTime;

            Radius = Mathf.Lerp(previousRadius, newRadius, InterPolateTime / Time.fixedDeltaTime);

            Teta = Mathf.Lerp(previousTeta, newTeta, InterPolateTime / Time.fixedDeltaTime);
            Phie = Mathf.Lerp(previousPhie, newPhie, InterPolateTime / Time.fixedDeltaTime);

            // The same sphere-to-position mapping as Init, using the interpolated values.
            _newPosition.x = Radius * XScale * (Mathf.Cos(Teta * Mathf.Deg2Rad) * Mathf.Sin(Phie * Mathf.Deg2Rad)) + Target.position.x;
            _newPosition.y = Radius * XScale * Mathf.Cos(Phie * Mathf.Deg2Rad) + Target.position.y;
            _newPosition.z = Radius * (Mathf.Sin(Teta * Mathf.Deg2Rad) * Mathf.Sin(Phie * Mathf.Deg2Rad)) + Target.position.z;

            _myTransform.position = _newPosition;
            _myTransform.LookAt(Target);
        }
    }
    float previousTeta;
    float newTeta;
    float previousPhie;
    float newPhie;
    float previousRadius;
    float newRadius;
    float InterPolateTime;
    bool _hadTouchInPreviousFrame;

    void FixedUpdate()
    {
        previousTeta = newTeta;
        // The step is proportional to the remaining gap, giving exponential easing. Each step
        // covers fixedDeltaTime × MoveSpeed of the gap, which is 2% at 0.02 s and speed 1.
        newTeta = Mathf.MoveTowards(newTeta, _targetTeta, Time.fixedDeltaTime * Mathf.Abs(_targetTeta - newTeta) * MoveSpeed);
        previousPhie = newPhie;
        newPhie = Mathf.MoveTowards(newPhie, _targetPhie, Time.fixedDeltaTime * Mathf.Abs(_targetPhie - newPhie) * MoveSpeed);

        previousRadius = newRadius;
        newRadius = Mathf.MoveTowards(newRadius, _targetRadius, Time.fixedDeltaTime * Mathf.Abs(_targetRadius - newRadius) * ZoomSpeed);

        // Restarts the interpolation clock that Update measures against.
        InterPolateTime = 0;


    }
}
