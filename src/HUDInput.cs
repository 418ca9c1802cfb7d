using UnityEngine;

/// <summary>
/// The HUD's controls: gas, brake, and steer by the left and right buttons, by tilting the phone
/// or by touching either half of the screen, as the settings say; and the pause button. The
/// buttons call the Press and Release methods through their GameControlsEvents. The markers are
/// the spots the tutorials point at.
/// </summary>
public class HUDInput : MonoBehaviour
{
    public GameObject GasButton;
    public GameObject BrakeButton;
    public GameObject LeftSteerButton;
    public GameObject RightSteerButton;
    public GameObject PauseButton;
    public GameObject PausePanel;
    public UIWidget SelectSprite;
    public UIWidget CurrentGasSprite;
    public UIWidget CurrentGasPointer;
    public UIWidget CurrentBrakeSprite;
    public UIWidget CurrentBrakePointer;
    public UIWidget LBM_SteerMarkerLeft;
    public UIWidget LBM_SteerMarkerRight;
    /// <summary>
    /// Full steer at this much sideways tilt.
    /// </summary>
    public float FullTilt = 0.5f;

    private bool _gas;
    private bool _left;
    private bool _right;

    public bool Brake { get; private set; }

    /// <summary>
    /// With automatic acceleration the gas is always on.
    /// </summary>
    public bool Gas
    {
        get { return GameSettings.Data.AccerationType == AccelerationType.Auto || _gas; }
    }

    public float Steer
    {
        get
        {
            switch (GameSettings.Data.SteeringType)
            {
                case SteeringType.Tilt:
                    return Mathf.Clamp(Input.acceleration.x / FullTilt, -1, 1);
                case SteeringType.Touch:
                    float steer = 0;
                    foreach (Touch touch in Input.touches)
                        steer += touch.position.x < Screen.width / 2f ? -1 : 1;
                    return Mathf.Clamp(steer, -1, 1);
                default:
                    return (_right ? 1 : 0) - (_left ? 1 : 0);
            }
        }
    }

    void Start()
    {
        GasButton.SetActive(GameSettings.Data.AccerationType == AccelerationType.Manual);
        bool buttons = GameSettings.Data.SteeringType == SteeringType.Button;
        LeftSteerButton.SetActive(buttons);
        RightSteerButton.SetActive(buttons);
        PausePanel.SetActive(false);
    }

    public void GasPress() { _gas = true; }
    public void GasRelease() { _gas = false; }
    public void BrakePress() { Brake = true; }
    public void BrakeRelease() { Brake = false; }
    public void LeftPress() { _left = true; }
    public void LeftRelease() { _left = false; }
    public void RightPress() { _right = true; }
    public void RightRelease() { _right = false; }

    /// <summary>
    /// A control switched off lets go of what it held.
    /// </summary>
    public void SetBrakeActive(bool state)
    {
        BrakeButton.SetActive(state);
        Brake &= state;
    }

    public void SetLeftSteerActive(bool state)
    {
        LeftSteerButton.SetActive(state);
        _left &= state;
    }

    public void SetRightSteerActive(bool state)
    {
        RightSteerButton.SetActive(state);
        _right &= state;
    }

    public void PauseButtonSetState(bool state)
    {
        PauseButton.SetActive(state);
    }

    public void OnPauseClick()
    {
        GameManager.Instance.Pause();
        PausePanel.SetActive(true);
    }

    public void OnResumeClick()
    {
        PausePanel.SetActive(false);
        GameManager.Instance.Resume();
    }
}
