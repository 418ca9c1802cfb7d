/*
 * Makes a physics prop react to collisions: depending on its DamageType, a hit launches it upward
 * with a force or flattens it, and a back hit crashes its TrafficAI instead. Hits are handled only
 * while the prop counts as visible. OnCollisionEnter first checks for a forward hit from the
 * Player or Opponent layer, then applies mask-based damage that disables the listed components.
 * The DestroyMe coroutine finishes both launch and crush by switching off physics and animation.
 * Reset undoes this so the prop can be used again, restoring the rigidbody constraints captured in
 * Awake.
 */
using System.Collections;
using UnityEngine;

public class DamageOnHit : MonoBehaviour
{
    public enum DamageType
    {
        Thrownoff,
        Crush
    }

    /// <summary>
    /// Collisions with these layers disable the listed components and apply the damage for the
    /// chosen type; the Thrownoff launch for Player and Opponent hits is checked before this mask
    /// and does not depend on it.
    /// </summary>
    public LayerMask Mask;
    public DamageType type;
    private Rigidbody _myRigidBody;
    private Collider _myCollider;
    private Animation _myAnimation;

    public Component[] ComponentsToDisableOnHit;

    public Transform ForcePosition;

    public PlaySFX DamageSound;

    private TrafficAI _trafficAI;

    /// <summary>
    /// Captured in Awake and restored by Reset, because launching sets the constraints to None.
    /// </summary>
    private RigidbodyConstraints FirstRigidbodyConstraints;

    private GameObject _lastCollidedObject;

    private ComponentControllerOnVisible _checkVisible;
    /// <summary>
    /// Set when an object on the Player or Opponent layer enters contact and cleared by
    /// OnCollisionExit for those layers, so it stays true while that contact lasts.
    /// </summary>
    private bool _collidedWithPlayer;

    void Awake()
    {
        _myRigidBody = GetComponent<Rigidbody>();
        _myAnimation = GetComponentInChildren<Animation>();
        _checkVisible = GetComponentInChildren<ComponentControllerOnVisible>();
        // Keeps the last non-trigger collider found on this object, so trigger colliders are never
        // used for bounds or disabling.
        foreach (var ownCollider in GetComponents<Collider>())
        {
            if (!ownCollider.isTrigger)
            {
                _myCollider = ownCollider;
            }
        }

        _trafficAI = GetComponent<TrafficAI>();

        if (ForcePosition == null)
        {
            ForcePosition = transform;
        }

        if (_myRigidBody != null)
        {
            FirstRigidbodyConstraints = _myRigidBody.constraints;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // Hits are ignored while the visibility component reports not visible; without that
        // component every hit is handled.
        if (_checkVisible != null)
        {
            if (!_checkVisible.IsVisible)
            {
                return;
            }
        }

        // Scaled collider size passed to ReturnCollisionDirection; a size of (2, 1.5, 4) gives
        // (0.3, 0.225, 0.6).
        Vector3 bounds = _myCollider.bounds.size * .15f;
        if (type == DamageType.Thrownoff)
        {
            if (_myRigidBody != null)
            {
                if (col.gameObject.layer == LayerMask.NameToLayer("Player") ||
                    col.gameObject.layer == LayerMask.NameToLayer("Opponent"))
                {
                    _collidedWithPlayer = true;
                }

                var forward = Utilities.ReturnCollisionDirection(transform, col, bounds) ==
                              Utilities.HitDirection.Forward;
                if (_collidedWithPlayer)
                {
                    if (forward)
                    {
                        var enemyRb = col.transform.GetComponent<Rigidbody>();
                        // Fallback speed used when the hitter has no Rigidbody; otherwise its
                        // world z velocity is used, which can be negative.
                        float enemyVelocity = 30f;
                        if (enemyRb != null)
                        {
                            enemyVelocity = enemyRb.velocity.z;
                        }

                        _myRigidBody.constraints = RigidbodyConstraints.None;
                        var dif = transform.position.x - col.transform.position.x;
                        // The x push grows with the sideways offset from the hitter and points
                        // away from it. For dif = 2 and speed 30 the force is (2000, 600, 600),
                        // applied at ForcePosition so the prop also spins.
                        _myRigidBody.AddForceAtPosition(
                            new Vector3(1000f * dif, 20f * enemyVelocity, 20f * enemyVelocity),
                            ForcePosition.position);
                        StartCoroutine(DestroyMe(true));
                        // Returning here skips the mask handling, so the listed components and
                        // TrafficAI stay enabled on this path.
                        return;
                    }
                }
            }
        }

        if (Utilities.CheckLayerInLayerMask(col.gameObject.layer, Mask))
        {
            // Entries that are neither a MonoBehaviour nor a Collider are left unchanged.
            if (ComponentsToDisableOnHit.Length > 0)
            {
                foreach (var componentToDisableOnHit in ComponentsToDisableOnHit)
                {
                    var behaviour = componentToDisableOnHit as MonoBehaviour;
                    if (behaviour != null)
                    {
                        behaviour.enabled = false;
                    }
                    else
                    {
                        var colliderToDisable = componentToDisableOnHit as Collider;
                        if (colliderToDisable != null)
                        {
                            colliderToDisable.enabled = false;
                        }
                    }
                }
            }

            if (_trafficAI != null)
            {
                _trafficAI.enabled = false;
            }

            if (type == DamageType.Thrownoff)
            {
                var enemyRb = col.transform.GetComponent<Rigidbody>();
                float enemyVelocity = 30f;
                if (enemyRb != null)
                {
                    enemyVelocity = enemyRb.velocity.z;
                }

                var hitdir = Utilities.ReturnCollisionDirection(transform, col, bounds);
                // A hit from behind calls Crash on TrafficAI and does not launch the prop.
                if (hitdir == Utilities.HitDirection.Back)
                {
                    if (GetComponent<TrafficAI>())
                    {
                        GetComponent<TrafficAI>().Crash(true);
                    }

                    _lastCollidedObject = col.gameObject;
                }
                else
                {
                    _myRigidBody.constraints = RigidbodyConstraints.None;
                    var dif = transform.position.x - col.transform.position.x;
                    _myRigidBody.AddForceAtPosition(
                        new Vector3(1000f * dif, 20f * enemyVelocity, 20f * enemyVelocity),
                        ForcePosition.position);
                    StartCoroutine(DestroyMe(true));
                }

                // The GameManager accident counter goes up only when the hitter carries a
                // PlayerCar component.
                if (col.gameObject.GetComponent<PlayerCar>())
                {
                    GameManager.Instance.TotalAccidentTimes++;
                }
            }

            if (type == DamageType.Crush)
            {
                Crush();
            }

            if (DamageSound != null)
            {
                DamageSound.Play(1);
            }
        }
    }

    /// <summary>
    /// DestroyMe without rising runs through to its end within this call, so the collider, body and
    /// animation are off at once. Meanwhile the scale moves toward a flat shape, for example from
    /// (1, 1, 1) to (1.1, 0.1, 1.1), with 2 passed to the lerp routine.
    /// </summary>
    public void Crush()
    {
        StartCoroutine(DestroyMe());
        var newScale = transform.localScale;
        newScale.x *= 1.1f;
        newScale.y *= .1f;
        newScale.z *= 1.1f;
        StartCoroutine(Utilities.LerpLocalScaleRoutine(transform, newScale, 2));
        _myCollider.enabled = false;
        if (_trafficAI != null)
        {
            _trafficAI.enabled = false;
        }
    }

    void OnCollisionExit(Collision col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("Player") ||
            col.gameObject.layer == LayerMask.NameToLayer("Opponent"))
        {
            _collidedWithPlayer = false;
        }
    }

