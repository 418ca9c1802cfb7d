using System;
using UnityEngine;

/// <summary>
/// The HUD's displays: speed, fuel, health, coins, the level timer, a line of info, the helper
/// arrow and the wanted stars (the children of WantedStarRoot).
/// </summary>
public class HUDDisplay : MonoBehaviour
{
    public enum InfoType
    {
        Identity,
        Bad
    }

    public UILabel SpeedLabel;
    public UISprite FuelMeterSprite;
    public UIWidget FuelHandPointer;
    public UIWidget LivePointer;
    public UISlider BoxCountSlider;
    public UIWidget BoxCountPointer;
    public UISprite[] Hearts;
    public UILabel CoinLabel;
    public UILabel CoinIncreaseLabel;
    public UITimer Timer;
    /// <summary>
    /// The duties of a story level's steps, a page each; in an endless game, the missions.
    /// </summary>
    public UIDutyPageList DutyPageList;
    public UILabel InfoLabel;
    public Color IdentityColor = Color.white;
    public Color BadColor = Color.red;
    public float InfoDuration = 3;
    public GameObject HelperArrow;
    public Transform WantedStarRoot;
    public Action OnGiveWantedStar = () => { };

    private CarMove _carMove;
    private CarFuelManager _fuelManager;
    private int _wantedStars;
    private MissionStatus[] _missions = new MissionStatus[0];

    void Start()
    {
        GameObject player = GameObject.FindWithTag("Player");
        _carMove = player.GetComponent<CarMove>();
        _fuelManager = player.GetComponent<CarFuelManager>();
        GameManager.Instance.OnWantedLevelChanged += ShowWantedStars;
        ShowWantedStars(0);
        ClearInfo();
        HideHelperArrow();
        UpdateCoin();
        if (GameManager.Instance.GameMode == GameMode.Endless)
            ShowMissions();
    }

    /// <summary>
    /// An endless game starts paused on its missions' box, and its duty page counts them.
    /// </summary>
    void ShowMissions()
    {
        _missions = new MissionController().Data.GetCurrentMissions();
        DutyPageList.Init(_missions);
        GameManager.Instance.Pause();
        EzDutyMessageBox.Show(_missions, GameManager.Instance.GetGameModeDesc(), Localization.Get("MISSION_MESSAGE"), GameManager.Instance.GetGameModeTitle())
            .OnResult = button => GameManager.Instance.Resume();
    }

    void OnDestroy()
    {
        GameManager.Instance.OnWantedLevelChanged -= ShowWantedStars;
    }

    void Update()
    {
        SpeedLabel.text = ((int)_carMove.FakeSpeedInKm).ToString();
        FuelMeterSprite.fillAmount = _fuelManager.CurrentFuel / 100f;
        for (int i = 0; i < Hearts.Length; i++)
            Hearts[i].gameObject.SetActive(i < GameManager.Instance.CurrentHealth);
        // The fruit missions are counted as the fruit is loaded and sold.
        foreach (MissionStatus mission in _missions)
            if (mission.MissionType != MissionType.Fruit)
                DutyPageList.UpdateDuty(mission.MissionType, mission.GetCurrentAmount());
    }

    public void UpdateCoin()
    {
        CoinLabel.text = ((int)GameManager.Instance.InGameCoin).ToString();
    }

    public void ShowCoinIncreaseAnimation(int count)
    {
        CoinIncreaseLabel.text = "+" + count;
        foreach (UITweener tween in CoinIncreaseLabel.GetComponents<UITweener>())
        {
            tween.tweenFactor = 0f;
            tween.PlayForward();
        }
    }

    public void UpdateTimer()
    {
        Timer.UpdateTimer();
    }

    public void UpdateTimer(float timeLeft)
    {
        Timer.UpdateTimer(timeLeft);
    }

    public void ShowTimeIncreaseAnimation(float seconds)
    {
        Timer.ShowIncreaseTime(seconds);
    }

    public void ResetTimerEffect()
    {
        Timer.Reset();
    }

    /// <summary>
    /// Shows a line of info, in red for bad news; with hideAfterAWhile it goes after InfoDuration
    /// seconds.
    /// </summary>
    public void ShowInfo(string text, bool hideAfterAWhile, InfoType type)
    {
        CancelInvoke("ClearInfo");
        InfoLabel.text = text;
        InfoLabel.color = type == InfoType.Bad ? BadColor : IdentityColor;
        InfoLabel.gameObject.SetActive(true);
        if (hideAfterAWhile)
            Invoke("ClearInfo", InfoDuration);
    }

    public void ClearInfo()
    {
        InfoLabel.text = string.Empty;
        InfoLabel.gameObject.SetActive(false);
    }

    public void ShowHelperArrow()
    {
        HelperArrow.SetActive(true);
    }

    public void HideHelperArrow()
    {
        HelperArrow.SetActive(false);
    }

    void ShowWantedStars(int count)
    {
        for (int i = 0; i < WantedStarRoot.childCount; i++)
            WantedStarRoot.GetChild(i).gameObject.SetActive(i < count);
        if (count > _wantedStars)
            OnGiveWantedStar();
        _wantedStars = count;
    }
}
