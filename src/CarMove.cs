using UnityEngine;

/// <summary>
/// Drives a car along the road. The player's car takes gas, brake and steer from the HUD; another
/// car is driven by whoever sets them. Gas raises the speed towards MaxSpeed by the car's Power,
/// the brake lowers it by its Braking, and with neither it rolls towards PercentOfMinSpeed.
/// Steering moves it sideways by its Handling, within the road.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class CarMove : MonoBehaviour
{
    /// <summary>
    /// Top speed in km/h.
    /// </summary>
    public float MaxSpeed = 120;
    /// <summary>
    /// Share of MaxSpeed gained per second for each point of Power, and lost for each point of
    /// Braking; share lost per second when rolling.
    /// </summary>
    public float AccelerationPerPower = 0.02f;
    public float BrakingPerPoint = 0.05f;
    public float RollingLoss = 0.05f;
    /// <summary>
    /// Sideways speed in m/s for each point of Handling at full steer.
    /// </summary>
    public float SteerSpeedPerHandling = 1f;
    public float RoadHalfWidth = 6;

    public bool Accelerating { get; set; }
    public bool Braking { get; set; }
    /// <summary>
    /// -1 full left to 1 full right.
    /// </summary>
    public float Steer { get; set; }
    public float PercentOfMinSpeed { get; set; }

    private float _percentOfSpeed;
    private Rigidbody _rigidbody;
    private PlayerCar _playerCar;
    private HUDInput _input;

    /// <summary>
    /// The speed as a share of MaxSpeed, 0 to 1.
    /// </summary>
    public float CurrentPercentOfSpeed
    {
        get { return _percentOfSpeed; }
        set { _percentOfSpeed = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// How fast the car really moves forward, in m/s.
    /// </summary>
    public float RealVelocity
    {
        get { return _rigidbody.velocity.z; }
    }

    /// <summary>
    /// The speed the speedometer shows, in km/h.
    /// </summary>
    public float FakeSpeedInKm
    {
        get { return _percentOfSpeed * MaxSpeed; }
    }

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _playerCar = GetComponent<PlayerCar>();
    }

    void Start()
    {
        if (CompareTag("Player"))
            _input = HUDPanel.Instance.HudInput;
    }

    void Update()
    {
        if (_input != null)
        {
            Accelerating = _input.Gas;
            Braking = _input.Brake;
            Steer = _input.Steer;
        }
        if (GameManager.Instance.GameEnded)
        {
            Accelerating = false;
            Braking = true;
        }

        float percent = _percentOfSpeed;
        if (Braking)
            percent -= _playerCar.Braking * BrakingPerPoint * Time.deltaTime;
        else if (Accelerating)
            percent += _playerCar.Power * AccelerationPerPower * Time.deltaTime;
        else if (percent > PercentOfMinSpeed)
            percent = Mathf.Max(percent - RollingLoss * Time.deltaTime, PercentOfMinSpeed);
        else
            percent = Mathf.Min(percent + RollingLoss * Time.deltaTime, PercentOfMinSpeed);
        CurrentPercentOfSpeed = percent;
    }

    void FixedUpdate()
    {
        float side = Steer * _playerCar.Handling * SteerSpeedPerHandling;
        float x = transform.position.x;
        if ((x <= -RoadHalfWidth && side < 0) || (x >= RoadHalfWidth && side > 0))
            side = 0;
        _rigidbody.velocity = new Vector3(side, 0, FakeSpeedInKm / 3.6f);
    }
}
