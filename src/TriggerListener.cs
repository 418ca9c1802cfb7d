/*
 * Forwards a child trigger's enter and exit events to OnEnter and OnExit, passing whether the
 * other collider is tagged Player. It ignores colliders outside AvailableLayerMask, the parent's
 * own collider, and other triggers. Start moves this object to the Ignore Raycast layer and
 * requires a parent transform.
 */
using System;
using UnityEngine;

public class TriggerListener : MonoBehaviour {
    public LayerMask AvailableLayerMask;

    private Collider _parentCollider;
    public Action<bool> OnEnter = (a) => { };
    public Action<bool> OnExit = (a) => { };

    public void Start() {
        // On this built-in layer, default raycasts pass through the trigger.
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        _parentCollider = transform.parent.GetComponent<Collider>();
    }

    public void OnTriggerEnter(Collider other) {
        // Skipping the parent's collider keeps the listener from reporting its own body.
        if (!Utilities.CheckLayerInLayerMask(other.gameObject.layer, AvailableLayerMask) || _parentCollider == other || other.isTrigger)
            return;
        OnEnter(other.CompareTag("Player"));
    }

    public void OnTriggerExit(Collider other) {
        if (!Utilities.CheckLayerInLayerMask(other.gameObject.layer, AvailableLayerMask) || _parentCollider == other || other.isTrigger)
            return;
        OnExit(other.CompareTag("Player"));
    }
}
