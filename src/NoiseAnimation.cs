/*
 * Wobbles the object by easing its local rotation toward random tilts and back to level, with tilt
 * size and speed scaled by the player car's RealVelocity.
 */
using UnityEngine;

public class NoiseAnimation : MonoBehaviour
{

    Quaternion _swingRot;
    bool _direction;
    CarMove _carMove;

    void Awake()
    {
        _carMove = GameObject.FindWithTag("Player").GetComponent<CarMove>();
    }

    void Update()
    {
        float deltaTime = Time.deltaTime * (_carMove.RealVelocity * 0.5f);
        float MaxSwingAmount = 0;
        // The tilt is zero unless RealVelocity * 0.6 exceeds 20; for example, RealVelocity 50
        // gives 30, so the limit is 1.5 degrees on each axis.
        if (_carMove.RealVelocity * 0.6f > 20)
        {
            MaxSwingAmount = _carMove.RealVelocity * 0.6f * 0.05f;
        }

        if (_direction)
        {
            transform.localRotation = Quaternion.Lerp(transform.localRotation, _swingRot, deltaTime);
            // Unity's quaternion equality tolerates small differences, so the Lerp counts as
            // arrived once it is close enough.
            if (transform.localRotation == _swingRot)
            {
                _direction = false;
            }
        }
        else
        {
            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.identity, deltaTime);
            if (transform.localRotation == Quaternion.identity)
            {
                _direction = true;
                // A new random target is chosen only on return to level, using the limit from that
                // frame.
                _swingRot = Quaternion.Euler(UnityEngine.Random.Range(-MaxSwingAmount, MaxSwingAmount), 0, UnityEngine.Random.Range(-MaxSwingAmount, MaxSwingAmount));
            }
        }
    }

    public void SetAnimationActive(bool active)
    {
        transform.localRotation = Quaternion.identity;
        _direction = false;
        enabled = active;
    }
}
