/*
 * Runs the paused countdown offer to continue a lost run, paid with a video ad or a rising gem
 * price. Each Show variant records why the run ended, fills labels and buttons, and then calls
 * StartMessage, either at once or after 2 s. StartMessage pauses the game and starts a
 * Duration-second countdown, which Update draws on TimeSlider. Reaching zero calls Close, which
 * ends the game as failed. Restore instead repairs the recorded cause and resumes play.
 */
using System.Collections.Generic;
using System.Linq;
using ZenvoTor.Advertisment;
using UnityEngine;

// This class holds the code for the message that offers the player
// to continue the game after losing

public class RestoreGameMessage : MonoBehaviour
{
    public UILabel MessageLabel;
    public UILabel LostReasonLabel;
    public UIButton RestoreWithGemButton;
    public UILabel RestoreWithGemLabel;
    public UIButton RestoreWithVideoButton;
    public UIWidget CenterPosition;
    public UIWidget RightPosition;
    public UIWidget LeftPosition;
    public UISlider TimeSlider;
    /// <summary>
    /// Countdown length in seconds of unscaled time. Update divides by it, so it must be nonzero.
    /// </summary>
    public int Duration = 5;
    public UISprite ReasonSprite;
    public UILabel OnContinueMsgLabel;

    /// <summary>
    /// Set by the first Awake; any later instance logs an error and leaves it unchanged.
    /// </summary>
    public static RestoreGameMessage Instance;

    private CarScenarioManager _carScenarioManager;
    private PlayerCar _playerCar;
    private float _startTime;
    /// <summary>
    /// The gem price is 2 times this value, and each gem restore raises it by one, so prices go 2,
    /// 4, 6 over one instance's life.
    /// </summary>
    private int _restoreWithGemMultiplier = 1;
    private float _currentRemainedTime;
    private EndGameReason _endGameReason;
    /// <summary>
    /// At most one of these three flags is true, set by the matching Show method. Restore picks its
    /// branch from them, and Show(reason) clears all three.
    /// </summary>
    private bool _timeExpired;
    private bool _runOutOfHealth;
    private bool _runOutOfFuel;
    /// <summary>
    /// Once true, later Show(reason) calls offer only the gem button.
    /// </summary>
    private bool _restoredByVideo;

    // This variable indicates that the message has been started in the current level
    // If the player restores or the game ends it is reset
    public bool IsShowing {get; private set;}

    // This variable indicates that the player is still seeing the restore message
    // When the player close the message it will be false
    public static bool ShowingMessage;

    /// <summary>
    /// True while a video ad is pending. Update keeps moving _startTime forward, so the countdown
    /// freezes and then starts again from full once OnAdResult clears this.
    /// </summary>
    private bool _stopTime;

