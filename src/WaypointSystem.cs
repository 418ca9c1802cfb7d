using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Walks a character along its path, one at a time: the path is the child named after the
/// character, its WaypointNode children in order. Each node reached, the end of the path and a
/// cancelled walk are told through the events.
/// </summary>
public class WaypointSystem : MonoBehaviour
{
    public static WaypointSystem Instance;

    public event Action OnMovementCompleted = delegate { };
    public event Action OnMovementCanceled = delegate { };
    public event Action<WaypointNode> OnNodeFinished = delegate { };

    Coroutine _movement;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Stops the walk that is running, then walks the character at speed units a second, the
    /// path backwards when reverse is set, turning it to face each node when lookAtNode is set.
    /// </summary>
    public void StartCharacterMovementPath(Transform character, float speed, string characterId, bool reverse, bool lookAtNode, Action onCompleted)
    {
        CancelCurrentMovementOperation();
        WaypointNode[] nodes = transform.Find(characterId).GetComponentsInChildren<WaypointNode>();
        if (reverse)
            Array.Reverse(nodes);
        _movement = StartCoroutine(Moving(character, speed, nodes, lookAtNode, onCompleted));
    }

    public void CancelCurrentMovementOperation()
    {
        if (_movement == null)
            return;
        StopCoroutine(_movement);
        _movement = null;
        OnMovementCanceled();
    }

    IEnumerator Moving(Transform character, float speed, WaypointNode[] nodes, bool lookAtNode, Action onCompleted)
    {
        foreach (WaypointNode node in nodes)
        {
            Vector3 target = node.transform.position;
            if (lookAtNode)
                character.LookAt(target);
            while (character.position != target)
            {
                character.position = Vector3.MoveTowards(character.position, target, speed * Time.deltaTime);
                yield return null;
            }
            OnNodeFinished(node);
        }
        _movement = null;
        OnMovementCompleted();
        if (onCompleted != null)
            onCompleted();
    }
}
