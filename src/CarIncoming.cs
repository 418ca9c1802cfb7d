/*
 * Schedules an oncoming car, warns the player about it, then drops it into one of several lanes
 * behind the camera. Two repeating timers drive it. UpdateTimer raises Ready and OnReady once the
 * random interval has passed. StartComing then picks a lane and runs the Incoming coroutine, which
 * shows the alarm, waits through a lock period, plays a sound and calls PlaceCar on the single
 * pooled car instance. While a run is pending, UpdateChasing re-targets the lane via ChasePlayer.
 * Start must have created the car before StartComing is called, and ApplySetting supplies the
 * interval, the speed mode and the listeners.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CarIncoming : MonoBehaviour
{
    /// <summary>
    /// Settings bundle consumed by ApplySetting; Speed is only read when AutoSpeed is false.
    /// </summary>
    [Serializable]
    public class CarIncomingSetting
    {
        public IntRange Speed;
        public bool Enabled = true;
        public FloatRange Interval = new FloatRange(10, 15);
        public bool AutoSpeed = true;
        public float AlarmDuration = 7;

        public CarIncomingSetting(bool enabled)
        {
            Enabled = enabled;
        }

        /// <summary>
        /// Each access builds a new instance with Enabled false, so passing it to ApplySetting
        /// removes the given listeners and disables the component.
        /// </summary>
        public static CarIncomingSetting DisabledSetting { get { return new CarIncomingSetting(false); } }
    }

    public enum CarIncomingType
    {
        None,
        Truck,
        Police,
    }

    public FloatRange IntervalRange;
    public string AlarmSpriteName;
    public Color AlarmIconColor;
    public GameObject CarPrefab;
    public CommingType commingType;
    /// <summary>
    /// Absolute Time.time after which UpdateTimer flags Ready; set by SetNextTimeincoming.
    /// </summary>
    float _nextTimeIncoming;
    Camera _mainCamera;
    protected GameObject CarInstance;
    public float AlarmDuration = 5;
    public bool Chase = false;
    public float ChaseDelay = 2;
    /// <summary>
    /// Final seconds of the alarm during which ChasePlayer stops following the player's lane.
    /// </summary>
    public float ChaseLockTime;
    bool _chaseLocked;
    public float IncomingDelay;
    public PlaySFX IncomingSound;
    public int IncomingSoundCount = 1;
    [HideInInspector]
    public bool Ready = false;
    [HideInInspector]
    public Button.ButtonClickedEvent OnReady;
    [HideInInspector]
    public Button.ButtonClickedEvent OnComingCompleted;



    public bool IsComming { get; private set; }

    public Action<GameObject> OnComming;
    TrafficAI _trafficAI;
    CarMove _playerCarMove;
    CarLoadManager _playerLoadManager;

    public enum CommingType
    {
        Random,
        ComeToPlayer,
        PreventPlayer
    }

    /// <summary>
    /// X positions of the lanes, indexed by CurrentLineIndex; a two-entry array is treated as a
    /// one-side road and its alarm line index is shifted by one.
    /// </summary>
    public float[] Lines;
    public Color AlarmColor;
    public int CurrentLineIndex { get; private set; }
    float _chaseNextStep;
    float _startCommingTime;

    // These two variable will set just on game loop
    bool _autoSpeed;
    IntRange _constantSpeed;


    protected virtual void Start()
    {
        SetNextTimeincoming();
        _mainCamera = Camera.main;
        // Create car prefab
        CarInstance = Instantiate(CarPrefab, Vector3.one * UnityEngine.Random.Range(-500f, -50000f), CarPrefab.transform.rotation);
        CarInstance.transform.parent = transform;

        _trafficAI = CarInstance.GetComponent<TrafficAI>();
        _trafficAI.enabled = false;
        // An object tagged Player with CarMove and CarLoadManager must exist when Start runs, or
        // the following calls throw.
        var playerObj = GameObject.FindWithTag("Player");
        _playerCarMove = playerObj.GetComponent<CarMove>();
        _playerLoadManager = playerObj.GetComponent<CarLoadManager>();
    }

    void OnEnable()
    {
        // UpdateTimer ticks every second and UpdateChasing every 0.1 s with a random start offset
        // of up to 0.3 s; OnDisable cancels both.
        InvokeRepeating("UpdateTimer", 0, 1);
        InvokeRepeating("UpdateChasing", UnityEngine.Random.Range(0f, 0.3f), 0.1f);
    }

    void OnDisable()
    {
        CancelInvoke("UpdateTimer");
        CancelInvoke("UpdateChasing");
    }

    void UpdateTimer()
    {
        // Ready stays true until StartComing or CancelComming clears it, so OnReady fires only
        // once per interval.
        if (!Ready && !IsComming && Time.time >= _nextTimeIncoming)
        {
            Ready = true;
            OnReady.Invoke();
        }
    }

    void UpdateChasing()
    {

        // Chasing only happens during a run, after StartComing has cleared Ready and before
        // Incoming resets IsComming.
        if (!Ready && IsComming && Chase)
        {
            // A zero step means the first tick after StartComing chases at once; after that, with
            // ChaseDelay 2, it re-targets roughly every 2 s, rounded to the 0.1 s tick.
            if (_chaseNextStep == 0 || Time.time >= _chaseNextStep)
            {
                _chaseNextStep = Time.time + ChaseDelay;
                ChasePlayer();
            }
        }
    }

    public void StartComing()
    {
        // If the previous car is still on screen, it is not teleported; the run is skipped and
        // rescheduled.
        if (CarInstance.activeInHierarchy && CarInstance.GetComponent<MessageOnVisible>().IsVisible)
        {
            CancelComming();
            return;
        }

        Ready = false;
        _chaseNextStep = 0;
        int lineIndex = GetLineIndex(commingType);
        CurrentLineIndex = lineIndex;
        StartCoroutine(Incoming(lineIndex));
    }

    void ChasePlayer()
    {
        // Change Player lane
        int line = 0;
        // While locked, the lane only changes when the player is on a park place, and then it
        // moves away from the player's lane.
        if (_chaseLocked)
        {
            // It will not change its line while chase lock
            // Instead, it will got a little further just when time prevent is needed
            if (_playerLoadManager.IsOnParkPlace)
                line = GetLineIndex(CommingType.PreventPlayer);
            else
                return;
        }
        else
            line = GetLineIndex(commingType);

        // The alarm and lane marker are redrawn for the new lane on every chase step.
        HUDPanel.Instance.ShowAlarm(Lines[line], AlarmSpriteName, AlarmDuration, AlarmIconColor);
        if (Lines.Length == 2) // if its one side lane
            TruckAlarmManager.Instance.ShowLine(line + 1, AlarmColor);
        else
            TruckAlarmManager.Instance.ShowLine(line, AlarmColor);

        CurrentLineIndex = line;
    }

    int GetLineIndex(CommingType newCommingType)
    {
        // First choose best line baesd on game mode
        int line = 0;
        switch (newCommingType)
        {
            case CommingType.Random:
                line = UnityEngine.Random.Range(0, Lines.Length);
                break;
            case CommingType.ComeToPlayer:
                line = GetPlayerLineIndex();
                break;
            case CommingType.PreventPlayer:
                line = GetRandomLineExceptPlayer();
                break;
            default:
                break;
        }

        // Then change lane mildly (higher <-> lower)
        // First LineChange distance should be smaller
        // Ex: if current line is 2 and desire line is 4 we should change close to one as line 3. next times if line not changed or player didn't move we go to 4
        var newIndex = (line > CurrentLineIndex) ? CurrentLineIndex + 1 : CurrentLineIndex - (CurrentLineIndex == line ? 0 : 1);
        return Mathf.Clamp(newIndex, 0, Lines.Length - 1);

    }


    int GetRandomLineExceptPlayer()
    {
        int playerLineIndex = GetPlayerLineIndex();
        var line = playerLineIndex;
        // Needs at least two lanes; with one lane every draw equals the player's lane.
        while (line == playerLineIndex)
        {
            line = UnityEngine.Random.Range(0, Lines.Length);
        }
        return line;
    }

    int GetPlayerLineIndex()
    {
        // Without a player car, lane 0 is used.
        if (_playerCarMove == null)
            return 0;

        return Utilities.GetNearestLineIndex(_playerCarMove.transform.position.x, Lines);

    }




    public bool IsOnPlayerLine()
    {
        return GetPlayerLineIndex() == CurrentLineIndex;
    }

    IEnumerator Incoming(int LineIndex)
    {
        _chaseLocked = false;
        IsComming = true;

        if (LineIndex < 0 || LineIndex >= Lines.Length)
            yield break;
        _startCommingTime = Time.time;
        // The alarm marks the starting lane; later chase steps may move it.
        HUDPanel.Instance.ShowAlarm(Lines[LineIndex], AlarmSpriteName, AlarmDuration, AlarmIconColor);
        if (Lines.Length == 2)
            TruckAlarmManager.Instance.ShowLine(LineIndex + 1, AlarmColor);
        else
            TruckAlarmManager.Instance.ShowLine(LineIndex, AlarmColor);
        // With AlarmDuration 5 and ChaseLockTime 2, there are 3 s of free chasing, then 2 s
        // locked, then the sound, then IncomingDelay. If the lock time exceeds the alarm, the
        // first wait is 0.
        yield return new WaitForSeconds(Mathf.Max(AlarmDuration - ChaseLockTime, 0));
        _chaseLocked = true;
        yield return new WaitForSeconds(ChaseLockTime);
        if (IncomingSound != null)
            IncomingSound.Play(IncomingSoundCount);
        yield return new WaitForSeconds(IncomingDelay);
        // Uses CurrentLineIndex rather than LineIndex, so the lane picked by the last chase step
        // wins.
        PlaceCar(Lines[CurrentLineIndex]);

        // This firstly be added for ContractType, but it can be used in future projetc
        if (OnComming != null)
            OnComming(CarInstance);

        OnComingCompleted.Invoke();

        AfterCome();
        SetNextTimeincoming();
        // Clearing IsComming ends chasing and lets UpdateTimer count toward the newly scheduled
        // time.
        IsComming = false;
        float _startTime = Time.time;
        MessageOnVisible messageOnVisible = CarInstance.GetComponent<MessageOnVisible>();

        // Keeps the alarm up until the car is visible or 5 s have passed, whichever comes first.
        while (true)
        {
            if (messageOnVisible.IsVisible || Time.time > _startTime + 5)
            {
                HUDPanel.Instance.HideAlarm();
                TruckAlarmManager.Instance.Clear();
                break;
            }


            yield return null;
        }
    }

    void SetNextTimeincoming()
    {
        // For example, IntervalRange 10 to 15 schedules the next car at a random float between 10
        // and 15 s from now.
        _nextTimeIncoming = Time.time + UnityEngine.Random.Range(IntervalRange.Min, IntervalRange.Max);
    }

    void PlaceCar(float x)
    {
        if (_trafficAI != null)
        {
            var h = _trafficAI.GetComponent<DamageOnHit>();
            if (h != null)
                h.Reset();
            _trafficAI.ResetObject();
            var incomingCarAi = _trafficAI as IncomingCarAI;
            if (incomingCarAi != null)
            {
                // This will help very well but for contract truck it not good
                float min = 0;
                float max = 0;
                if (!_autoSpeed)
                {
                    min = _constantSpeed.Min;
                    max = _constantSpeed.Max;
                }
                else
                {
                    // Auto speed scales the player's RealVelocity by 3.6 / 1.2, floored at 30,
                    // with the max 1.3 times that, floored at 40. For example, velocity 20 gives
                    // 60 / 1.2 = 50, so min 50 and max 65; velocity 5 gives min 30 and max 40.
                    min = _playerCarMove.RealVelocity * 3.6f / 1.2f;
                    min = Mathf.Max(min * 1, 30);
                    max = Mathf.Max(min * 1.3f, 40);
                }

                // Spawns 4 units behind the camera on z, in lane x.
                incomingCarAi.Reset(new Vector3(x, 0, _mainCamera.transform.position.z - 4), min, max);
            }
            else
            {

                CarInstance.transform.position = new Vector3(x, 0, _mainCamera.transform.position.z - 4);
                _trafficAI.enabled = true;

                if (!_autoSpeed)
                {
                    // Other AIs get a single speed, the upper bound of the constant range or the
                    // auto max.
                    _trafficAI.SetSpeed(_constantSpeed.Max);
                }
                else
                {
                    _trafficAI.SetSpeed(Mathf.Max((_playerCarMove.RealVelocity * 3.6f / 1.2f) * 1.3f, 40));
                }
            }
        }
    }

    protected virtual void AfterCome()
    {
    }

    public void CancelComming()
    {
        Ready = false;
        SetNextTimeincoming();
    }

    /// <summary>
    /// Aborts a pending or finished run: stops the coroutine, hides the alarm, parks the car far
    /// away, still raises OnComingCompleted and reschedules.
    /// </summary>
    public void DestroyComming()
    {
        HUDPanel.Instance.HideAlarm();
        TruckAlarmManager.Instance.Clear();
        StopAllCoroutines();
        IsComming = false;
        CarInstance.transform.position = Vector3.one * UnityEngine.Random.Range(-500f, -50000f);
        _trafficAI.enabled = false;
        _trafficAI.enabled = false;
        OnComingCompleted.Invoke();
        SetNextTimeincoming();
    }


    /// <summary>
    /// Use this method for apply setting on enable and disable 
    /// </summary>
    /// <param name="setting"></param>
    public void ApplySetting(CarIncomingSetting setting, UnityEngine.Events.UnityAction onBecameReady, UnityEngine.Events.UnityAction onIncomeFinish)
    {
        // Listeners are added on every enabled call and removed on a disabled one, so callers must
        // pass the same delegates both times.
        if (setting.Enabled)
        {
            IntervalRange = setting.Interval;
            AlarmDuration = setting.AlarmDuration;
            _autoSpeed = setting.AutoSpeed;
            _constantSpeed = setting.Speed;
            OnReady.AddListener(onBecameReady);
            OnComingCompleted.AddListener(onIncomeFinish);
        }
        else
        {
            OnReady.RemoveListener(onBecameReady);
            OnComingCompleted.RemoveListener(onIncomeFinish);
        }
        // Toggling enabled runs OnEnable or OnDisable, which starts or cancels the timers.
        enabled = setting.Enabled;
    }

}
