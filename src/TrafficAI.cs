/*
 * Moves a traffic car straight along Z at a set speed and, on a repeating timer, raycasts ahead to
 * either change lane through TrafficChangeLineAI or slow down. Visibility reports from
 * ComponentControllerOnVisible toggle the component, and OnEnable and OnDisable start and stop the
 * ScanForward timer and notify listeners through OnEnableEvent and OnDisableEvent. Any collision
 * crashes the car unless it was made inresponsive, and a crashed car keeps zero velocity until
 * ResetObject runs.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ComponentControllerOnVisible))]
public class TrafficAI : MonoBehaviour
{
    public bool IgnoreVisibleChange;
    public System.Action OnEnableEvent = () => { };
    public System.Action OnDisableEvent = () => { };

    /// <summary>
    /// In metres per second: Awake converts it from km/h, and TargetSpeed holds the value that the
    /// brake targets in ScanForward scale from.
    /// </summary>
    protected float speed;

    public float minSpeed = 30;
    public float maxSpeed = 90;

    public TrafficState state;

    /// <summary>
    /// The setter stores the absolute value, so an input of -12 becomes 12, and it sets TargetSpeed
    /// to the same value.
    /// </summary>
    public float Speed
    {
        get { return speed; }
        set
        {
            speed = Mathf.Abs(value);
            TargetSpeed = speed;
        }
    }

    public bool IsCrashed => state == TrafficState.Crashed;
    public bool isBraking { get; private set; }

    Rigidbody myRigidbody;
    Transform myTransform;

    float TargetSpeed;
    public float scanRate = 1f;
    public float RayDistance = 12f;

    Ray scanRay;
    public LayerMask ScanMask;
    RaycastHit scanInfo;
    Vector3 scanRayStartPointOffset;
    float MyMoveDirection;
    TrafficAI otherAI;
    Transform PlayerTransform;
    public bool isInresponsive;
    public bool Uncreashable;

    TrafficChangeLineAI _changeLineAi;
    public bool IsChangingLine;

    /// <summary>
    /// Once SetSpeed has run, later Awake calls, including the one from ResetObject, keep the
    /// assigned speed instead of rolling a random one.
    /// </summary>
    bool _speedAdjusted;
    
    public void Awake()
    {
        _changeLineAi = GetComponent<TrafficChangeLineAI>();
        state         = TrafficState.waiting;
        myRigidbody   = GetComponent<Rigidbody>();
        myTransform   = transform;

        if (!_speedAdjusted)
        {
            // A random km/h value in [minSpeed, maxSpeed] converted to m/s; the defaults give
            // roughly 8.3 to 25.0.
            speed       = UnityEngine.Random.Range(minSpeed, maxSpeed) * 0.2778f;
            TargetSpeed = speed;
        }

        MyMoveDirection            = 1;
        // The ray origin sits 0.02 past the front face of the collider and 0.2 up, so the scan
        // starts just ahead of the car's own body.
        scanRayStartPointOffset    = Vector3.forward * (MyMoveDirection * GetComponent<Collider>().bounds.extents.z + 0.02f) + Vector3.up * 0.2f;
        myRigidbody.Sleep();
        var blinkVisual = GetComponent<BlinkVisual>();
        
        if (blinkVisual != null)
        {
            blinkVisual.Reset();
        }
    }

    public void SetSpeed(float newSpeed)
    {
        _speedAdjusted    = true;
        speed       = newSpeed;
        TargetSpeed = speed;
    }
    
    /// <summary>
    /// Unless IgnoreVisibleChange is set, the car stays disabled until OnVisibleChange reports it
    /// as visible. A GameObject tagged Player must exist at this point.
    /// </summary>
    void Start()
    {
        GetComponent<ComponentControllerOnVisible>().OnVisibleChange += OnVisibleChange;
        if (!IgnoreVisibleChange)
            enabled = false;

        PlayerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        LevelChange.OnLevelChanging += OnLoadingLevel;
    }

    void OnDestroy()
    {
        LevelChange.OnLevelChanging -= OnLoadingLevel;
        if (!isInresponsive)
            CancelInvoke("ScanForward");
    }

    /// <summary>
    /// The random start delay of up to 0.3 s spreads the scans of many cars over different frames.
    /// ScanForward is invoked by its name, so that string must match the method name here and in
    /// every CancelInvoke call.
    /// </summary>
    void OnEnable()
    {
        state = TrafficState.Moving;
        if (!isInresponsive)
            InvokeRepeating("ScanForward", UnityEngine.Random.Range(0f, 0.3f), scanRate);
        OnEnableEvent();
    }


    void OnDisable()
    {
        GetComponent<Rigidbody>().velocity = Vector3.zero;
       // A crashed car keeps its Crashed state through disabling.
       if (state != TrafficState.Crashed) state = TrafficState.waiting;
        if (!isInresponsive) CancelInvoke("ScanForward");

        StopCoroutine("BackToMyFirstSpeed");
        StopCoroutine("SyncSpeed");
        isBraking = false;
        myRigidbody.Sleep();
        OnDisableEvent();
    }

    public void AddForce()
    {
        Speed *= 3;
    }

    protected virtual void OnVisibleChange(bool visible)
    {
        if (IgnoreVisibleChange)
            return;

        if (visible)
        {

            if (!IsCrashed) enabled = true;

        }
        else
        {
            enabled = false;
            myRigidbody.Sleep();
        }
    }

    /// <summary>
    /// Velocity is overwritten every physics step, so any velocity from other sources is replaced;
    /// a crashed car is held at zero.
    /// </summary>
    void FixedUpdate()
    {
        myRigidbody.velocity = Vector3.forward * speed * MyMoveDirection * ((IsCrashed) ? 0 : 1);
    }

    public void ResetObject()
    {
        StopAllCoroutines();
        enabled = true;
        transform.localScale = Vector3.one;
        Awake();
        myRigidbody.WakeUp();
    }

    public void MakeInresponsive()
    {
        isInresponsive = true;
        myRigidbody.freezeRotation = true;
    }

    /// <summary>
    /// Only the closest hit within RayDistance on ScanMask counts, and the car's own collider is
    /// excluded. A blocked car first tries a lane change and brakes only when none is possible. The
    /// exception is a car below 1 m/s blocked by something without a dynamic rigidbody, which just
    /// brakes. When the way is clear after braking, ResetObject restores the car.
    /// </summary>
    void ScanForward()
    {
        scanRay.origin = myTransform.position + scanRayStartPointOffset;
        scanRay.direction = myTransform.forward;

        // Measured from the hit point stored by the previous scan, since the raycast below
        // overwrites scanInfo afterwards.
        float distance = Mathf.Abs(scanInfo.point.z - myTransform.position.z);

        if (Physics.Raycast(scanRay, out scanInfo, RayDistance, ScanMask) && scanInfo.collider.GetInstanceID() != GetComponent<Collider>().GetInstanceID())
        {
                if (scanInfo.rigidbody != null && !scanInfo.rigidbody.isKinematic)
                {
                    otherAI = scanInfo.collider.GetComponent<TrafficAI>();
                    if (otherAI != null && otherAI.transform != null && PlayerTransform != null)
                    {
                        // A car hit ahead of the player is switched on unless crashed; one behind
                        // the player disables both cars.
                        if (otherAI.transform.position.z > PlayerTransform.position.z)
                        {
                            if (!otherAI.enabled && !otherAI.IsCrashed) otherAI.enabled = true;
                            if (!otherAI.IsCrashed) otherAI.enabled = true;
                        }
                        else
                        {
                            enabled = false;
                            otherAI.enabled = false;
                        }
                    }
                    if (!_changeLineAi.ChangeLineIfPossible())
                    {
                        float newScanRate = MathHelper.ToNewRange(distance, 0, RayDistance, 5, 2);
                        // The brake target is tiny: with TargetSpeed 20 and distance 10 it is 20 ×
                        // 0.5 × 0.001 = 0.01 m/s.
                        Brake(TargetSpeed * Mathf.Clamp01(distance / 20) * 0.001f, scanRate * newScanRate);
                    }
                }
                else if (speed < 1)
                {
                    float newScanRate = MathHelper.ToNewRange(distance, 0, RayDistance, 5, 2);
                    Brake(TargetSpeed * Mathf.Clamp01(distance / 20) * 0.001f, scanRate * newScanRate);
                }
                else
                {
                    if (!_changeLineAi.ChangeLineIfPossible())
                    {
                        float newScanRate = MathHelper.ToNewRange(distance, 0, RayDistance, 5, 2);
                        Brake(TargetSpeed * Mathf.Clamp01(distance / 20) * 0.001f, scanRate * newScanRate);
                    }
                }
        }
        else if (isBraking)
        {
            // ResetObject reruns Awake, so unless SetSpeed was used the car gets a fresh random
            // speed.
            ResetObject();
            isBraking = false;
        }
    }

    /// <summary>
    /// Mathf.Lerp clamps its factor to [0, 1], so a lerpFactor of 1 or more sets speed straight to
    /// targetSpeed; the result is never below 0.
    /// </summary>
    void Brake(float targetSpeed, float lerpFactor)
    {
        speed = Mathf.Max(Mathf.Lerp(speed, targetSpeed, lerpFactor), 0);
        isBraking = true;
    }

    void Brake()
    {
        speed = Mathf.Lerp(speed, 0, scanRate);
        isBraking = true;
    }

    /// <summary>
    /// Brakes every 0.01 s with lane changes off. After the wait it cancels both timers and calls
    /// OnEnable, which restarts scanning and marks the car Moving; speed is then set to 30.
    /// </summary>
    public IEnumerator ParkCarForSeconds(float seconds)
    {
        InvokeRepeating("Brake", 0, .01f);

        var changeLine = GetComponentInChildren<TrafficChangeLineAI>();

        if (changeLine != null)
        {
            changeLine.enabled = false;
        }

        yield return new WaitForSeconds(seconds);

        CancelInvoke("Brake");
        CancelInvoke("ScanForward");

        OnEnable();
        speed      = 30;
        myRigidbody.WakeUp();
    }
    
    private void OnCollisionEnter(Collision other)
    {
        if (!isInresponsive)
            Crash();
    }

    /// <summary>
    /// State is set before enabled = false so that OnDisable sees Crashed and does not revert it to
    /// waiting; force overrides Uncreashable.
    /// </summary>
    public void Crash(bool force = false)
    {
        if (Uncreashable && !force) return;

        state    = TrafficState.Crashed;
        enabled = false;
        myRigidbody.Sleep();
    }

    /// <summary>
    /// Stops scanning as soon as a level change begins.
    /// </summary>
    private void OnLoadingLevel()
    {
        if (!isInresponsive)
            CancelInvoke("ScanForward");
    }
}
