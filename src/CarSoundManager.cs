using UnityEngine;

/// <summary>
/// The car's engine sound: it loops while the car drives and its pitch rises with the speed.
/// </summary>
public class CarSoundManager : MonoBehaviour
{
    public AudioSource EngineSource;
    public float MinPitch = 0.8f;
    public float MaxPitch = 1.6f;

    private CarMove _carMove;

    public AudioClip EngineSound
    {
        get { return EngineSource.clip; }
        set
        {
            EngineSource.clip = value;
            EngineSource.Play();
        }
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        _carMove = GetComponent<CarMove>();
        EngineSource.loop = true;
        EngineSource.Play();
    }

    void Update()
    {
        EngineSource.pitch = Mathf.Lerp(MinPitch, MaxPitch, _carMove.CurrentPercentOfSpeed);
    }
}
