/*
 * Polls, twice a second from a random starting delay, how far ahead of the main camera the object
 * lies along z, and raises OnVisibleChange only when that state flips. Awake caches the camera and
 * picks one of two polling methods depending on whether a Collider is attached. It then sets
 * visibility to false, reports that once, and subscribes to the level-change event so polling
 * stops when a level changes. Both polling methods run the same z-distance test.
 */
using System;
using UnityEngine;

/// <summary>
/// Use this script when you want a Gameobject to throw
/// visible and invisible events.
/// Also you can check if this object is visible by checking the IsVisible variable.
/// </summary>
public class MessageOnVisible : MonoBehaviour {
	private Camera _mainCam;
	private Transform _cameraTransform;
	public bool IsVisible { get; private set; }
	/// <summary>
	/// Starts as an empty lambda so it can be invoked without a null check; assigning with =
	/// instead of += replaces any earlier handler.
	/// </summary>
	public VisibleChangeEvent OnVisibleChange = (a) => { };
    private Collider _colliderBound;

    /// <summary>
    /// Upper bound, in world units along z, of the visible band; the lower bound is the -1 literal
    /// in the polling methods.
    /// </summary>
    private const float MaxDistanceToCamera = 210;
    public const float MinDistFromPlayer = -8;

	protected void Awake() {
		_colliderBound = GetComponent<Collider>();
		_mainCam = Camera.main;
		_cameraTransform = _mainCam.transform;
        if (_colliderBound != null)
            InvokeRepeating(ReflectionHelper.GetFunctionName(UpdateVisiblityCollider), UnityEngine.Random.Range(0f, 0.5f), 0.5f);
        else
            InvokeRepeating(ReflectionHelper.GetFunctionName(UpdateVisiblityRenderer), UnityEngine.Random.Range(0f, 0.5f), 0.5f);

        IsVisible = false;
        OnVisibleChange(false);
        LevelChange.OnLevelChanging += OnLevelChanging;
	}

    public void OnDestroy()
    {
        // Unsubscribes from the static event so it holds no reference to this destroyed component.
        LevelChange.OnLevelChanging -= OnLevelChanging;
    }

	private void UpdateVisiblityCollider() {
		float distanceToCam = transform.position.z - _cameraTransform.position.z;
		// Example: camera at z 0 and object at z 150 gives 150, so the object is visible; object
		// at z -2 or z 210 is hidden, since both bounds are exclusive.
		if(distanceToCam < MaxDistanceToCamera && distanceToCam > -1) {
			if(IsVisible == false) {
				IsVisible = true;
				OnVisibleChange(IsVisible);
			}
        } else if(IsVisible) {
            IsVisible = false;
            OnVisibleChange(IsVisible);
        }
	}

    private void UpdateVisiblityRenderer()
    {
        float distanceToCam = transform.position.z - _cameraTransform.position.z;
        if (distanceToCam < MaxDistanceToCamera && distanceToCam > -1)
        {
            if (IsVisible == false)
            {
                IsVisible = true;
                OnVisibleChange(IsVisible);
            }
        }
        else if (IsVisible)
        {
            IsVisible = false;
            OnVisibleChange(IsVisible);
        }
    }

    private void OnLevelChanging()
    {
        // Stops whichever polling method is running; nothing here restarts it, so IsVisible keeps
        // its last value afterwards.
        CancelInvoke();
    }

	public delegate void VisibleChangeEvent(bool visible);
}
