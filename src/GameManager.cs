using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's session, kept across scene loads.
/// </summary>
public class GameManager : MonoBehaviour
{
    const string UserNameKey = "UserName";

    private static GameManager instance;

    public GameMode GameMode;
    public int CareerModeLevelIndex;

    /// <summary>
    /// The panel the main menu opens on when it is loaded, and the upgrade that panel starts on.
    /// </summary>
    public MainMenuPanel OnMainMenuShowPanel;
    public UpgradeType UpgradePanelTargetUpgrade;

    /// <summary>
    /// Tells the wanted level of the player's car to its listeners; each star gained counts in
    /// TotalWantedStars.
    /// </summary>
    public void ChangeWantedLevel(int oldLevel, int newLevel)
    {
        TotalWantedStars += Mathf.Max(newLevel - oldLevel, 0);
        if (OnWantedLevelChanged != null)
            OnWantedLevelChanged(newLevel);
    }

    /// <summary>
    /// The fruit sold in the game being played.
    /// </summary>
    public FruitCounter TotalFruitSold = new FruitCounter();

    /// <summary>
    /// The driver in the scene says its line for the event.
    /// </summary>
    public void PlayCharacterSound(CharacterEvent characterEvent)
    {
        CharacterManager driver = FindObjectOfType<CharacterManager>();
        if (driver != null)
            driver.PlaySound(characterEvent);
    }

    /// <summary>
    /// The level the menu started: its season and number, its story steps (career mode) and
    /// its kind.
    /// </summary>
    public int CurrentSeasonNumber;
    public int CurrentLevelNumber;
    public StoryLevel CurrentLevelProgress;
    public bool IsTutorialLevel;
    public bool IsSpecialLevel;

    public bool TutorialPaused;
    public bool GameRestoreShowed;
    public bool UsedEasyMaker;
    public bool GameEnded { get; private set; }

    /// <summary>
    /// What the game being played has counted so far; the distance is in kilometres.
    /// </summary>
    public float DistanceTraveled;
    public safeInt InGameCoin;
    public int TotalAccidentTimes;
    public int TotalDischargeTimes;
    public int TotalDodgeTrucks;
    public int TotalFuelingTimes;
    public int TotalHornCount;
    public int TotalWantedStars;
    public int TotalNearMiss;

    public event Action OnGameEnded;
    public event Action<int> OnWantedLevelChanged;
    public Action OnDodgeTruck = () => { };

    /// <summary>
    /// Seconds the end of a game stays on screen before the main menu comes back.
    /// </summary>
    public float ResultDuration = 3f;

    private int _currentHealth;
    private PlayerCar _playerCar;
    private float _startZ;

    /// <summary>
    /// The player's selected car, as the garage saved it.
    /// </summary>
    public CarStatus CurrentCarStatus
    {
        get { return new CarDataController().Data.GetCurrentCar(); }
    }

    public IEnumerable<CarStatus> PlayerTruckData
    {
        get { return new CarDataController().Data.CarsStatus; }
    }

    public QualityDefineHelper.Quality GameQuality
    {
        get { return (QualityDefineHelper.Quality)GameSettings.Data.QulityType; }
    }

    /// <summary>
    /// The car is wrecked when its health runs out, which ends the game.
    /// </summary>
    public int CurrentHealth
    {
        get { return _currentHealth; }
        set
        {
            _currentHealth = value;
            if (_currentHealth <= 0 && !GameEnded)
                EndGame(true, EndGameReason.Wrecked, true);
        }
    }

    public void Pause()
    {
        Time.timeScale = 0;
        SetSoundObjectsState(false);
    }

    public void Resume()
    {
        Time.timeScale = 1;
        SetSoundObjectsState(true);
    }

    void SetSoundObjectsState(bool state)
    {
        InGameSoundManager sounds = FindObjectOfType<InGameSoundManager>();
        if (sounds != null)
            sounds.SetSoundObjectsState(state);
    }

    public void EndGame(StoryLevelStatus status, EndGameReason reason)
    {
        EndGame(true, reason, status == StoryLevelStatus.Failed, status);
    }

