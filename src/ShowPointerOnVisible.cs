/*
 * Places the HUD helper arrow over this object while it is on screen or 10 to 100 units ahead of
 * the player along z. Off screen but within that range, the arrow aims at a point 40 units ahead
 * of the player. Leaving both conditions hides the arrow and arms it again, while
 * DontShowHelperArrow hides it until that happens.
 */
using UnityEngine;

public class ShowPointerOnVisible : MonoBehaviour
{
    private MeshRenderer _meshRenderer;
    private Transform _userCarTransform;
    private bool _showPointer;
    

    void Awake()
    {
        _userCarTransform = GameObject.FindWithTag("Player").transform;
        _meshRenderer = GetComponent<MeshRenderer>();

        if (_meshRenderer == null)
        {
            _meshRenderer = GetComponentInChildren<MeshRenderer>();
        }
    }

    private void Update()
    {
        var distance = transform.position.z - _userCarTransform.position.z;
        if (_meshRenderer.isVisible || (distance > 10 && distance < 100))
        {
            Vector3 target = transform.position;
            if (!_meshRenderer.isVisible)
            {
                target.z = _userCarTransform.position.z + 40;
            }

            // _showPointer starts false, so the arrow appears only after the object has once left
            // both conditions.
            if (_showPointer)
            {
                HUDPanel.Instance.HudDisplay.ShowHelperArrow();
                ShowHelperArrow(target);
            }
        }
        else
        {
            _showPointer = true;
            HUDPanel.Instance.HudDisplay.HideHelperArrow();
        }
    }

    public void ShowHelperArrow(Vector3 target)
    {
        target.y = target.y + 3.0f;

        Transform trans = HUDPanel.Instance.HudDisplay.HelperArrow.transform;

        trans.localPosition = NGUIMath.WorldToLocalPoint(target, Camera.main, UICamera.currentCamera, CommonPanel.Transform);
        // The arrow is moved in local space and then overlaid; setting z to 0 keeps it in the UI
        // plane.
        NGUIMath.OverlayPosition(trans, target, Camera.main, UICamera.currentCamera);

        Vector3 pos = trans.position;
        pos.z = 0.0f;
        trans.position = pos;
    }

    public void DontShowHelperArrow()
    {
        HUDPanel.Instance.HudDisplay.HideHelperArrow();
        _showPointer = false;
    }
}
