/*
 * Base for objects put on tracks. Place runs the placement action in a coroutine after the next
 * fixed update, while OnPlaced fires at once. The default action parents the object to the spot,
 * zeroes its local transform and applies the symmetry step unless IgnoreSymmetry is set.
 * Subclasses replace PlaceAction in their own Awake.
 */
using System;
using System.Collections;
using UnityEngine;

public class TrackObject : MonoBehaviour
{
    public bool IgnoreSymmetry;
    protected Action<Transform> PlaceAction;
    public Action OnPlaced = () => { };
    void Awake()
    {
        PlaceAction = DefaultPlace;
    }

    public void Place(Transform parent)
    {
        if (PlaceAction != null)
        {
            StartCoroutine(PlaceActionRoutine(parent));
        }
        else
        {
            Debug.unityLogger.LogError("Track", "PlaceAction is null");
        }
        // Runs before the coroutine has moved the object.
        OnPlaced();
    }
    public void Hide()
    {
        Vector3 temp = transform.position;
        // Moves the object 1000 units along x without changing its parent.
        temp.x += 1000;
        transform.position = temp;
    }
    IEnumerator PlaceActionRoutine(Transform parent)
    {
        yield return new WaitForFixedUpdate();
        PlaceAction(parent);
    }

    public void ResetTransform()
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }
    void DefaultPlace(Transform parent)
    {
        transform.parent = parent;
        ResetTransform();
        if (!IgnoreSymmetry)
        {
            Utilities.SymmetryTransform(transform, transform.parent);
        }
    }
}