    /// <summary>
    /// Ends the game once: tells the listeners, plays the game-over sound for a lost game, keeps
    /// the records and the car's distance, puts the coins picked up in the wallet, and, when
    /// showResult is set, shows the reason and goes
    /// back to the main menu after ResultDuration seconds.
    /// </summary>
    public void EndGame(bool showResult, EndGameReason reason, bool gameOver, StoryLevelStatus status = StoryLevelStatus.Failed)
    {
        if (GameEnded)
            return;
        // A story step's time running out first offers to continue; the offer's close ends the game.
        if (GameMode == GameMode.Career && reason == EndGameReason.TimeExpired && !RestoreGameMessage.ShowingMessage)
        {
            RestoreGameMessage.Instance.ShowTimeExpired();
            return;
        }
        // A wreck or an empty tank offers to continue once a game; the game goes on until the
        // offer comes up, and the offer's close ends the game.
        bool offered = reason == EndGameReason.Wrecked || reason == EndGameReason.RunOutOfFuel;
        if (offered && !GameRestoreShowed)
        {
            if (reason == EndGameReason.Wrecked)
                RestoreGameMessage.Instance.ShowRunOutOfHealth();
            else
                RestoreGameMessage.Instance.ShowRunOutOfFuel();
            return;
        }
        if (offered && RestoreGameMessage.Instance.IsInvoking("StartMessage"))
            return;
        GameEnded = true;
        if (OnGameEnded != null)
            OnGameEnded();
        if (gameOver && SfxHelper.Instance != null)
            SfxHelper.Instance.Play(SfxEvent.GameOver);
        UserProfile.RecordData records = IsSpecialLevel ? UserManager.Instance.userProfile.SpecialLevelRecordData : UserManager.Instance.userProfile.UserRecordData;
        records.UpdateDistance(DistanceTraveled);
        records.UpdateDodge(TotalDodgeTrucks);
        records.UpdateHorn(TotalHornCount);
        records.UpdateNearMiss(TotalNearMiss);
        records.UpdateLoad(TotalFruitSold.GetFruitCount(FruitType.Any));
        UserManager.Instance.SaveToFile();
        new CarDataController().DistanceTraveled += DistanceTraveled;
        ItemMaster.GiveCoin(InGameCoin);
        if (showResult)
            StartCoroutine(ShowResult(reason, status));
    }

    IEnumerator ShowResult(EndGameReason reason, StoryLevelStatus status)
    {
        HUDPanel hud = HUDPanel.Instance;
        hud.HudDisplay.ShowInfo(GetTitleFromEndGameReason(reason), false, status == StoryLevelStatus.Passed ? HUDDisplay.InfoType.Identity : HUDDisplay.InfoType.Bad);
        yield return new WaitForSecondsRealtime(ResultDuration);
        // The game's scene has gone meanwhile (the player left it): its result is no more.
        if (hud == null)
            yield break;
        Time.timeScale = 1;
        StoryResultPanel result = GameMode == GameMode.Career ? FindObjectOfType<UIRoot>().GetComponentInChildren<StoryResultPanel>(true) : null;
        if (result != null)
            result.Show(reason, status);
        else
        {
            if (GameMode == GameMode.Endless)
                StoryResultPanel.ShowMissions(null);
            LevelChange.LoadLevelAsync("MainMenu", true);
        }
    }

    public static string GetTitleFromEndGameReason(EndGameReason reason)
    {
        return Localization.Get("END_GAME_" + reason.ToString().ToUpperInvariant());
    }

    public static string GetSpriteNameFromEndGameReason(EndGameReason reason)
    {
        return "EndGame" + reason;
    }

    public string GetLevelTitle()
    {
        return string.Format(Localization.Get("SEASON"), CurrentSeasonNumber) + " " + string.Format(Localization.Get("STAGENUMBER"), CurrentLevelNumber);
    }

    public string GetGameModeTitle()
    {
        return Localization.Get(GameMode.ToString().ToUpperInvariant() + "_MODE");
    }

