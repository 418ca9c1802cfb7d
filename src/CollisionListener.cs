/*
 * Lets other code subscribe CollisionFunc callbacks, and each OnCollisionEnter on this object
 * calls them all with its Collision.
 */
using UnityEngine;

public class CollisionListener : MonoBehaviour {
	private CollisionFunc callbacks;

	public void Register(CollisionFunc func) {
		if (callbacks != null)
			callbacks += func;
		else
			callbacks = func;
	}

	public void UnRegister(CollisionFunc func) {
		if (callbacks != null)
			callbacks -= func;
	}

	void OnCollisionEnter (Collision collision) {
		if (callbacks != null) callbacks(collision);
	}
}
