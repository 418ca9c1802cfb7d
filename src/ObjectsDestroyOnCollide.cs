/*
 * Removes objects on the chosen layers that touch this object's box, either through trigger and
 * collision callbacks or through an explicit box query in CheckCollides. Removal moves the object
 * to a random far negative position rather than destroying it. Update switches the component off
 * once the watched renderer is on screen or the object is no longer 12 units behind the camera,
 * and the callbacks repeat those tests, since Unity still sends physics messages to disabled
 * components. CheckCollides re-enables the component first. Awake requires a BoxCollider and a
 * main camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Use this script when you want an object to destroy a Gameobject which the target layermask is pointing.
/// </summary>
public class ObjectsDestroyOnCollide : MonoBehaviour {
    public Vector3 CheckColliderMultiplier = Vector3.one;
    public bool CheckCollidersEnter;
    public bool CheckTriggersEnter;
    public LayerMask layerMask;
    public MeshRenderer RendererToCheckIfVisible;
    public bool EnableWhileNotVisible;
    public bool EnableWhileBackOfTheCamera;
    public bool DontDestroyVisibleObjects;

    private Bounds bounds;
    private Vector3 center;
    private Transform _cameraTransform;

    private void Awake()
    {
        _cameraTransform = Camera.main.transform;
        // Bounds are captured once in world space; center is kept relative to the position so the
        // query box follows later movement, but its size and offset stay as they were in Awake and
        // rotation is ignored.
        bounds = GetComponent<BoxCollider>().bounds;
        center = bounds.center - transform.position;
    }

    private void Update () {
        // The back-of-camera test runs only when the renderer test does not fire. Example: with
        // the camera at z 100, the component stays enabled at z 88 and switches off at z 89.
        if (EnableWhileNotVisible && RendererToCheckIfVisible != null && RendererToCheckIfVisible.isVisible)
            enabled = false;
        else if (EnableWhileBackOfTheCamera)
        {
            if (transform.position.z > (_cameraTransform.position.z - 12))
                enabled = false;
        }
    }

    void OnTriggerEnter(Collider col) {
        if (!CheckTriggersEnter)
            return;
        if (EnableWhileNotVisible && RendererToCheckIfVisible != null && RendererToCheckIfVisible.isVisible)
            return;
        if (EnableWhileBackOfTheCamera && transform.position.z > (_cameraTransform.position.z - 12))
            return;

        if (Utilities.CheckLayerInLayerMask(col.gameObject.layer, layerMask))
            DestroyObject(col.gameObject);
    }

    void OnCollisionEnter(Collision col) {
        if (!CheckCollidersEnter)
            return;
        if (EnableWhileNotVisible && RendererToCheckIfVisible != null && RendererToCheckIfVisible.isVisible)
            return;
        if (EnableWhileBackOfTheCamera && transform.position.z > (_cameraTransform.position.z - 12))
            return;

        if (Utilities.CheckLayerInLayerMask(col.gameObject.layer, layerMask))
            DestroyObject(col.gameObject);
    }

    public void CheckCollides()
    {
        enabled = true;
        List<Transform> CollidedObjs;
        if (CheckCollidesByLayer(layerMask, out CollidedObjs))
        {
            foreach (Transform obj in CollidedObjs)
            {
                DestroyObject(obj.gameObject);
            }
        }
    }

    protected virtual bool CheckCollidesByLayer(LayerMask layerMask, out List<Transform> CollidedObjects)
    {
        
        List<Collider> cols = new List<Collider>();
        // CheckColliderMultiplier is passed along with the captured bounds, and the gizmo below
        // draws the box at that scaled size.
        bool result = Utilities.CheckBox(transform.position, Quaternion.identity, bounds, center, layerMask, CheckColliderMultiplier, gameObject, out cols);

        // The list is always created, so callers get an empty list rather than null when nothing
        // is found.
        CollidedObjects = new List<Transform>();
        if (result)
            foreach (var col in cols)
            {
                CollidedObjects.Add(col.transform);
            }

        return result;
    }

    public void DestroyObject(GameObject obj) {
        if (obj == null)
            return;

        // With the flag set, objects that Utilities reports as visible are left in place.
        if (DontDestroyVisibleObjects && Utilities.GetObjectVisibility(obj))
            return;

        // The same random value is used on all three axes, so a roll of -1200 parks the object at
        // (-1200, -1200, -1200); it stays active.
        obj.transform.position = Vector3.one * UnityEngine.Random.Range(-500f, -50000f);
	}

	private void OnDrawGizmos()
	{
		var color = Color.red;
		color.a = 0.4f;
		Gizmos.color = color;
		// Draws the query box: the size from Awake scaled per axis, so a size of (2, 1, 4) with
		// multiplier (1, 2, 1) draws (2, 2, 4).
		Gizmos.DrawCube(transform.position + center, Vector3.Scale(bounds.size, this.CheckColliderMultiplier));
	}
}
