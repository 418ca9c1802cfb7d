using UnityEngine;

/// <summary>
/// Use this script to keep a Gameobject following to Player.
/// </summary>
public class PlayerJointPosition : MonoBehaviour
{

    private Transform _target;
    public float ZOffset;

    private void Awake()
    {
        // Needs an object tagged Player in the scene; otherwise this throws.
        _target = GameObject.FindWithTag("Player").transform;
    }

    public void Update()
    {
        // Only z follows the player; x and y keep their own values.
        var pos = transform.position;
        pos.z = _target.position.z + ZOffset;
        transform.position = pos;
    }
}
