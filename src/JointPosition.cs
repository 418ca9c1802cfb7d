/*
 * Copies Target's world position onto this object every LateUpdate, which runs after movement done
 * in Update.
 */
using UnityEngine;

public class JointPosition : MonoBehaviour
{
    public Transform Target;

    private Transform _myTransform;

    private void Awake()
    {
        _myTransform = transform;
    }

    private void LateUpdate()
    {
        _myTransform.position = Target.position;
    }
}
