using UnityEngine;

/// <summary>
/// Use this script when you want a Gameobject rotate at any direction u desire.
/// Also you can define the rotation speed.
/// </summary>
public class ObjectRotation : MonoBehaviour {

	public float RotationSpeed = 0.5f;

	/// <summary>
	/// FixedUpdate is called every fixed framerate frame, if the MonoBehaviour is enabled.
	/// </summary>
	void FixedUpdate () {
		// Rotates about the object's own up axis by RotationSpeed degrees each physics step, so
		// the speed depends on the fixed timestep.
		transform.RotateAround(transform.position, transform.up, RotationSpeed);
	}
}
