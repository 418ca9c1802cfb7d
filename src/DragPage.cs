/*
 * Turns a horizontal drag on this widget into one page change of a PageScrollView. A drag event
 * whose horizontal delta is below -20 moves to the next page, and one above 20 moves to the
 * previous page. No further change happens until the drag ends. OnPress separately tracks which
 * touch is holding the widget.
 */
using UnityEngine;

public class DragPage : MonoBehaviour
{
    public PageScrollView pageScrollView;
    private int _touchId;
    private bool _pressed;
    private bool _dragging;

    private void Awake()
    {
        if (!pageScrollView)
        {
            pageScrollView = GetComponentInParent<PageScrollView>();
        }
    }

    private void OnPress(bool pressed)
    {
        // Touch IDs -2 and -3 are NGUI's right and middle mouse buttons, which are ignored here.
        if (UICamera.currentTouchID == -2 || UICamera.currentTouchID == -3)
        {
            return;
        }

        float timeScale = Time.timeScale;
        // A time scale near zero but not exactly zero returns early, while a scale of exactly zero
        // is still accepted.
        if (timeScale < 0.01f && timeScale != 0f)
        {
            return;
        }

        if (this.enabled && NGUITools.GetActive(gameObject))
        {
            if (pressed)
            {
                if (!_pressed)
                {
                    this._touchId = UICamera.currentTouchID;
                    this._pressed = true;
                }
            }
            else if (_pressed && this._touchId == UICamera.currentTouchID)
            {
                this._pressed = false;
            }
        }
    }

    private void OnDrag(Vector2 delta)
    {
        // Only the first qualifying delta of a drag counts, so one long swipe turns just one page.
        if (_dragging) return;
        if (delta.x < -20)
        {
            pageScrollView.NextPage();
            _dragging = true;
        }
        else if (delta.x > 20)
        {
            pageScrollView.PreviousPage();
            _dragging = true;
        }
    }

    private void OnDragEnd() {
        _dragging = false;
    }
}