    public string GetGameModeDesc()
    {
        return Localization.Get(GameMode.ToString().ToUpperInvariant() + "_MODE_DESC");
    }

    /// <summary>
    /// A new game in MainLevel: the counters start again, and the player's selected car is
    /// placed in the truck with its colour, health and abilities; the car's own PlayerCar, which
    /// paints it in the garage, gives way to the truck's. The current driver sits in it.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The tutorial level is played once; the games the menu starts are of its modes.
        if (scene.name == "MainMenu")
            IsTutorialLevel = false;
        if (scene.name != "MainLevel")
            return;
        GameEnded = false;
        // The tutorial level is no play: back in the menu the walkthroughs go on from it.
        if (!IsTutorialLevel)
            NotPlayedYet = false;
        TutorialPaused = GameRestoreShowed = UsedEasyMaker = false;
        DistanceTraveled = 0;
        InGameCoin = 0;
        TotalAccidentTimes = TotalDischargeTimes = TotalDodgeTrucks = TotalFuelingTimes = TotalHornCount = TotalWantedStars = TotalNearMiss = 0;
        TotalFruitSold.Clear();
        Time.timeScale = 1;

        CarStatus car = CurrentCarStatus;
        CarData carData = CarDatabase.Instance.GetByCarName(car.CarName);
        _currentHealth = carData.MaxHealth;
        _playerCar = FindObjectOfType<PlayerCar>();
        PlayerCar model = Instantiate(carData.Prefab, _playerCar.Body, false).GetComponent<PlayerCar>();
        _playerCar.BodyRenderer = model.BodyRenderer;
        Destroy(model);
        Instantiate(new CharacterController().CurrentCharacterData.Prefab, _playerCar.Body, false);
        int power, handling, braking, capacity;
        ColorUpgrade color = carData.SupportedColors[car.Colors.Find(item => item.Selected).ColorIndex];
        _playerCar.ChangeColor(color.Color, color.GetTexture);
        Utilities.GetAllCarAbilitiesAmounts(car, out power, out handling, out braking, out capacity);
        _playerCar.SetAbilities(power, handling, braking, capacity, carData.ForbiddenCapacityCount);
        _startZ = _playerCar.transform.position.z;
        // A story level's scenario starts once the scene's objects have started.
        CarScenarioManager scenario = _playerCar.GetComponent<CarScenarioManager>();
        if (scenario != null)
            scenario.Invoke("Init", 0);
        if (Achievements.Instance != null)
            Achievements.Instance.OnGameLevelLoaded();
    }

    void Update()
    {
        if (_playerCar != null && !GameEnded)
        {
            DistanceTraveled = Mathf.Max(DistanceTraveled, (_playerCar.transform.position.z - _startZ) / 1000f);
            if (Achievements.Instance != null)
            {
                Achievements.Instance.Distance = DistanceTraveled;
                Achievements.Instance.NearMiss = TotalNearMiss;
                Achievements.Instance.DodgeTruck = TotalDodgeTrucks;
            }
        }
    }

    /// <summary>
    /// The kind of car the cars panel lists when the main menu opens on it.
    /// </summary>
    public CarDataView.PlayerCarType CarsPanelTargetType;

    /// <summary>
    /// True until the player has played a level, other than the tutorial level, in this session.
    /// </summary>
    public bool NotPlayedYet = true;

    /// <summary>
    /// Offers the endless mode to a player who has come far enough in the story.
    /// </summary>
    public static void ShowEndlessModeOffer()
    {
        EzMessageBox.Show(Localization.Get("TUTORIAL_PLAY_ENDLESS"));
    }

    public static GameManager Instance
    {
        get
        {
            if (instance == null)
                new GameObject("GameManager").AddComponent<GameManager>();
            return instance;
        }
    }

    /// <summary>
    /// The player's id on this device and the key of the save file: made on the first read and
    /// kept from then on.
    /// </summary>
    public string UserName
    {
        get
        {
            if (!PlayerPrefs.HasKey(UserNameKey))
            {
                PlayerPrefs.SetString(UserNameKey, Guid.NewGuid().ToString("N"));
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetString(UserNameKey);
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }
}
