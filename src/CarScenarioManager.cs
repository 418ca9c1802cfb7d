/*
 * Runs a career level as a sequence of story steps, each with fruit duties and an optional time
 * limit. Init reads the steps from GameManager, shows the first duty box and starts a
 * once-a-second timer. Each box load triggers CheckForStoryLoading, which can end the level for a
 * load that leaves no room for the duties. UpdateScenario checks sold fruit against the current
 * step and fails the level when the car reaches that step's park place empty. A completed step
 * waits until the car leaves or unloads, then shows the next step's duties; closing that box
 * clears the sold counts and advances.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class CarScenarioManager : MonoBehaviour
{
    public StoryStep[] LevelProgress
    {
        get
        {
            return _levelProgress;
        }
    }

    /// <summary>
    /// Past the last step this returns the last step, and it returns null only when there are no
    /// steps.
    /// </summary>
    public StoryStep CurrentProgressStep
    {
        get
        {
            if (CurrentStepIndex < _levelProgress.Length)
            {
                return _levelProgress[CurrentStepIndex];
            }
            else
            {
                if (_levelProgress.Length > 0)
                {
                    return _levelProgress[_levelProgress.Length - 1];
                }
                else
                {
                    return null;
                }
            }
        }
    }

    /// <summary>
    /// Each event starts as an empty delegate, so it can be raised without a null check.
    /// </summary>
    public System.Action OnStepPassed = () => { };
    public System.Action OnLevelPassed = () => { };
    public System.Action OnLevelFailed = () => { };
    public System.Action OnTimeExpired = () => { };
    public float StartStepTime { get; set; }
    public int CurrentStepIndex { get; private set; }
    /// <summary>
    /// Init sets this to false; while it is true, UpdateTimer does not expire the step, so a
    /// finished step cannot run out of time while its completion is handled.
    /// </summary>
    private bool _stepCompleted = true;
    /// <summary>
    /// Backing value for CurrentIncomingCarStat; it starts true, so the setter locks special events
    /// only when a boss setting turns trucks off.
    /// </summary>
    private bool _currentIncomingCarStat = true;
    public bool IsTimeExpired { get; set; }   

    /// <summary>
    /// Bonus seconds added to the current step's limit; NextStep resets it to zero.
    /// </summary>
    private float _rewardTime;
    private StoryStep[] _levelProgress;
    private PlayerRejectParkPlace _rejectParkPlace;
    private CarLoadManager _carLoadManager;
    /// <summary>
    /// One flag per step, so each step's completion side effects run only once.
    /// </summary>
    private bool[] _stepCompletedArray;
    private GameObject _currentBoss;
    /// <summary>
    /// Keeps StepCompletedRoutine from running twice at the same time.
    /// </summary>
    private bool _stepCompletedRoutineRunning;
    
    private void Awake()
    {
        _carLoadManager = GetComponent<CarLoadManager>();
        GetComponent<CarOvertakeChecker>().OnOvertake += OnOvertake;
        GameManager.Instance.OnDodgeTruck += OnDodgeTruck;
    }

    private void OnDestroy()
    {
        GameManager.Instance.OnDodgeTruck -= OnDodgeTruck;
        GetComponent<CarOvertakeChecker>().OnOvertake -= OnOvertake;
    }

    private void StartTimer()
    {
        StartStepTime = Time.time;
        // Called by name: the first call is immediate and later calls come every second.
        InvokeRepeating("UpdateTimer", 0, 1);
    }

    private void UpdateTimer()
    {
        if (GameManager.Instance.GameEnded)
        {
            return;
        }

        // Steps with a limit of zero or less never expire.
        if (CurrentProgressStep.TimeLimit <= 0)
        {
            HUDPanel.Instance.HudDisplay.UpdateTimer();
        }
        else
        {
            // With a limit of 60, 63.5 s elapsed and 1 s of reward, this gives -2.5. The HUD shows
            // 0 from 61 s on, and expiry fires only once the value drops below -2, which leaves
            // about two seconds of grace. IsTimeExpired stops later ticks from expiring the step
            // again.
            float timeToEnd = CurrentProgressStep.TimeLimit - (Time.time - StartStepTime) + _rewardTime;
            HUDPanel.Instance.HudDisplay.UpdateTimer(System.Math.Max(timeToEnd, 0));
            if (!_stepCompleted && !IsTimeExpired && timeToEnd < -2)
            {
                TimeExpired();
            }
        }
    }

    /// <summary>
    /// Only career mode runs scenarios. In any other mode the component removes itself before
    /// subscribing to the loads, and OnDestroy drops the handlers that Awake added.
    /// </summary>
    public void Init()
    {
        if (GameManager.Instance.GameMode != GameMode.Career)
        {
            Destroy(this);
            return;
        }

        _carLoadManager.OnLoadBox += CheckForStoryLoading;

        if (GameManager.Instance.CurrentLevelProgress != null)
            _levelProgress = GameManager.Instance.CurrentLevelProgress.LevelProgress;
        CurrentStepIndex = 0;
        _rejectParkPlace = FindObjectOfType<PlayerRejectParkPlace>();
        _rejectParkPlace.OnRejected += OnRejectParkPlace;
        // Sized here to the step count; it is indexed with CurrentStepIndex.
        _stepCompletedArray = new bool[_levelProgress.Length];
        _stepCompleted = false;

        FruitLoadDuty[][] dutyList = new FruitLoadDuty[_levelProgress.Length][];
        for (int i = 0; i < _levelProgress.Length; i++)
        {
            dutyList[i] = _levelProgress[i].FruitLoadDuties;
        }
        // The first boss is placed with init true, so its offset is measured from the world
        // origin.
        if (GameManager.Instance.CurrentLevelProgress.BossLevel)
        {
            PlaceBoss(_levelProgress[0].BossSetting, true);
        }
        HUDPanel.Instance.HudDisplay.DutyPageList.Init(_levelProgress.Length, dutyList);
        ShowFirstDutyMessage();

        // Cancelling first keeps a repeated Init from stacking a second timer.
        CancelInvoke("UpdateTimer");
        StartTimer();
    }

    public void UpdateScenario()
    {
        if (GameManager.Instance.GameEnded)
        {
            return;
        }
        // Met duties, including duties met on this very call, skip the fail check. Otherwise,
        // arriving at the current step's park place with nothing loaded fails the level.
        if (!CheckAllDutiesCompleted())
        {
            if (_carLoadManager.CurrentParkPlace != null && _carLoadManager.CurrentParkPlace.StoryStepIndex == CurrentStepIndex)
            {
                if (_carLoadManager.AmountLoaded < 1)
                {
                    LevelFailed();
                }
            }
        }
    }

    /// <summary>
    /// Each overtake adds a tenth of a second and each truck dodge adds a full second, both to
    /// _rewardTime.
    /// </summary>
    private void OnOvertake()
    {
        _rewardTime += 0.1f;
        HUDPanel.Instance.HudDisplay.ShowTimeIncreaseAnimation(0.1f);
    }

    private void OnDodgeTruck()
    {
        _rewardTime++;
        HUDPanel.Instance.HudDisplay.ShowTimeIncreaseAnimation(1);
    }

    private bool CheckAllDutiesCompleted()
    {
        // A step already marked complete returns true without repeating its side effects.
        if (_stepCompletedArray[CurrentStepIndex])
        {
            return true;
        }

        // Counts come from the Player-tagged car's FruitSolds. ShowDutyMessage clears these before
        // each new step, so each step counts only its own sales.
        CarLoadManager myCar = GameObject.FindWithTag("Player").GetComponent<CarLoadManager>();
        FruitLoadDuty[] dutyList = _levelProgress[CurrentStepIndex].FruitLoadDuties;
        bool isCompleted = true;

        // Every duty must be met; the first short one stops the scan.
        for (int i = 0; i < dutyList.Length; i++)
        {
            int fruitCount = myCar.FruitSolds.GetFruitCount(dutyList[i].Type);
            if (fruitCount < dutyList[i].Amount)
            {
                isCompleted = false;
                break;
            }
        }

        if (isCompleted)
        {
            _stepCompletedArray[CurrentStepIndex] = true;
            _stepCompleted = true;
            // The routine starts before isLast is known. On the last step LevelPassed ends the
            // game, and the routine's later duty message does nothing once GameEnded is set.
            StartCoroutine(StepCompletedRoutine());
            bool isLast = false;
            CurrentStepCompleted(out isLast);

            if (isLast)
            {
                LevelPassed();
            }
        }

        return isCompleted;
    }

    private void CheckForStoryLoading(FruitType type)
    {
        // Per-type counts are rebuilt from every box now on the car; lastBoxType ends as the type
        // of the last entry in Boxes.
        var fruitsLoaded = new System.Collections.Generic.Dictionary<FruitType, int>();
        var lastBoxType = FruitType.Any;
        bool enoughDutyIsMissing = true;
        bool FruitsLoadedIsEnough = false;

        foreach (var box in _carLoadManager.Boxes)
        {
            FruitType fruitType = box.GetComponent<FruitBox>().Type;
            lastBoxType = fruitType;

            if (fruitsLoaded.ContainsKey(fruitType))
            {
                ++fruitsLoaded[fruitType];
            }
            else
            {
                fruitsLoaded.Add(fruitType, 1);
            }
        }

        //Add forbidden fruits for calculate wrong load
        int carCapacities = _carLoadManager.Capacity + _carLoadManager.ForbiddenCapacity;

        // Free slots, counting the forbidden capacity too.
        int emptySlots = carCapacities - fruitsLoaded.Sum((item) => item.Value);
        var totalNeededFruits = new System.Collections.Generic.Dictionary<FruitType, int>();

        string dutyFruitNames = string.Empty;
        if (CurrentProgressStep != null)
        {
            foreach (var duty in CurrentProgressStep.FruitLoadDuties)
            {
                int needed = 0;

                if (duty.Type == FruitType.Any)
                {
                    // An Any duty counts every loaded box toward its amount.
                    needed = duty.Amount - fruitsLoaded.Sum(item => item.Value);
                }
                else
                {
                    needed = duty.Amount - (fruitsLoaded.ContainsKey(duty.Type) ? fruitsLoaded[duty.Type] : 0);
                }

                // The need is clamped at zero, so an over-filled duty adds nothing to the total.
                needed = needed <= 0 ? 0 : needed;

                // A second duty of the same type overwrites the first one's need rather than
                // adding to it.
                if (totalNeededFruits.ContainsKey(duty.Type))
                {
                    totalNeededFruits[duty.Type] = needed;
                }
                else
                {
                    totalNeededFruits.Add(duty.Type, needed);
                }


                // A load matching some duty, or any step with an Any duty, clears the wrong-load
                // warning. The enough warning needs strictly more of that fruit than the duty
                // amount and no Any duty in the step.
                if (lastBoxType == duty.Type || duty.Type == FruitType.Any)
                {
                    enoughDutyIsMissing = false;

                    FruitLoadDuty anyType = CurrentProgressStep.FruitLoadDuties.FirstOrDefault(d => d.Type == FruitType.Any);
                    if (_carLoadManager.FruitsLoaded.GetFruitCount(lastBoxType) > duty.Amount && anyType == null)
                    {
                        FruitsLoadedIsEnough = true;
                    }
                }

                if (dutyFruitNames != string.Empty)
                {
                    dutyFruitNames += " " + Localization.Get("OR") + " ";
                }

                dutyFruitNames += Localization.Get(FruitBox.GetLocalizationKey(duty.Type));
            }
        }
        else
        {   //CurrentProgressStep could be null
            enoughDutyIsMissing = false;
        }

        bool wrongLoad = false;
        // With capacity 4 plus 1 forbidden there are 5 slots. Take an Apple duty of 3 with 2 Pear
        // and 1 Apple loaded: 2 slots remain for 2 needed Apples. One more Pear leaves 1 slot for
        // 2, and the level is lost. Any duties are left out of this sum.
        if (emptySlots < totalNeededFruits.Where((fruit) => !(fruit.Key == FruitType.Any)).Sum((item) => item.Value))
        {
            wrongLoad = true;
        }

        // Losing takes priority over both warnings, and at most one of the three outcomes runs.
        if (wrongLoad)
        {
            WrongLoadLosing();
        }
        else if (enoughDutyIsMissing)
        {
            ShowWrongLoadMessage(dutyFruitNames);
        }
        else if (FruitsLoadedIsEnough)
        {
            ShowEnoughLoadMessage(lastBoxType);
        }
    }

    private void WrongLoadLosing()
    {
        GameManager.Instance.PlayCharacterSound(CharacterEvent.WrongLoad);
        GameManager.Instance.EndGame(StoryLevelStatus.Failed, EndGameReason.WrongLoadCapacityOver);
    }

    private void ShowWrongLoadMessage(string dutyFruitNames)
    {
        if (!GameManager.Instance.GameEnded)
        {
            GameManager.Instance.PlayCharacterSound(CharacterEvent.WrongLoad);
            HUDPanel.Instance.HudDisplay.ShowInfo(Localization.Get("WRONG_LOAD"), true, HUDDisplay.InfoType.Bad);
        }
    }

    private void ShowEnoughLoadMessage(FruitType type)
    {
        string fruitName;

        if (type == FruitType.Any)
        {
            fruitName = Localization.Get("LOAD");
        }
        else
        {
            fruitName = Localization.Get(FruitBox.GetLocalizationKey(type));
        }

        HUDPanel.Instance.HudDisplay.ShowInfo(string.Format(Localization.Get("SOMETHING_IS_ENOUGH"), fruitName), true, HUDDisplay.InfoType.Bad);
    }

    private void NextStep()
    {
        // NextStep is reached only from ShowDutyMessage when a later step exists. The incremented
        // index therefore stays inside _levelProgress and _stepCompletedArray, and the reject
        // place moves to the park place of the step now starting.
        CurrentStepIndex++;
        _rejectParkPlace.StartCoroutine(_rejectParkPlace.Place(ParkPlace.ParkPlaces[CurrentStepIndex]));
        HUDPanel.Instance.HudDisplay.ShowInfo(Localization.Get("NEXT_STEP"), true, HUDDisplay.InfoType.Identity);
        _stepCompleted = false;
        // The new step's clock and bonus time start fresh.
        StartStepTime = Time.time;
        _rewardTime = 0;

        if (CurrentStepIndex < _levelProgress.Length)
        {
            HUDPanel.Instance.HudDisplay.DutyPageList.NextPage();
            if (GameManager.Instance.CurrentLevelProgress.BossLevel)
            {
                PlaceBoss(_levelProgress[CurrentStepIndex].BossSetting, false);
            }
        }
    }

    private void PlaceBoss(BossLevelSetting bossSetting, bool init = false)
    {
        if (_currentBoss != null)
        {
            Destroy(_currentBoss);
        }

        Vector3 playerPosition = Vector3.zero;
        // At Init the boss is offset from the world origin; later bosses are offset from this
        // object's current position. X is pinned to -3 in both cases.
        if (!init)
        {
            playerPosition = this.transform.position;
        }
        Vector3 position = playerPosition + Vector3.forward * bossSetting.OffsetFromPlayer;
        position.x = -3f;
        _currentBoss = Instantiate(bossSetting.BossPrefab, position, bossSetting.BossPrefab.transform.rotation);        
        FruitType[] types = new FruitType[1];
        // If the step has an Any duty, the boss gets a single Any type. Otherwise it gets one type
        // per duty, in duty order.
        if (CurrentProgressStep.FruitLoadDuties.FirstOrDefault(x => x.Type == FruitType.Any) != null)
        {
            types[0] = FruitType.Any;
        }
        else
        {
            Array.Resize(ref types, CurrentProgressStep.FruitLoadDuties.Length);
            for (int i = 0; i < CurrentProgressStep.FruitLoadDuties.Length; i++)
            {
                types[i] = CurrentProgressStep.FruitLoadDuties[i].Type;
            }
        }
        _currentBoss.GetComponent<OpponentMovementAI>().Init(types, bossSetting.BossSpeed);
        CurrentIncomingCarStat = bossSetting.TruckEnabled;
    }

    private bool CurrentIncomingCarStat
    {
        get
        {
            return _currentIncomingCarStat;
        }

        set
        {
            // Acting only on a change keeps IncreaseLockLevel and DecreaseLockLevel calls paired.
            if (_currentIncomingCarStat == value)
            {
                return;
            }
            _currentIncomingCarStat = value;

            if (_currentIncomingCarStat)
            {
                SpecialEventManager.Instance.DecreaseLockLevel();
            }
            else
            {                
                // Turning incoming cars off also clears the current special events before locking.
                SpecialEventManager.Instance.DestroyAllEvents();
                SpecialEventManager.Instance.IncreaseLockLevel();
            }
        }
    }

    private void CurrentStepCompleted(out bool isLastStep)
    {
        if (SfxHelper.Instance != null)
        {
            SfxHelper.Instance.Play(SfxEvent.MissionCompleted);
        }
        OnStepPassed();
        // True on the final step, which makes CheckAllDutiesCompleted call LevelPassed.
        isLastStep = CurrentStepIndex >= _levelProgress.Length - 1;
        GameManager.Instance.PlayCharacterSound(CharacterEvent.DoneDuty);
    }

    private IEnumerator ShowingDutyMessage()
    {        
        // Waits for any restore-game message to close, and stops if the game ends in the meantime.
        while (RestoreGameMessage.ShowingMessage && !GameManager.Instance.GameEnded)
        {
            yield return null;
        }
        if (GameManager.Instance.GameEnded)
        {
            yield break;
        }
        ShowDutyMessage();
    }

    private void ShowDutyMessage()
    {
        if (GameManager.Instance.GameEnded)
        {
            return;
        }
        HUDPanel.Instance.HudDisplay.ResetTimerEffect();

        // A duty box is shown only when another step follows; the game stays paused until it is
        // closed.
        if (CurrentStepIndex < _levelProgress.Length - 1)
        {
            GameManager.Instance.Pause();

            string title = Localization.Get("NEXT_STEP_MESSAGE");
            string message = Localization.Get("SHOULD_DELIVER_LOADS");
            string info = GameManager.Instance.GetLevelTitle();
            // Step labels count from 1 and name the next step, so index 0 shows step 2.
            string level = string.Format(Localization.Get("SOME_STEP"), CurrentStepIndex + 2);
            string timeLimit = ((int)_levelProgress[CurrentStepIndex + 1].TimeLimit).ToString();
            var ezMessageBox = EzDutyMessageBox.Show(_levelProgress[CurrentStepIndex + 1].FruitLoadDuties, title, message, info, level, timeLimit);
            ezMessageBox.OnResult = (button) =>
            {
                GameManager.Instance.Resume();
                // Sold counts are cleared before NextStep, so the new step's duties start from
                // zero. UpdateScenario then judges the new step at once, for example when the car
                // already stands at its park place.
                _carLoadManager.FruitSolds.Clear();
                NextStep();
                UpdateScenario();
            };
        }
    }

    private void ShowFirstDutyMessage()
    {
        // The game stays paused until the first duty box is closed.
        GameManager.Instance.Pause();

        string message = GameManager.Instance.GetGameModeDesc();
        string title = Localization.Get("SHOULD_DELIVER_LOADS");
        string info = GameManager.Instance.GetGameModeTitle();
        string level = GameManager.Instance.GetLevelTitle();
        string timeLimit = ((int)_levelProgress[0].TimeLimit).ToString();
        var ezMessageBox = EzDutyMessageBox.Show(_levelProgress[0].FruitLoadDuties, message, title, info, level, timeLimit);
        ezMessageBox.OnResult = (button) =>
        {
            GameManager.Instance.Resume();
            FindObjectOfType<InGameSoundManager>().SetSoundObjectsState(true);
            // Then the current missions, evaluated at the level's end.
            EzMissionMessageBox.Show(new MissionController().Data.GetCurrentMissions());
        };
    }

    private IEnumerator StepCompletedRoutine()
    {
        if (_stepCompletedRoutineRunning)
        {
            yield break;
        }
        _stepCompletedRoutineRunning = true;
        // Waits until the car leaves the park place, unloads everything, or the game ends.
        while (!GameManager.Instance.GameEnded && _carLoadManager.IsOnParkPlace && _carLoadManager.AmountLoaded > 0)
        {
            yield return null;
        }
        StartCoroutine(ShowingDutyMessage());
        // The flag is cleared as soon as ShowingDutyMessage starts, not when it finishes.
        _stepCompletedRoutineRunning = false;
    }

    private void OnRejectParkPlace()
    {
        if (GameManager.Instance.GameEnded)
        {
            return;
        }
        GameManager.Instance.PlayCharacterSound(CharacterEvent.RejectParkPlace);
        LevelFailed();
    }

    public void LevelPassed()
    {
        OnLevelPassed();
        GameManager.Instance.EndGame(StoryLevelStatus.Passed, EndGameReason.DutyDone);
        SpecialEventManager.Instance.DestroyAllEvents();
    }

    public void LevelFailed()
    {
        // A second failure source cannot end the game twice.
        if (GameManager.Instance.GameEnded)
        {
            return;
        }
        GameManager.Instance.EndGame(StoryLevelStatus.Failed, EndGameReason.DutyNotDone);
        GameManager.Instance.PlayCharacterSound(CharacterEvent.NotDoneDuty);
        OnLevelFailed();
    }

    private void TimeExpired()
    {
        // Setting this first stops UpdateTimer from calling TimeExpired again; OnTimeExpired is
        // raised 1.5 seconds later through Invoke by name.
        IsTimeExpired = true;
        OnLevelFailed();
        GameManager.Instance.PlayCharacterSound(CharacterEvent.TimeExpired);
        GameManager.Instance.EndGame(StoryLevelStatus.Failed, EndGameReason.TimeExpired);
        Invoke("TimeExpiredDelegate", 1.5f);
    }

    private void TimeExpiredDelegate()
    {
        OnTimeExpired();
    }
}
