/*
 * Traffic car built on TrafficAI that follows the Player-tagged object. Reset places and activates
 * it with a starting and target speed, and Update eases its speed toward the target. When its
 * visibility changes outside a window around the player, it is enabled or put to sleep, moved far
 * away and deactivated.
 */
using UnityEngine;

public class IncomingCarAI : TrafficAI
{
    private Transform _userCarTransform;

    private void Awake()
    {
        // The base class's Awake is called explicitly so TrafficAI setup still runs alongside this
        // lookup.
        base.Awake();

        // FindWithTag returns null when no active object has the Player tag, and reading
        // .transform would then throw, so the player must exist when this car awakes.
        _userCarTransform = GameObject.FindWithTag("Player").transform;
    }

    /// <summary>
    /// Speed starts at firstSpeed, the new minSpeed; Update then raises it toward targetSpeed.
    /// </summary>
    public void Reset(Vector3 pos, float firstSpeed, float targetSpeed)
    {
        minSpeed = firstSpeed;
        maxSpeed = targetSpeed;
        speed = minSpeed;

        transform.position = pos;

        gameObject.SetActive(true);
    }

    protected override void OnVisibleChange(bool visible)
    {
        base.OnVisibleChange(visible);

        if (GameManager.Instance.GameEnded)
            return;

        // Visibility changes are ignored while the car is between 50 units behind and 120 ahead of
        // the player on z. For example, with the player at z 1000, a car anywhere from 950 to 1120
        // stays as it is.
        if (transform.position.z <= _userCarTransform.position.z + 120f && transform.position.z >= _userCarTransform.position.z - 50f)
            return;
        
        var rb = GetComponent<Rigidbody>();

        // Disabling the component also stops Update from running while the car is hidden.
        enabled = visible;

        if (visible)        
            rb.WakeUp();        
        else
        {
            rb.Sleep();
            // Moves the car to a point whose three coordinates are the same random value between
            // -5000 and -50000, far from the road.
            transform.position = Vector3.one * Random.Range(-5000f, -50000f);
            Debug.Log(name + " was destroyed");
        }

        gameObject.SetActive(visible);
    }

    private void Update()
    {
        // Speed only changes while isInresponsive is true.
        if (!isInresponsive)
            return;

        // Below minSpeed the speed closes in on maxSpeed at rate 0.6 per second, and between
        // minSpeed and maxSpeed at 0.2. With dt 0.02, speed 10 and maxSpeed 20, the slower step
        // gives 10 + 10 × 0.004 = 10.04. Lerp moves a fraction of the remaining gap, so the speed
        // approaches maxSpeed without overshooting it.
        if (speed < minSpeed)
        {
            speed = Mathf.Lerp(speed, maxSpeed, Time.deltaTime * 0.6f);
        }
        else if (speed < maxSpeed)
        {
            speed = Mathf.Lerp(speed, maxSpeed, Time.deltaTime * 0.2f);
        }
    }
}
