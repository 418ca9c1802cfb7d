using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Collider), typeof(TrackObject))]
public class DamageObjectOnHit : MonoBehaviour
{
    public LayerMask LayersToCheck;
    public DamageType Type;
    public enum DamageType { Nothing, Destroy, BendToWall, DropToFront, ThrownOff };
    public ParticleSystem[] DamageParticles;

    private Collider _collider;
    private TrackObject _trackObject;
    private Vector3[] _particlePositions;

    private void Awake()
    {
        _collider = GetComponent<Collider>();
        _trackObject = GetComponent<TrackObject>();
        _trackObject.OnPlaced += Reset;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (Utilities.CheckLayerInLayerMask(col.gameObject.layer, LayersToCheck))
        {
            Damage();
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        if (Utilities.CheckLayerInLayerMask(col.gameObject.layer, LayersToCheck))
        {
            Damage();
        }
    }

    public void Reset()
    {
        // Cancels running damage motions so they cannot move the object after the reset, and with
        // them a hit's particle wait, so its particles go back and the collider is on again here.
        StopAllCoroutines();
        if (_particlePositions != null)
            AttachParticles(_particlePositions);
        _collider.enabled = true;
        StartCoroutine(ResetRoutine());
    }

    private IEnumerator ResetRoutine()
    {
        // Waits past the next physics step and one more frame before restoring the pose.
        yield return new WaitForFixedUpdate();
        yield return null;
        transform.localPosition = Vector3.zero;
        // Clears the x and z quaternion components to undo the tilt from bending or dropping.
        var rot = transform.localRotation;
        rot.x = 0;
        rot.z = 0;
        transform.localRotation = rot;
    }

    public void Damage()
    {
        StartCoroutine(PlayParticles());
        // Stays off until PlayParticles finishes or a reset, so repeated contacts do nothing.
        _collider.enabled = false;
        switch (Type)
        {
            case DamageType.Destroy:
                var track = this.GetComponent<TrackObject>();
                if (track != null)
                    track.Hide();
                break;

            case DamageType.DropToFront:
                StartCoroutine(DropToFrontRoutine());
                break;

            case DamageType.BendToWall:
                StartCoroutine(BendToWallRoutine());
                break;

            case DamageType.ThrownOff:
                // ThrownOff tilts and slides sideways at the same time.
                StartCoroutine(BendToWallRoutine());
                StartCoroutine(ThrownOffRoutine());
                break;
        }
    }

    private IEnumerator PlayParticles()
    {
        // Particles are unparented so they stay where the hit happened while the object moves or
        // hides. They are later put back at their saved local positions.
        var duration = 0f;
        var lastLocalPositions = _particlePositions = new Vector3[DamageParticles.Length];
        for (int i = 0; i < DamageParticles.Length; i++)
        {
            lastLocalPositions[i] = DamageParticles[i].transform.localPosition;

            DamageParticles[i].time = 0f;
            DamageParticles[i].Play();

            // The wait is the longest particle duration: 0.5 and 1.2 give 1.2 s. With no particles
            // it is 0.
            duration = Mathf.Max(duration, DamageParticles[i].duration);
        }
        DetachParticles();

        yield return new WaitForSeconds(duration); // Wait for some seconds

        AttachParticles(lastLocalPositions);

        yield return new WaitForSeconds(2.0f); // Wait for some seconds

        _collider.enabled = true;
    }

    private void DetachParticles()
    {
        foreach (var particle in DamageParticles)
        {
            particle.transform.parent = null;
        }
    }

    private void AttachParticles(Vector3[] lastLocalPositions)
    {
        for (int i = 0; i < DamageParticles.Length; i++)
        {
            DamageParticles[i].transform.parent = this.transform;
            DamageParticles[i].transform.localPosition = lastLocalPositions[i];
        }
    }

    private IEnumerator BendToWallRoutine()
    {
        // The side is judged by world x. Negative counts as left.
        var isLeftSide = this.transform.position.x < 0;
        var targetAngle = 0f;
        // Objects turned around, with y at 179 degrees or more, get the opposite tilt sign.
        if (this.transform.localEulerAngles.y < 179)
            targetAngle = this.transform.localEulerAngles.z + (!isLeftSide ? UnityEngine.Random.Range(-40f, -35) : UnityEngine.Random.Range(35f, 40));
        else
            targetAngle = this.transform.localEulerAngles.z + (!isLeftSide ? UnityEngine.Random.Range(35f, 40) : UnityEngine.Random.Range(-40, -35f));

        var currentAngle = this.transform.localEulerAngles.z;
        // The loop direction comes from the sign of the target, not from the current angle. The
        // lerp only nears the target, so the loop ends within a tenth of a degree of it.
        while (targetAngle > 0 ? currentAngle < targetAngle - 0.1f : currentAngle > targetAngle + 0.1f)
        {
            // Each frame closes deltaTime * 5 of the remaining gap.
            currentAngle = Mathf.LerpAngle(currentAngle, targetAngle, Time.deltaTime * 5);
            var euler = this.transform.localEulerAngles;
            euler.z = currentAngle;
            this.transform.localEulerAngles = euler;
            yield return null;
        }
    }

    private IEnumerator ThrownOffRoutine()
    {
        var isLeftSide = this.transform.position.x < 0;
        // Moves 10 units in local x: +10 on the right side, -10 on the left, ending within 0.01 of
        // it, as the slerp only nears it.
        var targetX = this.transform.localPosition.x + (!isLeftSide ? 10 : -10);
        var targetPosition = new Vector3(targetX, this.transform.localPosition.y, this.transform.localPosition.z);
        while (isLeftSide ? this.transform.localPosition.x > targetX + 0.01f : this.transform.localPosition.x < targetX - 0.01f)
        {
            this.transform.localPosition = Vector3.Slerp(this.transform.localPosition, targetPosition, Time.deltaTime * 2f);
            yield return null;
        }
    }

    private IEnumerator DropToFrontRoutine()
    {
        // Tips forward to 90 degrees on local x, keeping y and z. The slerp only nears 90 and x
        // reads back just under it, so the loop ends half a degree short.
        var targetAngle = new Vector3(90, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z);
        while (this.transform.localEulerAngles.x < 89.5f)
        {
            this.transform.localEulerAngles = Vector3.Slerp(this.transform.localEulerAngles, targetAngle, Time.deltaTime * 10f);
            yield return null;
        }
    }
}
