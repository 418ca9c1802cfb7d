/*
 * Scales this object with a two-finger pinch and eases it back into ZoomRange after the gesture.
 * Each frame Update applies the pinch while the scale lies inside a wide outer band, turns the
 * listed components off during the pinch through Zooming, and records whether the last pinch frame
 * grew or shrank the scale. When the x scale leaves ZoomRange it starts a revert coroutine,
 * guarded by _revertingZoom so only one runs at a time. The coroutines wait until input ends, lerp
 * toward the limit, and quit early if the recorded direction turns away from it. The y-position
 * coroutines follow the same pattern using the pan direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Check:
/// http://answers.unity3d.com/questions/1112202/i-have-a-problem-with-pinch-zoom-for-2d-game.html
/// http://answers.unity3d.com/questions/507997/implementing-pinch-zoom-and-pan-with-limits.html
/// </summary>
public class PinchZoom : MonoBehaviour {
    public float ZoomSpeed = 0.5f;
    public FloatRange ZoomRange = new FloatRange(0.5f, 2f);
    public FloatRange PanYAxisRange = new FloatRange(-230f, 340f);
    public float PanSpeed = 1f;
    public MonoBehaviour[] ComponentsToDisableWhenZooming;

    private Vector3 _lastPosition;
    private ZoomDirection _zoomDirection;
    private PanYAxisDirection _panYAxisDirection;
    private bool _revertingZoom;
    private bool _revertingYAxisPan;
    private bool _zooming;
    /// <summary>
    /// The setter acts only on a real change, so components are toggled once per gesture rather
    /// than every frame, and are re-enabled when set false.
    /// </summary>
    private bool Zooming {
        get {
            return _zooming;
        }
        set {
            if (value != _zooming) {
                foreach (var comp in ComponentsToDisableWhenZooming) {
                    comp.enabled = !value;
                }
                _zooming = value;
            }
        }
    }

    void Update() {
        // Each limit is widened by three times its magnitude: with the default 0.5 to 2, pinching
        // works while the x scale is roughly between -1 and 8.
        if (IsInRange(transform.localScale.x, ZoomRange.Min - Mathf.Abs(ZoomRange.Min) * 3, ZoomRange.Max + Mathf.Abs(ZoomRange.Max) * 3)) {
            if (Input.touchCount == 2) {
                Zooming = true;
                //store both touches.
                var touchZero = Input.GetTouch(0);
                var touchOne = Input.GetTouch(1);

                //find the last magnitude.
                var touchZeroLastPos = touchZero.position - touchZero.deltaPosition;
                var touchOneLastPos = touchOne.position - touchOne.deltaPosition;
                float fLastMagnitude = (touchZeroLastPos - touchOneLastPos).magnitude;

                //find the current magnitude.
                float fMagnitude = (touchZero.position - touchOne.position).magnitude;

                //compare the cur and prev magnitude.
				var difference = (fLastMagnitude - fMagnitude) * -1;

                // Example: fingers spreading 20 pixels with ZoomSpeed 0.5 gives a factor of 1 + 20
                // × 0.5 × 0.01 = 1.1, growing all three axes by 10 percent.
                transform.localScale *= 1 + difference * ZoomSpeed * 0.01f;

                // Holds the direction of the latest pinch frame; the revert coroutines read it to
                // decide whether to start or cancel.
                _zoomDirection = CheckZoom(difference);

            } else
                Zooming = false;
        }

        // Both checks look only at the x scale, and they share one flag, so a minimum revert and a
        // maximum revert never run together.
        if (transform.localScale.x > ZoomRange.Max && !_revertingZoom)
            StartCoroutine(RevertZoomToMax(Vector3.one * ZoomRange.Max));
        if (transform.localScale.x < ZoomRange.Min && !_revertingZoom)
            StartCoroutine(RevertZoomToMin(Vector3.one * ZoomRange.Min));
    }

    private IEnumerator RevertZoomToMin(Vector3 newZoom) {
        _revertingZoom = true;
        // Waits out both the scroll wheel and a two-finger touch, so easing starts only after the
        // gesture ends.
        while (Input.GetAxis("Mouse ScrollWheel") != 0 || Input.touchCount == 2) {
            yield return null;
        }
        // The revert is skipped when the last pinch frame grew the scale; the flag is still
        // cleared at the end.
        if (transform.localScale.x < newZoom.x && _zoomDirection != ZoomDirection.ZoomIn) {
            while (Vector3.Distance(transform.localScale, newZoom) > 0.1f) {
                // A new pinch in Update can change the direction mid-revert, which ends the
                // coroutine here.
                if (_zoomDirection == ZoomDirection.ZoomIn) {
                    _revertingZoom = false;
                    yield break;
                }
                // With ZoomSpeed 0.5 each frame closes 5 percent of the gap, so scale 0.3 moves to
                // 0.31 toward 0.5. The loop stops once the three-axis distance is below 0.1, which
                // is about 0.058 per axis.
                transform.localScale = Vector3.Lerp(transform.localScale, newZoom, ZoomSpeed * 0.1f);
                yield return null;
            }
        }
        _revertingZoom = false;
    }

    private IEnumerator RevertZoomToMax(Vector3 newZoom) {
        _revertingZoom = true;
        while (Input.GetAxis("Mouse ScrollWheel") != 0 || Input.touchCount == 2) {
            yield return null;
        }
        // Mirrors the minimum case: the revert is skipped when the last pinch frame shrank the
        // scale.
        if (transform.localScale.x > newZoom.x && _zoomDirection != ZoomDirection.ZoomOut) {
            while (Vector3.Distance(transform.localScale, newZoom) > 0.1f) {
                if (_zoomDirection == ZoomDirection.ZoomOut) {
                    _revertingZoom = false;
                    yield break;
                }
                transform.localScale = Vector3.Lerp(transform.localScale, newZoom, ZoomSpeed * 0.1f);
                yield return null;
            }
        }
        _revertingZoom = false;
    }

    private IEnumerator RevertYAxisPanToMin(float newPan) {
        _revertingYAxisPan = true;
        // The pan reverts wait for the left mouse button or any touch to be released, not for a
        // pinch.
        while (Input.GetMouseButton(0) || Input.touchCount > 0) {
            yield return null;
        }
        if (transform.localPosition.y < newPan && _panYAxisDirection != PanYAxisDirection.Down) {
            while (Mathf.Abs(transform.localPosition.y - newPan) > 0.1f) {
                if (_panYAxisDirection == PanYAxisDirection.Down) {
                    _revertingYAxisPan = false;
                    yield break;
                }
                // Only y is eased, and x and z are kept. With PanSpeed 1 the factor is 0.1, so y
                // -300 moves first to -293 toward -230.
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, newPan, transform.localPosition.z), PanSpeed * 0.1f);
                yield return null;
            }
        }
        _revertingYAxisPan = false;
    }

    private IEnumerator RevertYAxisPanToMax(float newPan) {
        _revertingYAxisPan = true;
        while (Input.GetMouseButton(0) || Input.touchCount > 0) {
            yield return null;
        }
        if (transform.localPosition.y > newPan && _panYAxisDirection != PanYAxisDirection.Up) {
            while (Mathf.Abs(transform.localPosition.y - newPan) > 0.1f) {
                if (_panYAxisDirection == PanYAxisDirection.Up) {
                    _revertingYAxisPan = false;
                    yield break;
                }
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, newPan, transform.localPosition.z), PanSpeed * 0.1f);
                yield return null;
            }
        }
        _revertingYAxisPan = false;
    }

    /// <summary>
    /// A positive rate, from spreading fingers, maps to ZoomIn; exactly zero gives None.
    /// </summary>
    private ZoomDirection CheckZoom(float zoomRate) {
        if (zoomRate > 0)
            return ZoomDirection.ZoomIn;
        else if (zoomRate < 0)
            return ZoomDirection.ZoomOut;
        else
            return ZoomDirection.None;
    }

    /// <summary>
    /// A positive rate maps to Down and a negative rate to Up.
    /// </summary>
    private PanYAxisDirection CheckYAxisPan(float panRate) {
        if (panRate > 0)
            return PanYAxisDirection.Down;
        else if (panRate < 0)
            return PanYAxisDirection.Up;
        else
            return PanYAxisDirection.None;
    }

    /// <summary>
    /// Builds a FloatRange for each call and lets it decide the bounds test.
    /// </summary>
    private bool IsInRange(float number, float min, float max) {
        FloatRange range = new FloatRange(min, max);
        return range.IsInRange(number);
    }

    private enum ZoomDirection {
        None,
        ZoomIn,
        ZoomOut
    }

    private enum PanYAxisDirection {
        None,
        Up,
        Down
    }
}
