using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A truck's load: the fruit boxes it drives through are loaded on it, and when it stops on a
/// park place they are sold one by one until the load is empty. It keeps the tallies of the fruit
/// on board and sold; the player's truck adds its sales to the game's totals and, in a story
/// level, shows both on the HUD's duties.
/// </summary>
public class CarLoadManager : MonoBehaviour
{
    /// <summary>
    /// Where the loaded boxes are stacked.
    /// </summary>
    public Transform LoadRoot;
    public float BoxHeight = 0.5f;
    /// <summary>
    /// Seconds between two boxes sold.
    /// </summary>
    public float DischargeInterval = 0.25f;

    public event Action<FruitType> OnLoadBox = type => { };
    public Action OnDischarge = () => { };

    public List<FruitBox> Boxes { get; private set; }
    public FruitCounter FruitSolds { get; private set; }
    public ParkPlace CurrentParkPlace { get; private set; }
    /// <summary>
    /// Standing still on a park place.
    /// </summary>
    public bool Parked { get; private set; }

    private PlayerCar _playerCar;
    private CarMove _carMove;
    private bool _isPlayer;
    private bool _showsDuties;
    private float _nextDischargeTime;

    public bool IsOnParkPlace
    {
        get { return CurrentParkPlace != null; }
    }

    public int AmountLoaded
    {
        get { return Boxes.Count; }
    }

    public int Capacity
    {
        get { return _playerCar.Capacity; }
    }

    /// <summary>
    /// Room beyond the capacity that a box may be loaded into, against the rules.
    /// </summary>
    public int ForbiddenCapacity
    {
        get { return _playerCar.ForbiddenCapacity; }
    }

    public bool CapacityOverFlow
    {
        get { return AmountLoaded > Capacity; }
    }

    public FruitCounter FruitsLoaded
    {
        get
        {
            FruitCounter loaded = new FruitCounter();
            foreach (FruitBox box in Boxes)
                loaded.Add(box.Type);
            return loaded;
        }
    }

    void Awake()
    {
        Boxes = new List<FruitBox>();
        FruitSolds = new FruitCounter();
        _playerCar = GetComponent<PlayerCar>();
        _carMove = GetComponent<CarMove>();
        _isPlayer = CompareTag("Player");
        _showsDuties = _isPlayer && (GameManager.Instance.GameMode == GameMode.Career || GameManager.Instance.GameMode == GameMode.Endless);
    }

    void Start()
    {
        GetComponentInChildren<FruitBoxFinder>().FruitBoxFound += Load;
    }

    void Load(FruitBox box)
    {
        if (box == null || box.CurrentPositionMode != FruitBox.PositionMode.Normal || GameManager.Instance.GameEnded)
            return;
        box.CurrentPositionMode = FruitBox.PositionMode.Loaded;
        box.SetAnimationState(false);
        box.GetComponent<Collider>().enabled = false;
        box.transform.SetParent(LoadRoot, false);
        box.transform.localPosition = Vector3.up * BoxHeight * Boxes.Count;
        Boxes.Add(box);
        if (_isPlayer)
            GameManager.Instance.PlayCharacterSound(CharacterEvent.PickupLoad);
        if (_showsDuties)
            HUDPanel.Instance.HudDisplay.DutyPageList.UpdateDuty(box.Type, FruitsLoaded.GetFruitCount(box.Type), AmountLoaded);
        OnLoadBox(box.Type);
    }

    void Update()
    {
        Parked = IsOnParkPlace && _carMove.RealVelocity <= 0;
        if (!Parked || !_isPlayer || GameManager.Instance.GameEnded || Time.time < _nextDischargeTime)
            return;
        if (AmountLoaded > 0)
        {
            _nextDischargeTime = Time.time + DischargeInterval;
            Sell(Boxes[AmountLoaded - 1]);
            if (AmountLoaded == 0)
            {
                GameManager.Instance.TotalDischargeTimes++;
                GameManager.Instance.PlayCharacterSound(CharacterEvent.EmptyingLoad);
                OnDischarge();
            }
        }
        // The story level's scenario checks the step's duties on the park place.
        SendMessage("UpdateScenario", SendMessageOptions.DontRequireReceiver);
    }

    void Sell(FruitBox box)
    {
        Boxes.Remove(box);
        FruitSolds.Add(box.Type);
        GameManager.Instance.TotalFruitSold.Add(box.Type);
        if (_showsDuties)
            HUDPanel.Instance.HudDisplay.DutyPageList.UpdateStepTwoDuty(box.Type, FruitSolds.GetFruitCount(box.Type), FruitSolds.GetFruitCount(FruitType.Any));
        Destroy(box.gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        ParkPlace parkPlace = other.GetComponentInParent<ParkPlace>();
        if (parkPlace != null)
            CurrentParkPlace = parkPlace;
    }

    void OnTriggerExit(Collider other)
    {
        if (CurrentParkPlace != null && other.GetComponentInParent<ParkPlace>() == CurrentParkPlace)
            CurrentParkPlace = null;
    }
}
