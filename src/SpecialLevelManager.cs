using UnityEngine;

/// <summary>
/// The clock of a special level: the car's time limit runs down on the HUD, pickups add time, and
/// the game ends when it runs out.
/// </summary>
public class SpecialLevelManager : MonoBehaviour
{
    public static SpecialLevelManager Instance;

    private float _timeLeft;

    void Awake()
    {
        if (!GameManager.Instance.IsSpecialLevel)
        {
            Destroy(this);
            return;
        }
        Instance = this;
        _timeLeft = CarDatabase.Instance.GetByCarName(GameManager.Instance.CurrentCarStatus.CarName).SpecialTimeLimit;
    }

    void Update()
    {
        if (GameManager.Instance.GameEnded)
            return;
        _timeLeft -= Time.deltaTime;
        HUDPanel.Instance.HudDisplay.UpdateTimer(Mathf.Max(_timeLeft, 0));
        if (_timeLeft <= 0)
            GameManager.Instance.EndGame(true, EndGameReason.TimeExpired, true);
    }

    public void IncreaseTime(int seconds)
    {
        _timeLeft += seconds;
        HUDPanel.Instance.HudDisplay.ShowTimeIncreaseAnimation(seconds);
    }
}
