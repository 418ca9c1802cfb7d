using UnityEngine;

/// <summary>
/// A listener of a collision that CollisionListener passes on.
/// </summary>
public delegate void CollisionFunc(Collision c);
