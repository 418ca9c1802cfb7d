using UnityEngine;

/// <summary>
/// The in-game HUD: the controls, the displays, and the alarm icon over the lane a car is coming
/// on.
/// </summary>
public class HUDPanel : MonoBehaviour
{
    public static HUDPanel Instance;

    public HUDInput HudInput;
    public HUDDisplay HudDisplay;
    public TutorialPopUp TutorialPopup;
    public UISprite AlarmSprite;
    /// <summary>
    /// HUD units per world unit across the road, to put the alarm over its lane.
    /// </summary>
    public float AlarmLaneScale = 40;

    void Awake()
    {
        Instance = this;
        AlarmSprite.gameObject.SetActive(false);
    }

    public void ShowAlarm(float laneX, string spriteName, float duration, Color color)
    {
        AlarmSprite.spriteName = spriteName;
        AlarmSprite.color = color;
        Vector3 position = AlarmSprite.transform.localPosition;
        position.x = laneX * AlarmLaneScale;
        AlarmSprite.transform.localPosition = position;
        AlarmSprite.gameObject.SetActive(true);
        CancelInvoke("HideAlarm");
        Invoke("HideAlarm", duration);
    }

    public void HideAlarm()
    {
        AlarmSprite.gameObject.SetActive(false);
    }
}
