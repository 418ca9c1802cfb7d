using UnityEngine;

/// <summary>
/// The player's car: its abilities, the point the camera follows, and the damage it takes when it
/// hits something on the DamageLayers, with a wanted star for a crash with traffic.
/// </summary>
public class PlayerCar : MonoBehaviour
{
    public Renderer BodyRenderer;
    public Transform CameraTarget;
    /// <summary>
    /// Where the selected car's body is placed.
    /// </summary>
    public Transform Body;
    public LayerMask DamageLayers;
    /// <summary>
    /// How hard the camera shakes when the car is hit.
    /// </summary>
    public float HitShake = 1f;
    /// <summary>
    /// A crash with traffic gives the car a wanted star, up to MaxWantedLevel; one goes again
    /// after WantedStarDuration seconds without a new crash.
    /// </summary>
    public int MaxWantedLevel = 3;
    public float WantedStarDuration = 20f;

    private int _wantedLevel;

    /// <summary>
    /// The abilities, set in the inspector for a car that the game does not set them on.
    /// </summary>
    [field: SerializeField] public int Power { get; private set; }
    [field: SerializeField] public int Handling { get; private set; }
    [field: SerializeField] public int Braking { get; private set; }
    [field: SerializeField] public int Capacity { get; private set; }
    [field: SerializeField] public int ForbiddenCapacity { get; private set; }

    public void SetAbilities(int power, int handling, int braking, int capacity, int forbiddenCapacity)
    {
        Power = power;
        Handling = handling;
        Braking = braking;
        Capacity = capacity;
        ForbiddenCapacity = forbiddenCapacity;
    }

    public void ChangeCameraTargetTweener(CameraZoomoutTarget target)
    {
        CameraTarget.GetComponent<CameraTargetReposition>().ChangeTweener(target);
    }

    public void ShakeCamera(float scale)
    {
        FindObjectOfType<CameraFixed>().Shake(scale);
    }

    /// <summary>
    /// Puts a wrecked car back on the road, standing, to drive on.
    /// </summary>
    public void RestoreCar()
    {
        GetComponent<CarAnimationManager>().Reset();
        CarMove carMove = GetComponent<CarMove>();
        carMove.CurrentPercentOfSpeed = 0;
        carMove.enabled = true;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (GameManager.Instance.GameEnded || !Utilities.CheckLayerInLayerMask(collision.gameObject.layer, DamageLayers))
            return;
        ShakeCamera(HitShake);
        GameManager.Instance.CurrentHealth--;
        if (collision.gameObject.layer == LayerMask.NameToLayer("Traffic"))
            SetWantedLevel(Mathf.Min(_wantedLevel + 1, MaxWantedLevel));
    }

    void SetWantedLevel(int level)
    {
        GameManager.Instance.ChangeWantedLevel(_wantedLevel, level);
        _wantedLevel = level;
        CancelInvoke("LoseWantedStar");
        if (level > 0)
            Invoke("LoseWantedStar", WantedStarDuration);
    }

    void LoseWantedStar()
    {
        SetWantedLevel(_wantedLevel - 1);
    }

    /// <summary>
    /// Paints the body with a colour and the colour's texture.
    /// </summary>
    public void ChangeColor(Color color, Texture texture)
    {
        BodyRenderer.material.color = color;
        BodyRenderer.material.mainTexture = texture;
    }
}