    /// <summary>
    /// Stops every coroutine first, so a running rise or scale lerp cannot overwrite the reset
    /// values. It then grounds the prop at y 0, zeroes its rotation, sets the scale to one
    /// regardless of the scale it started with, and re-enables the collider, animation and
    /// TrafficAI.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();
        Vector3 tempPos = transform.position;
        tempPos.y = 0f;
        transform.position = tempPos;

        if (_myRigidBody != null)
        {
            _myRigidBody.WakeUp();
        }

        if (_myCollider != null)
        {
            _myCollider.enabled = true;
        }

        if (_myAnimation != null)
        {
            _myAnimation.enabled = true;
        }

        _lastCollidedObject = null;
        transform.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;

        if (_myCollider != null)
        {
            _myCollider.enabled = true;
        }

        if (_myRigidBody != null)
        {
            _myRigidBody.constraints = FirstRigidbodyConstraints;
        }

        if (_trafficAI != null)
        {
            _trafficAI.enabled = true;
        }
    }

    /// <summary>
    /// With goingUp, the prop rises 10 units per second, scaled by frame time, until y reaches 10;
    /// from y 0 that takes about one second. It then turns off the collider, sleeps the body and
    /// disables the animation, without destroying the GameObject.
    /// </summary>
    IEnumerator DestroyMe(bool goingUp = false)
    {
        if (goingUp)
        {
            while (transform.position.y < 10f)
            {
                var pos = transform.position;
                pos.y += 10 * Time.deltaTime;
                transform.position = pos;
                yield return null;
            }
        }

        if (_myCollider != null)
        {
            _myCollider.enabled = false;
        }

        if (_myRigidBody != null)
        {
            _myRigidBody.Sleep();
        }

        if (_myAnimation != null)
        {
            _myAnimation.enabled = false;
        }
    }
}