    private const float StartMessageDelay = 2f;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogError("There is more than one instance of the RestoreGameMessage.");
        }
        // Requires an object tagged Player that carries both CarScenarioManager and PlayerCar.
        var userCar = GameObject.FindWithTag("Player");
        _carScenarioManager = userCar.GetComponent<CarScenarioManager>();
        _playerCar = userCar.GetComponent<PlayerCar>();

        ShowingMessage = false;
        IsShowing = false;
        // Starts hidden. StartMessage activates it, and that also lets Update run.
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (_stopTime)
        {
            _startTime = Time.unscaledTime;
            return;
        }
        // Example with Duration 5: two seconds after StartMessage the remaining time is 3 and the
        // slider shows 0.6; at five seconds Close runs.
        _currentRemainedTime = Duration - (Time.unscaledTime - _startTime);
        if (_currentRemainedTime <= 0)
        {
            // Close deactivates this object, so Update stops and Close does not run again on the
            // next frame.
            Close();
        }
        if (_currentRemainedTime > 0)
        {
            TimeSlider.value = _currentRemainedTime / Duration;
        }
        else
        {
            TimeSlider.value = 0;
        }
    }

    public void Show(EndGameReason reason)
    {
        IsShowing = true;
        _timeExpired = false;
        _runOutOfHealth = false;
        _runOutOfFuel = false;
        _endGameReason = reason;

        LostReasonLabel.text = GameManager.GetTitleFromEndGameReason((_endGameReason));
        ReasonSprite.spriteName = GameManager.GetSpriteNameFromEndGameReason(_endGameReason);

        GameManager.Instance.GameRestoreShowed = true;

        // Runs shorter than one distance unit, and any run with an active in-game tutorial, skip
        // the offer and end at once.
        if (GameManager.Instance.DistanceTraveled < 1.0f || InGameTutorialController.Instance != null)
        {
            Close();
            return;
        }

        OnContinueMsgLabel.text = string.Empty;

        // Before any video restore, the video button is offered, plus the gem button if
        // affordable, and the message opens after StartMessageDelay.
        if (!_restoredByVideo)
        {
            VideoAdController.SetCurrentZone(VideoAdZone.saveMe);
            VideoAdController.RefreshAvailability(null);

            ChooseButtons();
            Invoke("StartMessage", StartMessageDelay);
        }
        else
        {
            // After a video restore only gems are offered; if the player cannot afford them the
            // game simply ends.
            if (UserResource.Instance.GemCount >= 2 * _restoreWithGemMultiplier)
            {
                MessageLabel.text = Localization.Get("CONTINUE_WITH_GEM_MESSAGE");
                RestoreWithGemButton.gameObject.SetActive(true);
                RestoreWithGemLabel.text = (2 * _restoreWithGemMultiplier).ToString();
            }
            else
            {
                Close();
                return;
            }

            RestoreWithVideoButton.gameObject.SetActive(false);

            RestoreWithGemButton.gameObject.SetActive(true);
            RestoreWithGemButton.transform.parent = CenterPosition.transform;
            RestoreWithGemButton.transform.localPosition = Vector3.zero;
            StartMessage();
        }
    }

    /// <summary>
    /// The video button is always shown. The gem button and its message text appear only when
    /// GemCount covers 2 times the multiplier. Example: multiplier 2 with 3 gems leaves the video
    /// button alone in the centre.
    /// </summary>
    private void ChooseButtons()
    {
        var showGem = false;
        MessageLabel.text = Localization.Get("CONTINUE_WITH_VIDEO_AD_MESSAGE");
        RestoreWithVideoButton.gameObject.SetActive(true);
        if (UserResource.Instance.GemCount >= 2 * _restoreWithGemMultiplier)
        {
            showGem = true;
            MessageLabel.text = Localization.Get("CONTINUE_WITH_GEM_MESSAGE");
            RestoreWithGemButton.gameObject.SetActive(true);
            RestoreWithGemLabel.text = (2 * _restoreWithGemMultiplier).ToString();
        }

        RestoreWithVideoButton.gameObject.SetActive(true);
        // Hides the gem button when it is unaffordable, since it may still be active from an
        // earlier showing.
        RestoreWithGemButton.gameObject.SetActive(showGem);

        if (showGem)
        {
            RestoreWithVideoButton.transform.parent = LeftPosition.transform;
            RestoreWithVideoButton.transform.localPosition = Vector3.zero;
            RestoreWithGemButton.transform.parent = RightPosition.transform;
            RestoreWithGemButton.transform.localPosition = Vector3.zero;
        }
        else
        {
            RestoreWithVideoButton.transform.parent = CenterPosition.transform;
            RestoreWithVideoButton.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Unlike the health and fuel variants, this opens the message at once without
    /// StartMessageDelay.
    /// </summary>
    public void ShowTimeExpired()
    {
        _timeExpired = true;
        _runOutOfHealth = false;
        _runOutOfFuel = false;
        _endGameReason = EndGameReason.TimeExpired;

        LostReasonLabel.text = GameManager.GetTitleFromEndGameReason((_endGameReason));
        ReasonSprite.spriteName = GameManager.GetSpriteNameFromEndGameReason(_endGameReason);

        GameManager.Instance.GameRestoreShowed = true;

        MessageLabel.text = Localization.Get("DO_YOU_WANNA_CONTINUE");
        OnContinueMsgLabel.text = Localization.Get("CONTINUE_EXTRA_SECONDS");
        ChooseButtons();
        StartMessage();
    }

    public void ShowRunOutOfHealth()
    {
        _runOutOfHealth = true;
        _runOutOfFuel = false;
        _timeExpired = false;
        _endGameReason = EndGameReason.Wrecked;

        LostReasonLabel.text = GameManager.GetTitleFromEndGameReason((_endGameReason));
        ReasonSprite.spriteName = GameManager.GetSpriteNameFromEndGameReason(_endGameReason);

        GameManager.Instance.GameRestoreShowed = true;

        MessageLabel.text = Localization.Get("DO_YOU_WANNA_CONTINUE");
        OnContinueMsgLabel.text = Localization.Get("AN_EXTRA_LIVE");
        ChooseButtons();
        Invoke("StartMessage", StartMessageDelay);
    }

    public void ShowRunOutOfFuel()
    {
        _runOutOfFuel = true;
        _runOutOfHealth = false;
        _timeExpired = false;
        _endGameReason = EndGameReason.RunOutOfFuel;

        LostReasonLabel.text = GameManager.GetTitleFromEndGameReason((_endGameReason));
        ReasonSprite.spriteName = GameManager.GetSpriteNameFromEndGameReason(_endGameReason);

        GameManager.Instance.GameRestoreShowed = true;

        MessageLabel.text = Localization.Get("DO_YOU_WANNA_CONTINUE");
        OnContinueMsgLabel.text = Localization.Get("YOUR_FUEL_TANK_WILL_FILLED");
        ChooseButtons();
        Invoke("StartMessage", StartMessageDelay);
    }

    /// <summary>
    /// Update measures the countdown with unscaled time, so it keeps counting even if Pause stops
    /// scaled time.
    /// </summary>
    private void StartMessage()
    {
        GameManager.Instance.Pause();
        _startTime = Time.unscaledTime;
        gameObject.SetActive(true);
        ShowingMessage = true;
    }

    public void Close()
    {
        // Ends the run as failed with the recorded reason, then resumes the game and clears both
        // showing flags.
        GameManager.Instance.EndGame(true, _endGameReason, true, StoryLevelStatus.Failed);
        GameManager.Instance.Resume();
        ShowingMessage = false;
        IsShowing = false;
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

    public void Restore()
    {
        if (_timeExpired)
        {
            GameManager.Instance.UsedEasyMaker = true;
            HUDPanel.Instance.HudDisplay.ClearInfo();
            // StartStepTime becomes now + 5 − TimeLimit, so StartStepTime + TimeLimit falls 5 s
            // from now. With TimeLimit 30 at time 100 it becomes 75.
            _carScenarioManager.StartStepTime = Time.time + 5.0f - _carScenarioManager.CurrentProgressStep.TimeLimit;
            _carScenarioManager.IsTimeExpired = false;
        }
        else if (_runOutOfHealth)
        {
            GameManager.Instance.UsedEasyMaker = true;
            HUDPanel.Instance.HudDisplay.ClearInfo();
            _playerCar.RestoreCar();
        }
        else if (_runOutOfFuel)
        {
            GameManager.Instance.UsedEasyMaker = true;
            HUDPanel.Instance.HudDisplay.ClearInfo();
            _playerCar.RestoreCar();
            _playerCar.GetComponent<CarFuelManager>().CurrentFuel = 100;
        }
        else
        {
            HUDPanel.Instance.HudDisplay.ClearInfo();
            var currentPlayerCar = FindObjectOfType<PlayerCar>();
            currentPlayerCar.RestoreCar();
            currentPlayerCar.GetComponent<CarFuelManager>().CurrentFuel = 100;
        }

        GameManager.Instance.Resume();
        // Every restore leaves at least 1 health.
        GameManager.Instance.CurrentHealth = Mathf.Max(GameManager.Instance.CurrentHealth, 1);
        ShowingMessage = false;
        IsShowing = false;
        gameObject.SetActive(false);
    }

    public void OnAdsClick()
    {
        // Freezes the countdown until OnAdResult runs.
        _stopTime = true;
        CommonPanel.Instance.ShowLoadingSprite();
        VideoAdController.ShowVideoAdUnskippable(OnAdResult);
    }

    public void OnGemClick()
    {
        if (UserResource.Instance.GemCount >= 2 * _restoreWithGemMultiplier)
        {
            // Example: at multiplier 1 this takes 2 gems and raises the next price to 4. With too
            // few gems the click does nothing.
            UserResource.Instance.GemCount -= (safeInt) (2 * _restoreWithGemMultiplier);
            _restoreWithGemMultiplier++;
            Restore();
        }
    }

    private void WatchedTheAd()
    {
        // Set before Restore so that the next Show(reason) offers gems only.
        _restoredByVideo = true;
        Restore();
        if (AnalyticsIntegration.Instance != null)
        {
            AnalyticsIntegration.Instance.LogCustomEvent("VideoAd", new Dictionary<string, object>() { { "Context", "Continue-Game"} });
        }
    }

    /// <summary>
    /// Every result clears _stopTime. Results other than the three handled here just resume the
    /// countdown with no message shown.
    /// </summary>
    private void OnAdResult(VideoAdResult result, string message)
    {
        CommonPanel.Instance.HideLoadingSprite();
        _stopTime = false;
        if (result == VideoAdResult.WatchedAd)
        {
            WatchedTheAd();
        }
        else if (result == VideoAdResult.Unavailable)
        {
            AndroidHelper.Instance.Toast(Localization.Get("NO_ADD_AVAILABLE"));
        }
        else if (result == VideoAdResult.NoInternet)
        {
            AndroidHelper.Instance.Toast(Localization.Get("NOINTERNETACCESS"));
        }
    }
}
